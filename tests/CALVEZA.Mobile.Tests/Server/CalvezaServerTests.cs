// Rules of stubs/CalvezaApi (the CALVEZA back end's stand-in) that the jobs rest on, asked through the Model's own Refit interfaces.
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using CalvezaServer = CalvezaApi.CalvezaServer;
using CALVEZA.Mobile.Model.Core;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.Model.Enumerations;
using CALVEZA.Mobile.Model.WebServices;
using Newtonsoft.Json;
using Refit;
using Xunit;

namespace CALVEZA.Mobile.Tests.Server
{
    public class CalvezaServerTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of this class for each test, so each test gets its own
        /// server, disposed in Dispose, and state such as State.Devices and State.Votes starts
        /// fresh.
        /// </summary>
        readonly CalvezaServer server = CalvezaServer.Start(0);
        /// <summary>
        /// The session delegate reads this field at request time. Assigning it later therefore
        /// changes the session carried by calls made afterwards.
        /// </summary>
        string session;
        T Api<T>() => new RefitWebService().GenerateApi<T>(server.BaseUrl, () => session);
        public void Dispose() => server.Dispose();

        /// <summary>
        /// The raw login response is deserialised by hand, so a refused login still yields a
        /// LoginResponse, with a null SessionId and a Message.
        /// </summary>
        async Task<LoginResponse> Login(Guid device, string pin) =>
            JsonConvert.DeserializeObject<LoginResponse>(await (await Api<IMemberApi>().Login(new Member { DeviceGuid = device, Pin = pin })).Content.ReadAsStringAsync());

        async Task<Guid> Register(bool verify = true)
        {
            var device = Guid.NewGuid();
            var members = Api<IMemberApi>();
            Assert.Equal(HttpStatusCode.OK, (await members.Register(new Member
            {
                DeviceGuid = device, FirstName = "Ada", LastName = "Lovelace", EmailAddress = "ada@calveza.example", StudentId = "S1001",
                DateOfBirth = new DateTime(2001, 12, 10), MobileNumber = "07700900001", Pin = "1234"
            })).StatusCode);
            // The verification code is read from server.State; without this step the device stays
            // unverified and cannot log in.
            if (verify) Assert.Equal(HttpStatusCode.OK, (await members.Verify(new MemberVerification { DeviceGuid = device, VerificationCode = server.State.Devices[device].Code })).StatusCode);
            return device;
        }

        /// <summary>
        /// Registers and verifies a device, then logs in with the PIN "1234" set at registration,
        /// leaving session set for member-only routes.
        /// </summary>
        async Task LogIn() => session = (await Login(await Register(), "1234")).SessionId;

        [Fact]
        public async Task Lists_honour_escaped_dynamic_params_text_organisation_paging_and_distance()
        {
            var content = Api<IContentApi>();
            // Parameters go in as one preformatted query string. The same organisation with
            // includeChildOrganisations=false returns nothing, so item 2 belongs to a child of
            // organisation 2 rather than to 2 itself.
            Assert.Equal(new[] { 2 }, (await content.News("organisationId=2&includeChildOrganisations=true&take=20")).Items.Select(i => i.Id));
            Assert.Empty((await content.News("organisationId=2&includeChildOrganisations=false")).Items);
            Assert.Equal(new[] { 3 }, (await content.NewsSearch("elections")).Items.Select(i => i.Id));
            // The search text contains a colon and a space, so it is escaped with EscapeDataString
            // before it joins the query.
            Assert.Equal(new[] { 3 }, (await content.Events("containsText=" + Uri.EscapeDataString("night: metro"))).Items.Select(i => i.Id));
            // skip=1&take=2 passes over the first matching organisation and returns the next two,
            // ids 3 and 4.
            Assert.Equal(new[] { 3, 4 }, (await content.Organisations("organisationId=1&includeChildOrganisations=true&skip=1&take=2")).Items.Select(i => i.Id));
            var near = await content.EventsLocation(51.52, -0.13);
            // Events come back nearest first from the given latitude and longitude, and the
            // nearest lies less than 1 away in the server's distance unit.
            Assert.Equal(new[] { 3, 1, 4, 2 }, near.Items.Select(i => i.Id));
            Assert.True(near.Items[0].Location.Distance < 1);
            Assert.Equal(2, (await content.EventDetail(1)).Item.Tickets.Length);
            // An unknown article surfaces as a Refit ApiException carrying 404, not as a null
            // item.
            Assert.Equal(HttpStatusCode.NotFound, (await Assert.ThrowsAsync<ApiException>(() => content.NewsArticle(99))).StatusCode);
        }

