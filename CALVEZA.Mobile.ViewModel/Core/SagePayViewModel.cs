/*
 * Holds the id and url of a payment. Init copies both from the ParameterPayment passed on
 * navigation, and CompletePayment opens the checkout-complete screen with the payment id wrapped
 * in a ParameterString. If CompletePayment runs before Init, a null id is passed.
 */
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class SagePayViewModel : ViewModelBase
    {
        private string paymentId;
        private string paymentUrl;

        public SagePayViewModel(ILog log, IAppSettings appSettings, ICache cache)
            : base(log, appSettings, cache)
        {
        }

        public string PaymentId
        {
            get { return paymentId; }
            set { this.RaiseAndSetIfChanged(ref paymentId, value); }
        }

        public string PaymentUrl
        {
            get { return paymentUrl; }
            set { this.RaiseAndSetIfChanged(ref paymentUrl, value); }
        }

        public void CompletePayment()
        {
            // Only the id is passed on; PaymentUrl is not.
            ShowViewModel<CheckoutCompleteViewModel>(new ParameterString { ParameterValue = PaymentId });
        }

        public void Init(ParameterPayment parameter)
        {
            PaymentId = parameter.PaymentId;
            PaymentUrl = parameter.PaymentUrl;
        }
    }
}
