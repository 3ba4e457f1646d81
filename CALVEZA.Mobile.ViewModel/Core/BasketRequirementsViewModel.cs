/*
 * Loads the products that must be bought along with a chosen product, shows them as a pop-up list,
 * and lets the user add one of them to the basket. Init fetches the requirements for the product
 * id and maps each qualifying product to a DTO whose action is AddToBasket. AddToBasket reloads
 * the basket, adds the product with quantity 1, and synchronises the basket. It then closes with a
 * refresh message, replaces the list with that product's own requirements, or shows the returned
 * status in another pop-up. Cancelling also publishes the refresh message before closing.
 */
using System;
using System.Linq;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Extensions;
using CALVEZA.Mobile.ViewModel.Messages;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class BasketRequirementsViewModel : PopUpViewModel
    {
        private readonly IBasketModel basketModel;
        private readonly IMvxMessenger messenger;
        private IMvxCommand cancelCommand;

        private QualifyingProductDto[] products;
        private string statusMessage;

        public BasketRequirementsViewModel(ILog log, IAppSettings appSettings, ICache cache, IBasketModel basketModel,
            IMvxMessenger messenger) : base(log, appSettings, cache)
        {
            this.basketModel = basketModel;
            this.messenger = messenger;
        }

        public IMvxCommand CancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = new MvxCommand(ExecuteCancelCommand)); }
        }

        public string CancelCommandLabel
        {
            get { return AppResources.Cancel; }
        }

        public int ProductId { get; set; }

        public QualifyingProductDto[] Products
        {
            get { return products; }
            set { RaiseAndSetIfChanged(ref products, value, () => Products); }
        }

        public string StatusMessage
        {
            get { return statusMessage; }
            set { RaiseAndSetIfChanged(ref statusMessage, value, () => StatusMessage); }
        }

        public void Close()
        {
            base.Close(this);
        }

        /// <summary>
        /// Async void, so callers cannot await it; IsBusy is what tells the view that the
        /// requirements are still loading.
        /// </summary>
        public async void Init(int productId)
        {
            ProductId = productId;

            BusyMessage = AppResources.Waiting_General;
            IsBusy = true;

            var productsResponse = await basketModel.LoadProductRequirements(ProductId);

            Products = productsResponse.QualifyingProducts?
                .Select(x => x.MapToDto(AddToBasket))
                .ToArray();

            // The response's status message is shown only when the mapped list is null or empty.
            // For example, QualifyingProducts null leaves Products null, its length counts as 0,
            // and the message is displayed instead of a list.
            if ((Products?.Length ?? 0) == 0)
            {
                StatusMessage = productsResponse?.StatusMessage;
            }

            IsBusy = false;
        }

        internal async void AddToBasket(int productId)
        {
            BusyMessage = AppResources.Waiting_General;
            IsBusy = true;

            var basketResponse = await basketModel.LoadBasket(false);
            var existing =
                basketResponse.Basket?.Items.FirstOrDefault(
                    p => p.ProductId == productId);

            // A product already in the basket is neither added again nor synchronised; the user
            // gets the already-in-basket pop-up instead.
            if (existing == null)
            {
                basketResponse.Basket?.Items.Add(new BasketItem
                {
                    Qty = 1,
                    ProductId = productId
                });

                basketResponse = await basketModel.SynchroniseBasket(basketResponse.Basket);

                var item =
                    basketResponse.Basket.Items.FirstOrDefault(
                        i => i.ProductId == productId);

                // The item's status after synchronising picks the next step. Added asks listeners
                // to refresh the basket and closes this pop-up. Needing further products swaps in
                // that product's own requirements, so the chain continues in this pop-up. Any
                // other status is shown in a basket pop-up.
                if (item.Status == BasketItemState.Added)
                {
                    messenger.Publish(new RefreshBasketMessage(this));
                    Close(this);
                }
                else if (item.Status == BasketItemState.RequiresFurtherProducts)
                {
                    var requirements = await basketModel.LoadProductRequirements(productId);
                    Products = requirements.QualifyingProducts.Select(x => x.MapToDto(AddToBasket)).ToArray();
                }
                else
                {
                    ShowViewModel<BasketPopUpViewModel>(new {message = item.StatusMessage});
                }
            }
            else
            {
                ShowViewModel<AddedToBasketViewModel>(
                    new {message = AppResources.BasketMessage_AlreadyInBasket});
            }

            IsBusy = false;
        }

        internal void ExecuteCancelCommand()
        {
            messenger.Publish(new RefreshBasketMessage(this));
            Close(this);
        }
    }
}
