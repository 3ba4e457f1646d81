using System.Threading.Tasks;
using CALVEZA.Mobile.Model.DataObjects;

namespace CALVEZA.Mobile.Model
{
    /// <summary>
    /// Basket and checkout operations. It also inherits the cache and device members of IModelBase.
    /// </summary>
    public interface IBasketModel : IModelBase
    {
        /// <summary>
        /// Loads the current user basket.
        /// </summary>
        Task<BasketResponse> LoadBasket(bool forceRefresh = false);

        /// <summary>
        /// Synchronises the local basket with remote basket.
        /// </summary>
        Task<BasketResponse> SynchroniseBasket(Basket userBasket);

        Task<bool> ClearBasket();

        /// <summary>
        /// Registers a payment with the api.
        /// </summary>
        Task<RegisterPaymentResponse> RegisterPayment(Customer customer);

        /// <summary>
        /// Completes the payment with the api.
        /// </summary>
        Task<CompletePaymentResponse> CompletePayment(string paymentId);

        /// <summary>
        /// Requirements are requested per product by its integer id.
        /// </summary>
        Task<ProductRequirementsResponse> LoadProductRequirements(
            int productId);

        /// <summary>
        /// Gets any customisations that are required as a result of the users basket.
        /// </summary>
        Task<BasketCustomisations> LoadBasketCustomisations();

        /// <summary>
        /// Agreements are loaded here and sent back through SubmitAgreements.
        /// </summary>
        Task<BasketAgreement> LoadBasketAgreements();

        /// <summary>
        /// Takes the same BasketAgreement type that LoadBasketAgreements returns.
        /// </summary>
        Task<SubmissionStatus> SubmitAgreements(BasketAgreement userAgreement);

        Task<BasketFulfilment> LoadBasketFulfilment();

        /// <summary>
        /// Takes the same type that LoadBasketCustomisations returns.
        /// </summary>
        Task<BasketCustomisationResult> SubmitCustomisations(BasketCustomisations answersDto);

        /// <summary>
        /// Takes and returns a BasketFulfilment, the type LoadBasketFulfilment returns.
        /// </summary>
        Task<BasketFulfilment> SubmitDeliveryInformation(BasketFulfilment deliveryDto);
    }
}
