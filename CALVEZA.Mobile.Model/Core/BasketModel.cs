/*
 * Wraps the basket API for reading, synchronising and clearing the basket, and for the payment,
 * requirement, customisation, agreement and fulfilment calls. The basket itself is cached under
 * one key. LoadBasket reads through the cache, SynchroniseBasket writes the server's answer into
 * it, and ClearBasket and a successful SubmitDeliveryInformation invalidate it. The other calls go
 * through Log.Call with a fallback that is either null or an empty response object.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.Model.Enumerations;
using CALVEZA.Mobile.Model.WebServices;

namespace CALVEZA.Mobile.Model.Core
{
    public class BasketModel : ModelBase, IBasketModel
    {
        public BasketModel(ILog log, IAppSettings appSettings, IWebService webService, ICache cache)
            : base(log, appSettings, webService, cache)
        {
        }

        public async Task<BasketResponse> LoadBasket(bool forceRefresh = false)
        {
            var basketApi = GetApi<IBasketApi>();
            var basket = await Cache.GetOrFetch(Log, CacheKeys.Basket.ToString(), () => basketApi.GetBasket(), ContentItemCacheTime, forceRefresh, (Basket)null);
            // Null is the fallback passed to GetOrFetch, so a null result marks failure, and the
            // caller still gets an empty Basket rather than null.
            return new BasketResponse { IsSuccess = basket != null, Basket = basket ?? new Basket() };
        }

        public async Task<BasketResponse> SynchroniseBasket(Basket userBasket)
        {
            var basketApi = GetApi<IBasketApi>();
            var request = new SynchroniseBasketRequest
            {
                Items = userBasket.Items.Select(i => new BasketRequestItem { ProductId = i.ProductId, Qty = i.Qty }).ToArray()
            };
            var basket = await Log.Call(() => basketApi.SynchroniseBasket(request), (Basket)null);
            if (basket == null)
            {
                // On failure the caller gets back its own basket unchanged, so its local items are
                // kept.
                return new BasketResponse { IsSuccess = false, Basket = userBasket };
            }
            try
            {
                await Cache.InsertObjectLocal(CacheKeys.Basket.ToString(), basket, ContentItemCacheTime);
            }
            catch (Exception ex)
            {
                // A failed cache write is logged and ignored: the server already accepted the
                // basket, so success is still reported.
                Log.AppendException(ex, "SynchroniseBasket");
            }
            return new BasketResponse { IsSuccess = true, Basket = basket };
        }

        public async Task<bool> ClearBasket()
        {
            var basketApi = GetApi<IBasketApi>();
            try
            {
                var response = await basketApi.ClearBasket();
                // Reached only after the API call returns, whatever its status code. An exception
                // from either call is logged and gives false.
                await Cache.InvalidateLocal(CacheKeys.Basket.ToString());
                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "ClearBasket");
            }
            return false;
        }

        public async Task<RegisterPaymentResponse> RegisterPayment(Customer customer)
        {
            var basketApi = GetApi<IBasketApi>();
            // With a null fallback, a null result marks a failed registration, unlike the calls
            // below that fall back to empty objects.
            return await Log.Call(() => basketApi.RegisterPayment(customer), (RegisterPaymentResponse)null);
        }

        public async Task<CompletePaymentResponse> CompletePayment(string paymentId)
        {
            var basketApi = GetApi<IBasketApi>();
            // Falls back to an empty CompletePaymentResponse rather than null.
            return await Log.Call(() => basketApi.CompletePayment(paymentId), new CompletePaymentResponse());
        }

        public async Task<ProductRequirementsResponse> LoadProductRequirements(int productId)
        {
            var basketApi = GetApi<IBasketApi>();
            return await Log.Call(() => basketApi.GetProductRequirements(productId), new ProductRequirementsResponse());
        }

        public async Task<BasketCustomisations> LoadBasketCustomisations()
        {
            var basketApi = GetApi<IBasketApi>();
            return await Log.Call(() => basketApi.GetBasketCustomisations(), new BasketCustomisations());
        }

        public async Task<BasketAgreement> LoadBasketAgreements()
        {
            var basketApi = GetApi<IBasketApi>();
            return await Log.Call(() => basketApi.GetBasketSubmissionRequirements(), new BasketAgreement());
        }

        public async Task<SubmissionStatus> SubmitAgreements(BasketAgreement userAgreement)
        {
            var basketApi = GetApi<IBasketApi>();
            // As in SubmitCustomisations, the fallback is null rather than an empty object, which
            // callers can test for.
            return await Log.Call(() => basketApi.PostBasketSubmissionAgreement(userAgreement), (SubmissionStatus)null);
        }

        public async Task<BasketFulfilment> LoadBasketFulfilment()
        {
            var basketApi = GetApi<IBasketApi>();
            return await Log.Call(() => basketApi.GetBasketFulfilment(), new BasketFulfilment());
        }

        public async Task<BasketCustomisationResult> SubmitCustomisations(BasketCustomisations answersDto)
        {
            var basketApi = GetApi<IBasketApi>();
            return await Log.Call(() => basketApi.PostBasketCustomisations(answersDto), (BasketCustomisationResult)null);
        }

        public async Task<BasketFulfilment> SubmitDeliveryInformation(BasketFulfilment deliveryDto)
        {
            var basketApi = GetApi<IBasketApi>();
            var result = await Log.Call(() => basketApi.PostBasketDeliveryInformation(deliveryDto), (BasketFulfilment)null);
            if (result != null)
            {
                // the basket's total now holds the fulfilment charge: the next LoadBasket reads the server's
                await Cache.InvalidateLocal(CacheKeys.Basket.ToString());
            }
            // This is null when the call failed, and in that case the cache is left alone.
            return result;
        }
    }
}
