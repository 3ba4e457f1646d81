using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using CALVEZA.Mobile.Model.DataObjects;
using Refit;
using Address = CALVEZA.Mobile.Model.DataObjects.Address;
using Basket = CALVEZA.Mobile.Model.DataObjects.Basket;
using BasketAgreement = CALVEZA.Mobile.Model.DataObjects.BasketAgreement;
using BasketCustomisationResult = CALVEZA.Mobile.Model.DataObjects.BasketCustomisationResult;
using BasketCustomisations = CALVEZA.Mobile.Model.DataObjects.BasketCustomisations;
using BasketFulfilment = CALVEZA.Mobile.Model.DataObjects.BasketFulfilment;
using BasketRequestItem = CALVEZA.Mobile.Model.DataObjects.BasketRequestItem;
using Customer = CALVEZA.Mobile.Model.DataObjects.Customer;
using CustomerContactDetails = CALVEZA.Mobile.Model.DataObjects.CustomerContactDetails;
using EmergencyContactInfo = CALVEZA.Mobile.Model.DataObjects.EmergencyContactInfo;
using Member = CALVEZA.Mobile.Model.DataObjects.Member;
using MemberDetailsResponse = CALVEZA.Mobile.Model.DataObjects.MemberDetailsResponse;
using MemberVerification = CALVEZA.Mobile.Model.DataObjects.MemberVerification;
using MembershipHistoryListItemsResponse = CALVEZA.Mobile.Model.DataObjects.MembershipHistoryListItemsResponse;
using News = CALVEZA.Mobile.Model.DataObjects.News;
using PurchaseHistoryResponse = CALVEZA.Mobile.Model.DataObjects.PurchaseHistoryResponse;
using RegisterPaymentResponse = CALVEZA.Mobile.Model.DataObjects.RegisterPaymentResponse;
using ResendVerification = CALVEZA.Mobile.Model.DataObjects.ResendVerification;
using ProductRequirementsResponse = CALVEZA.Mobile.Model.DataObjects.ProductRequirementsResponse;

namespace CALVEZA.Mobile.Model.DataObjects.ApiClient
{
    #region IApplicationApi

    /// <summary>
    /// Refit interface for app-wide data. Each route is relative to the base address set on the
    /// HttpClient in RefitWebService.
    /// </summary>
    public interface IApplicationApi
    {
        [Get("/Settings")]
        Task<SettingsResponse> Settings();

        [Get("/Home")]
        Task<HomeResponse> Home();

        [Get("/Menu")]
        Task<MenuResponse> Menu();

        [Get("/Countries")]
        Task<List<Country>> Countries();
    }
    #endregion

    #region IBasketApi

    /// <summary>
    /// No basket call takes a basket id. They rely on the headers that
    /// DefaultHeaderHttpClientHandler adds to each request.
    /// </summary>
    public interface IBasketApi
    {
        /// <summary>
        /// Returns the raw response, so no body is deserialised and the caller reads the status
        /// code.
        /// </summary>
        [Delete("/basket")]
        Task<HttpResponseMessage> ClearBasket();

        [Post("/basket")]
        Task<Basket> SynchroniseBasket([Body]SynchroniseBasketRequest basket);

        [Get("/basket")]
        Task<Basket> GetBasket();

        /// <summary>
        /// The customer, including its billing address, is sent as a serialized body.
        /// </summary>
        [Post("/basket/pay")]
        Task<RegisterPaymentResponse> RegisterPayment([Body(BodySerializationMethod.Serialized)]Customer customer);

        [Get("/basket/pay/{paymentId}")]
        Task<CompletePaymentResponse> CompletePayment(string paymentId);

        /// <summary>
        /// productId goes in the query string, so this route shares the /basket/requirements path
        /// with GetBasketSubmissionRequirements but returns a different type.
        /// </summary>
        [Get("/basket/requirements?productId={productId}")]
        Task<ProductRequirementsResponse> GetProductRequirements(int productId);

        [Get("/basket/customisations")]
        Task<BasketCustomisations> GetBasketCustomisations();

        /// <summary>
        /// Same path as GetProductRequirements but without a productId, and it returns a
        /// BasketAgreement.
        /// </summary>
        [Get("/basket/requirements")]
        Task<BasketAgreement> GetBasketSubmissionRequirements();

