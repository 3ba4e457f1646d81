/*
 * Loads a list of organisations, supports a text search over it, and navigates to the detail
 * screen for a chosen item. Init remembers the navigation key in viewKey and does the first load.
 * LoadCommand reuses that key and, depending on whether a term is stored in currentSearchKey,
 * either repeats Init or repeats the last search. Both paths map their results against the BaseUrl
 * from the app settings and end by setting NoContentLabel and IsShowingNoItemsFound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Extensions;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class OrganisationsViewModel : ViewModelBase
    {
        private readonly IOrganisationModel organisationModel;
        private readonly IApplicationModel applicationModel;
        private string noContentLabel;
        private IList<OrganisationListItemDto> organisations;
        private ParameterKey viewKey;
        private IMvxCommand loadCommand;
        private IMvxCommand itemSelectedCommand;
        private IMvxCommand searchCommand;
        private IMvxCommand clearSearchCommand;
        /// <summary>
        /// The last search text; while it is null or empty, reloads go through Init instead of the
        /// search.
        /// </summary>
        private string currentSearchKey;
        /// <summary>
        /// Set only by LoadCommand while a search is active, so the repeated search shows the
        /// refresh indicator and passes true to Organisations; the search clears it when done.
        /// </summary>
        private bool forceSearchRefresh;

        public OrganisationsViewModel(ILog log, IAppSettings appSettings, Common.Cache.ICache cache, IOrganisationModel organisationModel, IApplicationModel applicationModel)
            : base(log, appSettings, cache)
        {
            this.organisationModel = organisationModel;
            this.applicationModel = applicationModel;
        }

        public IList<OrganisationListItemDto> Organisations
        {
            get { return organisations; }
            set { this.RaiseAndSetIfChanged(ref organisations, value, () => Organisations); }
        }

        public string NoContentLabel
        {
            get { return noContentLabel; }
            set { this.RaiseAndSetIfChanged(ref noContentLabel, value, () => NoContentLabel); }
        }

        public IMvxCommand LoadCommand
        {
            get
            {
                return loadCommand ?? (loadCommand = new MvxCommand<bool>(ExecuteLoadCommand, c => true));
            }
        }

        public IMvxCommand ItemSelectedCommand
        {
            get
            {
                return itemSelectedCommand ?? (itemSelectedCommand = new MvxCommand<OrganisationListItemDto>(ExecuteItemSelectedCommand, c => true));
            }
        }

        public IMvxCommand SearchCommand
        {
            get
            {
                return searchCommand ?? (searchCommand = new MvxCommand<string>(ExecuteSearchCommand, c => true));
            }
        }

        public IMvxCommand ClearSearchCommand
        {
            get
            {
                return clearSearchCommand ?? (clearSearchCommand = new MvxCommand(ExecuteClearSearchCommand, () => true));
            }
        }

        /// <summary>
        /// A null key is replaced in viewKey by an empty ParameterKey, so later LoadCommand calls
        /// can set ForceRefresh on it; forceRefresh itself comes only from a non-null key.
        /// </summary>
        public async void Init(ParameterKey key)
        {
            viewKey = key ?? new ParameterKey();

            bool forceRefresh = key != null && key.ForceRefresh;

            BusyMessage = AppResources.Waiting_General;

            if (forceRefresh)
            {
                IsRefreshing = true;
            }
            else
            {
                IsBusy = true;
            }
            // While loading, NoContentLabel shows the waiting text; once the results are in it
            // becomes the no-content text for an empty list and an empty string otherwise.
            NoContentLabel = AppResources.Waiting_General;

            var paramDictionary = await GetNavigationItemFromCache(key);

            var settings = await applicationModel.Settings(false);

            var result = await organisationModel.Organisations(paramDictionary, forceRefresh);

            // Results are copied into an array, so Organisations is a fixed snapshot per load
            // rather than a live query.
            Organisations = result.Select(x => (OrganisationListItemDto)x.MapToDto(settings.BaseUrl)).ToArray();

            NoContentLabel = (!Organisations.Any()) ? AppResources.General_NoContent : string.Empty;
            IsRefreshing = false;
            IsBusy = false;

            IsShowingNoItemsFound = true;
        }

        /// <summary>
        /// Only the item's Id is passed on, and the detail screen loads the rest itself; an Id of 0
        /// makes it skip loading.
        /// </summary>
        internal void ExecuteItemSelectedCommand(OrganisationListItemDto item)
        {
            var bundle = new ParameterId
            {
                Id = item.Id
            };

            ShowViewModel<OrganisationDetailViewModel>(bundle);
        }

        internal async void ExecuteSearchCommand(string searchKey)
        {
            BusyMessage = AppResources.Waiting_Search;

            if (forceSearchRefresh)
            {
                IsRefreshing = true;
            }
            else
            {
                IsBusy = true;
            }

            currentSearchKey = searchKey;

            var settings = await applicationModel.Settings(false);

            var paramDictionary = await GetNavigationItemFromCache(viewKey);

            // The search text is added under "containsText" only when the dictionary returned for
            // viewKey lacks that key; an existing entry is left as it is.
            if (!paramDictionary.ContainsKey("containsText"))
            {
                paramDictionary.Add("containsText", searchKey);
            }

            var result = await organisationModel.Organisations(paramDictionary, forceSearchRefresh);

            Organisations = result.Select(x => (OrganisationListItemDto)x.MapToDto(settings.BaseUrl)).ToArray();

            NoContentLabel = AppResources.General_NoContent;

            BusyMessage = AppResources.Waiting_General;
            IsBusy = false;
            IsRefreshing = false;
            // Clearing the flag here means only the search started by LoadCommand is forced; the
            // next search the user types passes false again.
            forceSearchRefresh = false;

            NoContentLabel = (!Organisations.Any()) ? AppResources.General_NoContent : string.Empty;

            IsShowingNoItemsFound = true;
        }

        /// <summary>
        /// Init must have run first so that viewKey is set. Example: with currentSearchKey "park",
        /// a refresh sets viewKey.ForceRefresh and reruns the search for "park" with
        /// forceSearchRefresh true; with no search term it reruns Init(viewKey), which reads
        /// ForceRefresh from that key.
        /// </summary>
        internal void ExecuteLoadCommand(bool forceRefresh = false)
        {
            viewKey.ForceRefresh = forceRefresh;

            if (string.IsNullOrEmpty(currentSearchKey))
            {
                Init(viewKey);
            }
            else
            {
                forceSearchRefresh = true;
                ExecuteSearchCommand(currentSearchKey);
            }
        }

        /// <summary>
        /// Only forgets the term; the shown list stays as it is until the next LoadCommand, which
        /// then goes through Init.
        /// </summary>
        internal void ExecuteClearSearchCommand()
        {
            currentSearchKey = string.Empty;
        }
    }
}
