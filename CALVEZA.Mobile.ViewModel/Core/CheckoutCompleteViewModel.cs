/*
 * Completes the payment once this screen opens and then routes the user by its outcome. Init
 * passes the received code to the basket model, stores success and a message, and clears the
 * basket only when the payment succeeds. Navigate reads PaymentWasSuccessful, so its choice
 * depends on Init having finished.
 */
namespace CALVEZA.Mobile.ViewModel.Core
{
    using Common.Resources;
    using Common.Cache;
    using Common.Log;
    using Model;
    using Model.DataObjects;
    using Cirrious.MvvmCross.ViewModels;
    using DataObjects;
    using System;
    using Common.Helpers;

    public class CheckoutCompleteViewModel : ViewModelBase
    {
        private readonly IBasketModel basketModel;
        private string checkoutMessage;
        private bool paymentWasSuccessful;

        public CheckoutCompleteViewModel(ILog log, IAppSettings appSettings, ICache cache, IBasketModel basketModel) 
            : base(log, appSettings, cache)
        {
            this.basketModel = basketModel;
        }

        public string CheckoutMessage
        {
            get { return this.checkoutMessage; }
            set { this.RaiseAndSetIfChanged(ref checkoutMessage, value); }
        }

        public bool PaymentWasSuccessful
        {
            get { return this.paymentWasSuccessful; }
            set { this.RaiseAndSetIfChanged(ref paymentWasSuccessful, value); }
        }

        /// <summary>
        /// Being async void, Init returns to its caller at the first await, and the properties
        /// update later as each await completes.
        /// </summary>
        public async void Init(ParameterString parameter)
        {
            this.BusyMessage = AppResources.Waiting_General;
            this.IsBusy = true;

            var result = await this.basketModel.CompletePayment(parameter.ParameterValue);

            this.PaymentWasSuccessful = result.Successful;

            if (result.Successful)
            {
                this.CheckoutMessage = AppResources.Checkout_Success;
                // A failed payment never reaches this line, so its basket stays intact.
                await this.basketModel.ClearBasket();
            }
            else
            {
                // The message is the generic failure text, a blank line, then the result's status
                // description.
                this.CheckoutMessage = AppResources.Checkout_Failed + "\n\n" + result.StatusDescription;
            }

            this.IsBusy = false;
        }

        public void Navigate()
        {
            // Success opens the home view model; otherwise this view model is closed.
            if (this.PaymentWasSuccessful)
            {
                this.ShowViewModel<HomeViewModel>();
            }
            else
            {
                this.Close(this);
            }
        }
    }
}