        [Fact]
        public async Task Login_needs_a_verified_device_and_the_pin_and_its_session_opens_member_routes()
        {
            var members = Api<IMemberApi>();
            var device = await Register(verify: false);
            // Before verification, login answers without a session. A wrong code returns 400, and
            // the real code still succeeds after it.
            Assert.Null((await Login(device, "1234")).SessionId);
            Assert.Equal(HttpStatusCode.BadRequest, (await members.Verify(new MemberVerification { DeviceGuid = device, VerificationCode = "000000" })).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await members.Verify(new MemberVerification { DeviceGuid = device, VerificationCode = server.State.Devices[device].Code })).StatusCode);
            var wrong = await Login(device, "9999");
            Assert.Null(wrong.SessionId);
            Assert.Equal("The PIN is not correct.", wrong.Message);
            // session is still null here, so the member-only route is refused.
            await Assert.ThrowsAsync<ApiException>(() => members.MemberDetails());
            session = (await Login(device, "1234")).SessionId;
            Assert.Equal("NW1 1AA", (await members.MemberDetails()).PostalAddress.Postcode);
            // ChangePin with the wrong old PIN throws. With the right one it returns a new
            // session, which replaces the old one, and the new PIN then logs in.
            await Assert.ThrowsAsync<ApiException>(() => members.ChangePin(new ChangePinRequest { DeviceGuid = device, OldPin = "1111", NewPin = "4321" }));
            session = (await members.ChangePin(new ChangePinRequest { DeviceGuid = device, OldPin = "1234", NewPin = "4321" })).SessionId;
            Assert.NotNull((await Login(device, "4321")).SessionId);
            // After Logout, the same session no longer opens MemberDetails.
            Assert.Equal(HttpStatusCode.OK, (await members.Logout(session, new Member { DeviceGuid = device })).StatusCode);
            await Assert.ThrowsAsync<ApiException>(() => members.MemberDetails());
        }

        [Fact]
        public async Task A_vote_is_recorded_once_per_post_and_NextId_is_the_next_post_open_to_the_member()
        {
            await LogIn();
            var voting = Api<IElectionApi>();
            // Eligibility is read per post in the order returned; the middle post starts out not
            // eligible.
            Assert.Equal(new[] { VoterStatusType.Eligible, VoterStatusType.NotEligible, VoterStatusType.Eligible },
                (await voting.GetElectionItem(1)).Posts.Select(p => p.VoterStatus.Status));
            // Voting on post 11 gives NextId 13, passing over post 12, which is not yet open to
            // this member. A second vote on 11 is refused with 409 Conflict.
            Assert.Equal(13, (await voting.VoteForElectionPost(1, 11, new ElectionVoteCard { Preferences = new[] { new ElectionSelectedCandidate { CandidateId = 111, Preference = 1 } } })).NextId);
            Assert.Equal(HttpStatusCode.Conflict, (await Assert.ThrowsAsync<ApiException>(() => voting.VoteForElectionPost(1, 11, new ElectionVoteCard { Preferences = new ElectionSelectedCandidate[0] }))).StatusCode);
            // Posting self-definition 1 opens the ineligible post: after an empty vote on 13,
            // NextId is 12, and voting on 12 returns a null NextId because no post remains.
            await voting.PostElectionProfile(1, new ElectionProfile { SelfDefinitions = new[] { new SelfDefinition { Id = 1, IsMember = true } } });
            Assert.Equal(12, (await voting.VoteForElectionPost(1, 13, new ElectionVoteCard { Preferences = new ElectionSelectedCandidate[0] })).NextId);
            Assert.Null((await voting.VoteForElectionPost(1, 12, new ElectionVoteCard { Preferences = new[] { new ElectionSelectedCandidate { CandidateId = 122, Preference = 1 } } })).NextId);
            // Only the two non-empty ballots add candidates, so the recorded votes hold 111 and
            // 122, and the empty vote on 13 contributes none.
            Assert.Equal(new[] { 111, 122 }, server.State.Votes.Values.SelectMany(v => v.Candidates).OrderBy(c => c));
        }

        [Fact]
        public async Task Basket_statuses_follow_the_items_and_a_payment_is_unpaid_until_marked_paid()
        {
            await LogIn();
            var basket = Api<IBasketApi>();
            // Sync turns (product id, quantity) pairs into one SynchroniseBasketRequest and
            // returns the server's basket.
            Task<Basket> Sync(params (int id, int qty)[] items) =>
                basket.SynchroniseBasket(new SynchroniseBasketRequest { Items = items.Select(i => new BasketRequestItem { ProductId = i.id, Qty = i.qty }).ToArray() });
            var b = await Sync((102, 1));
            // Product 102 alone gets item status 2 and leaves requirements unmet. Adding 201 and
            // 101 meets them, moving 102 to status 3 and giving the others status 1.
            Assert.Equal(2, b.Items.Single().Status);
            Assert.True(b.Status.HasRequirements && !b.Status.RequirementsMet && !b.Status.IsReadyForCheckout);
            b = await Sync((102, 1), (201, 1), (101, 5));
            Assert.Equal(new[] { 3, 1, 1 }, b.Items.Select(i => i.Status));
            Assert.True(b.Status.RequirementsMet && b.Status.IsReadyForCheckout);
            // Without 102, and with 101 at quantity 2, customisations and submissions are pending,
            // which blocks checkout until both are answered.
            b = await Sync((201, 1), (101, 2));
            Assert.True(b.Status.HasCustomisations && !b.Status.CustomisationsValid && b.Status.HasSubmissions && !b.Status.IsReadyForCheckout);
            var asked = await basket.GetBasketCustomisations();
            // Every customisation is set to "Vegan", and posting them returns status 0. Posting
            // agreement 1 returns submission status 2, after which GetBasket reports ready with a
            // total of 60.
            foreach (var c in asked.Customisations) c.Value = "Vegan";
            Assert.Equal(0, (await basket.PostBasketCustomisations(asked)).Status);
            Assert.Equal(2, (await basket.PostBasketSubmissionAgreement(new BasketAgreement { Agreements = new[] { new Agreement { Id = 1 } } })).SubmissionRequirementStatus.Status);
            b = await basket.GetBasket();
            Assert.True(b.Status.IsReadyForCheckout);
            Assert.Equal(60m, b.Total);
            var payment = await basket.RegisterPayment(new Customer { FirstName = "Ada", LastName = "Lovelace", BillingAddress = new BillingAddress { Line1 = "1 Analytical Row", Postcode = "NW1 1AA" } });
            // A registered payment does not complete until server.MarkPaid is called for its id;
            // before that, Successful is false.
            Assert.False((await basket.CompletePayment(payment.PaymentId)).Successful);
            server.MarkPaid(payment.PaymentId);
            Assert.True((await basket.CompletePayment(payment.PaymentId)).Successful);
            // The completed payment adds a transaction of 60 and a second membership of
            // organisation 1 beside the seeded one, and leaves the basket empty.
            Assert.Equal(60m, (await Api<IMemberApi>().MemberPurchaseHistory()).Transactions.Last().Total);
            Assert.Equal(2, (await Api<IMemberApi>().MembershipList()).Memberships.Count(m => m.Organisation.Id == 1)); // seeded + bought
            Assert.Empty((await basket.GetBasket()).Items);
        }
    }
}