        [Post("/basket/agree")]
        Task<SubmissionStatus> PostBasketSubmissionAgreement(
            [Body(BodySerializationMethod.Serialized)] BasketAgreement userAgreement);

        /// <summary>
        /// GET and POST share /basket/fulfil. The POST sends delivery details and also returns a
        /// BasketFulfilment.
        /// </summary>
        [Get("/basket/fulfil")]
        Task<BasketFulfilment> GetBasketFulfilment();

        [Post("/basket/customise")]
        Task<BasketCustomisationResult> PostBasketCustomisations(
            [Body(BodySerializationMethod.Serialized)] BasketCustomisations answersDto);

        [Post("/basket/fulfil")]
        Task<BasketFulfilment> PostBasketDeliveryInformation(
            [Body(BodySerializationMethod.Serialized)] BasketFulfilment deliveryDto);
    }
    #endregion

    #region IContentApi
    /// <summary>
    /// Content routes take dynamicParams as a query string built by the caller. OrganisationModel
    /// builds it with GetDynamicQuerystring.
    /// </summary>
    public interface IContentApi
    {
        [Get("/Content/News?{dynamicParams}")]
        Task<NewsListItemsResponse> News(string dynamicParams);

        /// <summary>
        /// Search routes send the text as the "query" parameter.
        /// </summary>
        [Get("/Content/News/Search?query={searchKey}")]
        Task<NewsListItemsResponse> NewsSearch(string searchKey);

        [Get("/Content/News/{id}")]
        Task<NewsArticleResponse> NewsArticle(int id);

        [Get("/Content/Events?{dynamicParams}")]
        Task<EventListItemsResponse> Events(string dynamicParams);

        [Get("/Content/Events/Search?query={searchKey}")]
        Task<EventListItemsResponse> EventsSearch(string searchKey);

        /// <summary>
        /// Both coordinates go in the query string as lat and lng.
        /// </summary>
        [Get("/Content/Events/Location?lat={lat}&lng={lng}")]
        Task<EventListItemsResponse> EventsLocation(double lat, double lng);

        [Get("/Content/Events/{id}")]
        Task<EventDetailResponse> EventDetail(int id);

        [Get("/Content/Organisations?{dynamicParams}")]
        Task<OrganisationsListItemsResponse> Organisations(string dynamicParams);

        [Get("/Content/Organisations/Search?query={searchKey}")]
        Task<OrganisationsListItemsResponse> OrganisationsSearch(string searchKey);

        [Get("/Content/Organisations/{id}")]
        Task<OrganisationsDetailResponse> OrganisationDetail(int id);
    }
    #endregion

    #region IElectionApi

    /// <summary>
    /// Election listings come from /Content/Elections, while ballot actions use /Elections/{id},
    /// where id is the ballot id.
    /// </summary>
    public interface IElectionApi
    {
        /// <summary>
        /// This api call returns the election list items under the election (parent) page.
        /// This does not include other non-election pages and doe not return the election pages.    
        /// </summary>
        /// <param name="dynamicParams">Dynamic query string to be appended e.g. ?skip=20&amp;take=5</param>
        [Get("/Content/Elections?{dynamicParams}")]
        Task<IEnumerable<ContentListItem>> GetElections(string dynamicParams);

        /// <summary>
        /// This api call returns an exhaustive list of page items wrapped with in a election page.
        /// </summary>
        /// <param name="id">Page id</param>
        [Get("/Content/Elections/{id}")]
        Task<ElectionItem> GetElectionItem(int id);

        /// <summary>
        /// Accept Election Terms and Conditions for provided ballot Id. The Ballot Id is provided in an earlier api call. 
        /// Once a successul acceptance, clients can start with elections UX.
        /// </summary>
        /// <param name="id">Ballot Id</param>
        [Post("/Elections/{id}/Terms")]
        Task<HttpResponseMessage> AcceptTerms(int id);
        
        /// <summary>
        /// Get Election Ballot Paper nested within post candidates. This post candidates must be grouped in post categories.
        /// </summary>
        /// <param name="id">Ballot Id</param>
        /// <param name="postId">Post Id</param>
        [Get("/Elections/{id}/Post/{postId}")]
        Task<ElectionBallot> GetElectionBallot(int id,int postId);

