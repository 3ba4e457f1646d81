/*
 * Backs a pop-up shown after something is added to the basket. Init receives the message text to
 * display, and the view binds to two labelled commands: one opens the basket screen and the other
 * closes the pop-up. Both commands are built on first access and then reused.
 */
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.Messages;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class AddedToBasketViewModel : PopUpViewModel
    {
        private string basketMessage;

        private string cancelCommandLabel;

        private string basketCommandLabel;

        private IMvxCommand showBasketCommand;

        private IMvxCommand cancelCommand;

        public AddedToBasketViewModel(
          ILog log,
          IAppSettings appSettings,
          ICache cache) : base(log, appSettings, cache)
        {
            // Default button texts are set here so they are in place before Init supplies the
            // message.
            this.CancelCommandLabel = "OK";
            this.BasketCommandLabel = "Go to basket";
        }

        public string BasketMessage
        {
            get { return basketMessage; }
            set { this.RaiseAndSetIfChanged(ref basketMessage, value); }
        }

        public string BasketCommandLabel
        {
            get { return basketCommandLabel; }
            set { this.RaiseAndSetIfChanged(ref basketCommandLabel, value); }
        }

        public IMvxCommand ShowBasketCommand
        {
            get
            {
                // Created on first read and cached, so every binding to this property gets the
                // same command instance.
                return showBasketCommand ??
                       (showBasketCommand = new MvxCommand(ExecuteShowBasketCommand));
            }
        }

        public IMvxCommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new MvxCommand(ExecuteCancelCommand));
            }
        }

        public string CancelCommandLabel
        {
            get { return cancelCommandLabel; }
            set { this.RaiseAndSetIfChanged(ref cancelCommandLabel, value); }
        }

        /// <summary>
        /// MvvmCross calls Init after construction and matches the navigation parameter named
        /// message to this argument.
        /// </summary>
        public void Init(string message)
        {
            BasketMessage = message;
        }

        private void ExecuteShowBasketCommand()
        {
            // Only navigates; this pop-up is not closed here.
            ShowViewModel<BasketViewModel>();
        }

        private void ExecuteCancelCommand()
        {
            Close(this);
        }
    }
}
