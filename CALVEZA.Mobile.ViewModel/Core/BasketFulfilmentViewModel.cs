/*
 * Decides which fulfilment choices the basket screen offers. Init loads the basket's fulfilment
 * status from the basket model and maps its required option to the ShowCollection and ShowDelivery
 * flags, or to a status message when neither choice applies. IsBusy is set around the load. The
 * collect and deliver commands each open their own screen.
 */
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class BasketFulfilmentViewModel : ViewModelBase
    {
        private readonly IBasketModel basketModel;

        private IMvxCommand collectCommand;
        private IMvxCommand deliverCommand;
        private bool showCollection;
        private bool showDelivery;
        private string statusMessage;

        public BasketFulfilmentViewModel(
            ILog log,
            IAppSettings appSettings,
            ICache cache,
            IBasketModel basketModel)
            : base(log, appSettings, cache)
        {
            this.basketModel = basketModel;
            Title = AppResources.Fulfilment;
        }

        public IMvxCommand CollectCommand
        {
            get
            {
                return collectCommand ?? (collectCommand = new MvxCommand(ExecuteCollectCommand));
            }
        }

        public string CollectCommandTitle
        {
            get { return AppResources.Fulfilment_Collect_Items; }
        }

        public IMvxCommand DeliverCommand
        {
            get
            {
                return deliverCommand ?? (deliverCommand = new MvxCommand(ExecuteDeliverCommand));
            }
        }

        public string DeliverCommandTitle
        {
            get { return AppResources.Fulfilment_Deliver_Items; }
        }

        /// <summary>
        /// Both flags start false, so neither choice is visible until Init has set them.
        /// </summary>
        public bool ShowCollection
        {
            get { return showCollection; }
            set { this.RaiseAndSetIfChanged(ref showCollection, value); }
        }

        public bool ShowDelivery
        {
            get { return showDelivery; }
            set { this.RaiseAndSetIfChanged(ref showDelivery, value); }
        }

        public string StatusMessage
        {
            get { return statusMessage; }
            set { this.RaiseAndSetIfChanged(ref statusMessage, value); }
        }

        /// <summary>
        /// Being async void, Init returns to its caller at the first await, and the bound
        /// properties change only once the load completes.
        /// </summary>
        public async void Init()
        {
            IsBusy = true;
            var basketFulfilment = await basketModel.LoadBasketFulfilment();

            // A null fulfilment, status or required option leaves the value null, so the switch is
            // skipped and the screen keeps both choices hidden with no message.
            var requiredOption = basketFulfilment?.Status?.RequiredOption;

            if (requiredOption != null)
            {
                // The required option is a nullable int compared against the enum values cast to
                // int, and a value matching no case leaves every flag unchanged. For example, Both
                // sets both flags true, which shows both buttons.
                switch (requiredOption.GetValueOrDefault())
                {
                    case (int)BasketFulfilmentRequirementStatus.RequiredOption.Collection:
                        ShowCollection = true;
                        ShowDelivery = false;
                        break;

                    case (int)BasketFulfilmentRequirementStatus.RequiredOption.Delivery:
                        ShowCollection = false;
                        ShowDelivery = true;
                        break;

                    case (int)BasketFulfilmentRequirementStatus.RequiredOption.Both:
                        ShowCollection = true;
                        ShowDelivery = true;
                        break;

                    case (int)BasketFulfilmentRequirementStatus.RequiredOption.Neither:
                        // Neither touches no flag and shows the returned status message instead.
                        StatusMessage = basketFulfilment.StatusMessage;
                        break;
                }
            }

            IsBusy = false;
        }

        private void ExecuteCollectCommand()
        {
            ShowViewModel<BasketCollectionViewModel>();
        }

        private void ExecuteDeliverCommand()
        {
            ShowViewModel<BasketDeliveryViewModel>();
        }
    }
}
