/*
 * Declares the basket and payment HTTP endpoints as a Refit interface, and every call on the
 * generated client sends Accept: application/json. Basket state lives on the server, where callers
 * read, replace or clear it. They also read or post customisations, submission agreements and
 * fulfilment details. Payments are registered, and their status is looked up by payment id.
 */
using System.Net.Http;
using System.Threading.Tasks;
using CALVEZA.Mobile.Model.DataObjects;
using Refit;

namespace CALVEZA.Mobile.Model.WebServices
{
	[Headers("Accept: application/json")]
	public interface IBasketApi
	{
		/// <summary>
		/// Returns the raw response, so Refit does not throw on a failed status here; the caller
		/// must check it.
		/// </summary>
		[Delete("/basket")]
		Task<HttpResponseMessage> ClearBasket();

		[Post("/basket")]
		Task<Basket> SynchroniseBasket([Body(BodySerializationMethod.Json)] SynchroniseBasketRequest basket);

		[Get("/basket")]
		Task<Basket> GetBasket();

		[Post("/payments/register")]
		Task<RegisterPaymentResponse> RegisterPayment([Body(BodySerializationMethod.Json)] Customer customer);

		[Get("/payments/status?paymentId={paymentId}")]
		Task<CompletePaymentResponse> CompletePayment(string paymentId);

		[Get("/basket/requirements/{productId}")]
		Task<ProductRequirementsResponse> GetProductRequirements(int productId);

		[Get("/basket/customisations")]
		Task<BasketCustomisations> GetBasketCustomisations();

		[Get("/basket/submissionrequirements")]
		Task<BasketAgreement> GetBasketSubmissionRequirements();

		[Post("/basket/submissionrequirements")]
		Task<SubmissionStatus> PostBasketSubmissionAgreement([Body(BodySerializationMethod.Json)] BasketAgreement userAgreement);

		[Get("/basket/fulfilment")]
		Task<BasketFulfilment> GetBasketFulfilment();

		[Post("/basket/customisations")]
		Task<BasketCustomisationResult> PostBasketCustomisations([Body(BodySerializationMethod.Json)] BasketCustomisations answersDto);

		[Post("/basket/fulfilment")]
		Task<BasketFulfilment> PostBasketDeliveryInformation([Body(BodySerializationMethod.Json)] BasketFulfilment deliveryDto);
	}
}
