/*
 * Shows a list of tickets that an earlier screen stored in the local cache under a key. Init reads
 * the TicketDto array for that key and wraps each entry in a TicketViewModel. Each wrapper shares
 * this view model's log, settings, cache and basket model. A command leads on to the basket
 * screen.
 */
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Helpers;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class TicketSelectionViewModel : ViewModelBase
    {
        private readonly IBasketModel basketModel;

        public TicketSelectionViewModel(ILog log, IAppSettings appSettings, ICache cache, IBasketModel basketModel)
            : base(log, appSettings, cache)
        {
            this.basketModel = basketModel;
        }

        /// <summary>
        /// Asks the navigation layer to close this view model itself.
        /// </summary>
        public void Close()
        {
            Close(this);
        }

        /// <summary>
        /// source.Key names the local cache entry holding the tickets.
        /// </summary>
        public async void Init(ParameterKey source)
        {
            // Fallback used when the key is empty or the cache read throws, so Tickets ends up as
            // an empty list.
            var defaultResult = new TicketDto[] { };

            if (!string.IsNullOrEmpty(source.Key))
            {
                try
                {
                    // The exception is logged in the catch and the empty default kept.
                    defaultResult = await this.Cache.GetObjectLocal<TicketDto[]>(source.Key);
                }
                catch (System.Exception e)
                {
                    Log.AppendException(e, "Init");
                }
            }

            // Each DTO becomes its own TicketViewModel and receives the shared basket model.
            this.Tickets = defaultResult.Select(x => new TicketViewModel(this.Log, this.AppSettings, this.Cache, this.basketModel, x)).ToList();
        }

        #region  "Observable Properties"

        private IList<TicketViewModel> tickets;

        /// <summary>
        /// Replaced as a whole by Init, so a binding sees one change per load.
        /// </summary>
        public IList<TicketViewModel> Tickets
        {
            get { return tickets; }
            set { this.RaiseAndSetIfChanged(ref tickets, value); }
        }

        #endregion

        #region "Commands"

        private IMvxCommand addTicketToBasketCommand;

        private string addedToBasketMessage;

        public string AddedToBasketMessage
        {
            get { return addedToBasketMessage; }
            set { this.RaiseAndSetIfChanged(ref addedToBasketMessage, value); }
        }

        private IMvxCommand showBasketCommand;

        /// <summary>
        /// Created on first access and cached; it accepts a TicketDto from the binding.
        /// </summary>
        public IMvxCommand ShowBasketCommand
        {
            get
            {
                return this.showBasketCommand ?? (this.showBasketCommand = new MvxCommand<TicketDto>(this.ExecuteShowBasketCommand));
            }
        }

        #endregion

        #region "Command Execution"

        /// <summary>
        /// Opens the basket screen without passing the ticket on.
        /// </summary>
        internal void ExecuteShowBasketCommand(TicketDto ticket)
        {
            this.ShowViewModel<BasketViewModel>();
        }

        #endregion
    }
}
