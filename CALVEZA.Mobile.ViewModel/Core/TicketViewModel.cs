namespace CALVEZA.Mobile.ViewModel.Core
{
    using System.Linq;
    using Cirrious.MvvmCross.ViewModels;
    using CALVEZA.Mobile.Common.Cache;
    using CALVEZA.Mobile.Common.Log;
    using CALVEZA.Mobile.Common.Resources;
    using CALVEZA.Mobile.Model;
    using CALVEZA.Mobile.Model.DataObjects;
    using CALVEZA.Mobile.ViewModel.DataObjects;

    using IAppSettings = Model.DataObjects.IAppSettings;

    /// <summary>
    /// TicketViewModel
    /// </summary>
    public class TicketViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// The add quantity command.
        /// </summary>
        private IMvxCommand addQuantityCommand;

        /// <summary>
        /// The minus quantity command.
        /// </summary>
        private IMvxCommand minusQuantityCommand;

        /// <summary>
        /// The add ticket to basket command.
        /// </summary>
        private IMvxCommand addTicketToBasketCommand;

        /// <summary>
        /// Whether or not the add ticket to basket command can execute.
        /// </summary>
        private bool canExecuteAddTicketToBasketCommand;

        /// <summary>
        /// The add ticket to basket button label.
        /// </summary>
        private string addTicketToBasketLabel;

        /// <summary>
        /// The quantity of tickets to add.
        /// </summary>
        private int quantity = 1;

        /// <summary>
        /// The basket model.
        /// </summary>
        private readonly IBasketModel basketModel;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TicketViewModel"/> class.
        /// </summary>
        /// <param name="log">
        /// The log.
        /// </param>
        /// <param name="appSettings">
        /// The application settings.
        /// </param>
        /// <param name="cache">
        /// The cache.
        /// </param>
        /// <param name="basketModel">
        /// The basket model.
        /// </param>
        /// <param name="ticket">
        /// The ticket.
        /// </param>
        public TicketViewModel(ILog log, IAppSettings appSettings, ICache cache, IBasketModel basketModel, TicketDto ticket)
            : base(log, appSettings, cache)
        {
            this.basketModel = basketModel;
            this.Ticket = ticket;
            // The button label starts as the standard add-to-basket text.
            this.AddTicketToBasketLabel = AppResources.Basket_AddToBasket;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the ticket.
        /// </summary>
        public TicketDto Ticket { get; set; }

        /// <summary>
        /// The quantity of tickets to add.
        /// </summary>
        public int Quantity
        {
            get { return this.quantity; }
            set
            {
                // The add-to-basket state is re-evaluated on every quantity change, so the button
                // stays enabled only while Quantity is above zero.
                this.RaiseAndSetIfChanged(ref this.quantity, value, () => this.Quantity);
                this.CanExecuteAddTicketToBasket();
            } 
        }

        /// <summary>
        /// Gets the add quantity command.
        /// </summary>
        public IMvxCommand AddQuantityCommand => this.addQuantityCommand ?? (this.addQuantityCommand = new MvxCommand(this.AddQuantity));

        /// <summary>
        /// Gets the minus quantity command.
        /// </summary>
        public IMvxCommand MinusQuantityCommand => this.minusQuantityCommand ?? (this.minusQuantityCommand = new MvxCommand(this.MinusQuantity));

        /// <summary>
        /// Gets the add ticket to basket command.
        /// </summary>
        public IMvxCommand AddTicketToBasketCommand => this.addTicketToBasketCommand ?? (this.addTicketToBasketCommand = new MvxCommand(this.ExecuteAddTicketToBasketCommand, this.CanExecuteAddTicketToBasket));

        /// <summary>
        /// The add ticket to basket button label.
        /// </summary>
        public string AddTicketToBasketLabel
        {
            get
            {
                return this.addTicketToBasketLabel;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref this.addTicketToBasketLabel, value, () => this.AddTicketToBasketLabel);
            }
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Executes the add ticket to basket command.
        /// </summary>
        internal async void ExecuteAddTicketToBasketCommand()
        {
            this.BusyMessage = AppResources.Waiting_General;
            this.IsBusy = true;

            var basketUpdated = false;
            // The basket is loaded before any change, so the merge below works on its current
            // items.
            var response = await this.basketModel.LoadBasket(true);

            // If item is already in the basket, we just want to update the quantity, otherwise
            // we're going to create a new item
            var itemInBasket = response.Basket?.Items.FirstOrDefault(p => p.ProductId == this.Ticket.Id);
            // When response.Basket is null nothing is added, basketUpdated stays false, and the
            // failure message is shown.
            if (itemInBasket == null)
            {
                // We need to add the new item
                response.Basket?.Items.Add(new BasketItem
                                               {
                                                   Qty = this.Quantity,
                                                   ProductId = this.Ticket.Id
                                               });
                basketUpdated = response.Basket != null;
            }
            else
            {
                // item only gets updated if it is not processed
                if (itemInBasket.Status == MemberBasketItemStatus.NotProcessed)
                {
                    // Quantities add up. For example, 2 already in the basket plus a Quantity of 3
                    // gives 5. Items that are no longer NotProcessed are left alone and lead to
                    // the failure message.
                    response.Basket.Items.First(p => p.ProductId == this.Ticket.Id).Qty = response.Basket.Items.First(p => p.ProductId == this.Ticket.Id).Qty + this.Quantity;
                    basketUpdated = true;
                }
            }

            // send updated basket to the server
            if (basketUpdated)
            {
                var updateResponse = await this.basketModel.SynchroniseBasket(response.Basket);
                // On success the message comes from the matching item in the returned basket.
                // Otherwise it comes from the basket-level status message.
                var message = updateResponse.IsSuccess ? updateResponse.Basket?.Items.FirstOrDefault(i => i.ProductId == this.Ticket.Id).StatusMessage : updateResponse.Basket?.StatusMessage;
                this.ShowViewModel<AddedToBasketViewModel>(new { message });
            }
            else
            {
                this.ShowViewModel<AddedToBasketViewModel>(new { message = AppResources.BasketMessage_FailedToAdd });
            }
            
            // Busy is cleared only after navigation has been requested on both paths.
            this.IsBusy = false;
        }

        /// <summary>
        /// Enables / Disables the add ticket to basket button.
        /// </summary>
        /// <returns>
        /// True if we are permitted to processes anything.
        /// </returns>
        private bool CanExecuteAddTicketToBasket()
        {
            // Zero disables the command. MinusQuantity never goes below zero, so the range is zero
            // upward.
            var canExecute = this.Quantity > 0;
            this.CommandRaiseCanExecuteChanged(canExecute);
            return canExecute;
        }

        /// <summary>
        /// Updates the command state.
        /// </summary>
        /// <param name="canExecute">
        /// True if we can process.
        /// </param>
        private void CommandRaiseCanExecuteChanged(bool canExecute)
        {
            // Notifies only on a real change. The field starts false, so the first check with the
            // default Quantity of 1 raises once.
            if (this.canExecuteAddTicketToBasketCommand == canExecute)
            {
                return;
            }

            this.canExecuteAddTicketToBasketCommand = canExecute;
            // The getter creates the command on first use, so this also builds it if it does not
            // exist yet.
            this.AddTicketToBasketCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Subtracts from the quantity.
        /// </summary>
        private void MinusQuantity()
        {
            // Keeps Quantity from going negative.
            if (this.Quantity > 0)
            {
                this.Quantity--;
            }
        }

        /// <summary>
        /// Adds to the quantity.
        /// </summary>
        private void AddQuantity()
        {
            this.Quantity++;
        }
        #endregion
    }
}
