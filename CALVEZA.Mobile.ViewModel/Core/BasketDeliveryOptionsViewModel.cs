/*
 * Drives the basket step where the shopper picks one delivery option. Init loads the basket
 * fulfilment, keeps its delivery information and exposes the available options as DTOs.
 * OptionSelectedCommand keeps a single option marked Selected. ContinueCommand then submits a
 * delivery fulfilment that pairs the kept delivery information with that option's ProductId. It
 * moves on when the model returns a result and shows a pop-up when nothing is selected.
 */
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.Extensions;
using CALVEZA.Mobile.ViewModel.DataObjects;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class BasketDeliveryOptionsViewModel : BasketViewModel
    {
        readonly IBasketModel basketModel;
        IMvxCommand continueCommand;
        /// <summary>
        /// Delivery information from the loaded fulfilment, sent back unchanged with the chosen
        /// option on Continue.
        /// </summary>
        DeliveryInformation deliveryInformation;
        IList<DeliveryOptionDto> deliveryOptions;
        IMvxCommand optionSelectedCommand;

        public BasketDeliveryOptionsViewModel(ILog log, IAppSettings appSettings, ICache cache, IBasketModel basketModel, IMvxMessenger messenger)
            : base(log, appSettings, cache, basketModel, messenger)
        {
            this.basketModel = basketModel;
            Title = AppResources.Delivery;
        }

        public IMvxCommand ContinueCommand
        {
            get { return continueCommand ?? (continueCommand = new MvxCommand(ExecuteContinueCommand)); }
        }

        public string ContinueCommandLabel
        {
            get { return AppResources.Basket_Checkout; }
        }

        public IList<DeliveryOptionDto> DeliveryOptions
        {
            get { return deliveryOptions; }
            set { this.RaiseAndSetIfChanged(ref deliveryOptions, value, () => DeliveryOptions); }
        }

        public string IntroText
        {
            get { return AppResources.Select_Delivery; }
        }

        public IMvxCommand OptionSelectedCommand
        {
            get { return optionSelectedCommand ?? (optionSelectedCommand = new MvxCommand<DeliveryOptionDto>(ExecuteOptionSelectedCommand)); }
        }

        public async void Init()
        {
            IsBusy = true;
            
            var result = await basketModel.LoadBasketFulfilment();
            
            deliveryInformation = result.DeliveryInformation;
            
            // Each available option becomes a DTO whose Selected flag the UI toggles; the whole
            // list is assigned at once, so the binding sees one change.
            DeliveryOptions = result.AvailableDeliveryOptions.Select(x => x.MapToDto()).ToList();
            
            IsBusy = false;
        }

        /// <summary>
        /// Called only after ExecuteContinueCommand has checked that some option is selected, so
        /// FirstOrDefault finds one and its ProductId is read.
        /// </summary>
        BasketFulfilment CreateDeliveryDto()
        {
            return new BasketFulfilment
            {
                TransactionId = TransactionId,
                SelectedOption = (int) FulfilmentSelectedOption.Delivery,
                DeliveryInformation = deliveryInformation,
                SelectedDeliveryOption = new AvailableDeliveryOption
                {
                    ProductId = DeliveryOptions.FirstOrDefault(p => p.Selected).ProductId
                }
            };
        }

        async void ExecuteContinueCommand()
        {
            IsBusy = true;

            // With nothing selected a pop-up is shown instead of submitting; a null submit result
            // leaves the shopper on this page.
            if (DeliveryOptions.Any(p => p.Selected))
            {
                var result = await basketModel.SubmitDeliveryInformation(CreateDeliveryDto());

                if (result != null)
                {
                    ShowNextViewModel(false, false, true);
                }
            }
            else
            {
                ShowViewModel<BasketPopUpViewModel>(new {message = AppResources.Basket_Delivery_Select_Option});
            }

            IsBusy = false;
        }

        void ExecuteOptionSelectedCommand(DeliveryOptionDto option)
        {
            // Compares by reference, so only the tapped option stays selected: tapping the second
            // of three gives false, true, false. An option not in the list clears every flag.
            foreach (var item in DeliveryOptions)
            {
                item.Selected = item == option;
            }
        }
    }
}
