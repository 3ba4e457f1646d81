/*
 * Loads the member's purchases and shows them as a flat list of item DTOs built with the app's
 * base URL. Init runs either the first load or, through LoadCommand, a reload that may force fresh
 * data, and it shows a refresh indicator or a busy overlay depending on that flag. The
 * ParameterKey from navigation is kept so that reloads reuse it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Extensions;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class PurchaseHistoryViewModel : ViewModelBase
    {
        public PurchaseHistoryViewModel(ILog log, IAppSettings appSettings, ICache cache, IMemberModel memberModel,
            IApplicationModel applicationModel)
            : base(log, appSettings, cache)
        {
            this.memberModel = memberModel;
            this.applicationModel = applicationModel;
        }

        public IList<PurchaseListItemDto> PurchaseHistory
        {
            get { return purchaseHistory; }
            set { this.RaiseAndSetIfChanged(ref purchaseHistory, value); }
        }

        public string NoContentLabel
        {
            get { return noContentLabel; }
            set { this.RaiseAndSetIfChanged(ref noContentLabel, value); }
        }

        public IMvxCommand LoadCommand
        {
            get
            {
                return loadCommand ?? (loadCommand = new MvxCommand<bool>(ExecuteLoadCommand, c => true));
            }
        }

        public async void Init(ParameterKey key)
        {
            viewKey = key ?? new ParameterKey();
            // A missing key means a normal load; only a key with ForceRefresh set asks the member
            // model to force a refresh and uses the refresh indicator instead of the busy overlay.
            var forceRefresh = (key != null && key.ForceRefresh);

            BusyMessage = AppResources.Waiting_General;

            if (forceRefresh)
            {
                IsRefreshing = true;
            }
            else
            {
                IsBusy = true;
            }

            NoContentLabel = AppResources.General_NoContent;

            var settings = await applicationModel.Settings();
            var purchases = await memberModel.Purchases(forceRefresh);

            var dtos = new List<PurchaseListItemDto>();

            foreach (var purchase in purchases)
            {
                // One purchase can expand to several list items, so the results are appended
                // rather than mapped one to one.
                dtos.AddRange(purchase.MapToDto(settings.BaseUrl));
            }

            PurchaseHistory = dtos.ToArray();

            IsRefreshing = false;
            IsBusy = false;
            // Set after every load, even when items were found.
            IsShowingNoItemsFound = true;
        }

        internal void ExecuteLoadCommand(bool forceRefresh = false)
        {
            // Relies on Init having run first, because viewKey is only assigned there; the flag
            // stays on the key for later calls.
            viewKey.ForceRefresh = forceRefresh;
            Init(viewKey);
        }

        private readonly IMemberModel memberModel;
        private readonly IApplicationModel applicationModel;
        private string noContentLabel;
        private IMvxCommand loadCommand;
        private IList<PurchaseListItemDto> purchaseHistory;
        private ParameterKey viewKey;
    }
}