        /// <summary>
        /// Vote for a particular Post Candidate. This API call is called for every Post to process a user vote.
        /// </summary>
        /// <param name="id">Ballot Id</param>
        /// <param name="postId">Post Id</param>
        /// <param name="voteCard">Vote Parameters. Celient side app must also include number of Remining Vote and Capping Level</param>
        [Post("/Elections/{id}/Post/{postId}/Vote")]
        Task<ElectionBallotResponse> VoteForElectionPost(int id,int postId,[Body(BodySerializationMethod.Serialized)]ElectionVoteCard voteCard);

        /// <summary>
        /// Gets the paginated lists of candidate in candidate milestone.
        /// </summary>
        /// <param name="id">Ballot Id</param>
        /// <param name="postId">Post Id</param>
        [Get("/Elections/{id}/Post/{postId}/Candidates")]
        Task<ElectionBallot> GetElectionCandidates(int id, int postId);

        /// <summary>
        /// Gets the Election Candidate milestone (page).This page view model contains the completion status of whether this has been voted or not.
        /// </summary>
        /// <param name="id">Ballot Id</param>
        [Get("/Elections/{id}/Profile")]
        Task<ElectionProfile> GetElectionProfile(int id);

        /// <summary>
        /// Get the manifesto for the current Election
        /// </summary>
        /// <param name="id">Ballot Id</param>
        [Get("/Elections/{id}/Manifesto")]
        Task<ElectionCandidateManifesto> GetElectionCandidateManifesto(int id);

        /// <summary>
        /// This API call submits the final voting status for the current Ballot.
        /// </summary>
        /// <param name="id">Ballot Id</param>
        /// <param name="profile">Response Object must include a boolean status of the user's approval to the posted profile view model.</param>
        [Post("/Elections/{id}/Profile")]
        Task<HttpResponseMessage> PostElectionProfile(int id,ElectionProfile profile);
    }

    #endregion
    #region IMemberApi

    /// <summary>
    /// Most member calls return the raw HttpResponseMessage, so callers judge success from the
    /// status code rather than from a typed body.
    /// </summary>
    public interface IMemberApi
    {
        [Post("/login")]
        Task<HttpResponseMessage> Login([Body(BodySerializationMethod.Serialized)]Member member);

        /// <summary>
        /// The session id is sent in the query string as well as in the header the handler adds,
        /// alongside the member body.
        /// </summary>
        [Post("/logout?sessionId={sessionId}")]
        Task<HttpResponseMessage> Logout(string sessionId, [Body(BodySerializationMethod.Serialized)]Member member);

        [Post("/Register")]
        Task<HttpResponseMessage> Register([Body(BodySerializationMethod.Serialized)]Member member);

        /// <summary>
        /// Unlike Register, PreRegister returns a deserialised LoginResponse.
        /// </summary>
        [Post("/PreRegister")]
        Task<LoginResponse> PreRegister([Body(BodySerializationMethod.Serialized)]Member member);

        [Post("/Verify")]
        Task<HttpResponseMessage> Verify([Body(BodySerializationMethod.Serialized)]MemberVerification memberVerification);

        [Post("/ResendVerification")]
        Task<HttpResponseMessage> ResendVerification(
            [Body(BodySerializationMethod.Serialized)]ResendVerification resendVerification);

        [Post("/ChangePin")]
        Task<ChangePinResponse> ChangePin([Body(BodySerializationMethod.Serialized)]ChangePinRequest changePinRequest);

        [Get("/Member/Details")]
        Task<MemberDetailsResponse> MemberDetails();

        [Get("/Member/MembershipHistory")]
        Task<MembershipHistoryListItemsResponse> MembershipList();

        [Get("/Member/PurchaseHistory")]
        Task<PurchaseHistoryResponse> MemberPurchaseHistory();

        [Post("/Member/Invite")]
        Task<HttpResponseMessage> RequestInvite([Body(BodySerializationMethod.Serialized)]InviteRequest inviteRequest);

        /// <summary>
        /// The help URL comes back in a raw response, so callers must read it from the content.
        /// </summary>
        [Get("/Registration/HelpUrl")]
        Task<HttpResponseMessage> GetRegistrationHelpUrl();

        /// <summary>
        /// Device details travel as a serialized body. Only the status is returned.
        /// </summary>
        [Post("/Member/DeviceInfo")]
        Task<HttpResponseMessage> UpdateDeviceInfo(
            [Body(BodySerializationMethod.Serialized)]DeviceInfo deviceInfo);
    }
    #endregion
}
