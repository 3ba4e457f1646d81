/*
 * Offers collection as the basket's fulfilment choice and submits it before moving on to checkout.
 * Init loads the fulfilment data, keeps its transaction id in a private field and maps the
 * available collection options for binding. The checkout command later reads both to build the
 * request. Only the first available option is ever submitted, and if there is no option an error
 * popup appears and no request is sent.
 */
#region

using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.Extensions;
using DataObjects = CALVEZA.Mobile.ViewModel.DataObjects;
using IAppSettings = CALVEZA.Mobile.Model.DataObjects.IAppSettings;

#endregion

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class BasketCollectionViewModel : ViewModelBase
    {
        readonly IBasketModel basketModel;
        IMvxCommand checkoutCommand;
        DataObjects.CollectionOptionDto[] collectionOptions;
        /// <summary>
        /// Captured in Init and read by CreateCollectionDto. It is null until Init has completed.
        /// </summary>
        string transactionId;

        public BasketCollectionViewModel(ILog log, IAppSettings appSettings, ICache cache, IBasketModel basketModel)
            : base(log, appSettings, cache)
        {
            this.basketModel = basketModel;

            Title = AppResources.Collection;
        }

        public IMvxCommand CheckoutCommand
        {
            get
            {
                return checkoutCommand
                       ?? (checkoutCommand = new MvxCommand(ExecuteCheckoutCommand));
            }
        }

        public string CheckoutCommandLabel
        {
            get
            {
                return AppResources.Proceed_To_Checkout;
            }
        }

        public DataObjects.CollectionOptionDto[] CollectionOptions
        {
            get
            {
                return collectionOptions;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref collectionOptions, value, () => CollectionOptions);
            }
        }

        public string IntroText
        {
            get
            {
                return AppResources.Collection_Intro;
            }
        }

        /// <summary>
        /// When AvailableCollectionOptions is null, the ?. leaves CollectionOptions null, and
        /// checkout then treats it the same as an empty list.
        /// </summary>
        public async void Init()
        {
            IsBusy = true;

            BasketFulfilment basketFulfilment = await basketModel.LoadBasketFulfilment();
            transactionId = basketFulfilment.TransactionId;
            CollectionOptions = basketFulfilment.AvailableCollectionOptions?.Select(x => x.MapToDto()).ToArray();

            IsBusy = false;
        }

        async void ExecuteCheckoutCommand()
        {
            IsBusy = true;

            // A null array, an empty array and a null first element all lead to the unknown-error
            // popup.
            if (collectionOptions?.FirstOrDefault() != null)
            {
                // A null result from the model leaves the user on this screen with no message. Any
                // non-null result opens CheckoutViewModel.
                if (await basketModel.SubmitDeliveryInformation(CreateCollectionDto()) != null)
                {
                    ShowViewModel<CheckoutViewModel>();
                }
            }
            else
            {
                ShowViewModel<BasketPopUpViewModel>(new { message = AppResources.Checkout_ErrorUnknown });
            }

            IsBusy = false;
        }

        /// <summary>
        /// SelectedOption is the enum value cast to int. The Id comes from the first option, which
        /// ExecuteCheckoutCommand has already checked is not null.
        /// </summary>
        BasketFulfilment CreateCollectionDto()
        {
            return new BasketFulfilment
                   {
                       TransactionId = transactionId,
                       SelectedOption = (int) FulfilmentSelectedOption.Collection,
                       SelectedCollectionOption = new AvailableCollectionOption { Id = CollectionOptions.FirstOrDefault().Id }
                   };
        }
    }
}
