/*
 * Drives an MvvmCross screen that lists events. It loads event items through the event model and
 * maps each one to a list DTO using the base URL from the application settings. Init loads the
 * list from the navigation parameters cached for the view key. The search command reloads the list
 * with a containsText filter and remembers the search text. The load command uses that remembered
 * text to choose between the two paths, so Init must run first to set the view key.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Collections.Generic;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Location;
using Cirrious.MvvmCross.Plugins.Messenger;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Extensions;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;

namespace CALVEZA.Mobile.ViewModel.Core
{    
    public class EventsViewModel : ViewModelBase
    {
        private readonly IEventModel eventModel;
        private readonly IApplicationModel applicationModel;

        /// <summary>
        /// Holds the waiting text while a load runs, the no-content text after an empty result, and
        /// an empty string once items exist.
        /// </summary>
        private string noContentLabel;
        private IList<EventListItemDto> events;
        private ParameterKey viewKey;
        private IMvxCommand loadCommand;
        private IMvxCommand itemSelectedCommand;        
        private IMvxCommand searchCommand;
        private IMvxCommand clearSearchCommand;

        /// <summary>
        /// The last search text. While it is non-empty, reloads repeat the search instead of
        /// calling Init.
        /// </summary>
        private string currentSearchKey;
        /// <summary>
        /// Only a reload during an active search sets this, so that one search bypasses cached
        /// results; each search clears it when it finishes.
        /// </summary>
        private bool forceSearchRefresh;

        #region Constructor

        public EventsViewModel(ILog log, IAppSettings appSettings, ICache cache, IEventModel eventModel, IApplicationModel applicationModel)
            : base(log, appSettings, cache)
        {
            this.eventModel = eventModel;
            this.applicationModel = applicationModel;
        }

        #endregion

        #region Properties

        public IList<EventListItemDto> Events
        {
            get { return events; }
            set { this.RaiseAndSetIfChanged(ref events, value);}
        }

        public string NoContentLabel
        {
            get { return noContentLabel; }
            set { this.RaiseAndSetIfChanged(ref noContentLabel, value); }
        }
        #endregion

        #region Commands

        public IMvxCommand LoadCommand
        {
            get
            {
                // Built on first access and reused after that; the can-execute predicate always
                // allows execution.
                return loadCommand ?? 
                    (loadCommand = new MvxCommand<bool>(ExecuteLoadCommand, c => true));
            }
        }

        public IMvxCommand ItemSelectedCommand
        {
            get
            {
                return itemSelectedCommand ?? 
                    (itemSelectedCommand = new MvxCommand<EventListItemDto>(ExecuteItemSelectedCommand, c => true));
            }
        }

        public IMvxCommand SearchCommand
        {
            get
            {
                return searchCommand ?? 
                    (searchCommand = new MvxCommand<string>(ExecuteSearchCommand, c => true));
            }
        }

        public IMvxCommand ClearSearchCommand
        {
            get
            {
                return clearSearchCommand ?? 
                    (clearSearchCommand = new MvxCommand(ExecuteClearSearchCommand, () => true));
            }
        }
        
        #endregion

        #region Methods
        /// <summary>
        /// Init the events view model to gather parameters (if applicable) from the previous navigation event
        /// and load the events, refreshing them when requested.
        /// </summary>        
        public async void Init(ParameterKey key)
        {            
			this.viewKey = key ?? new ParameterKey();
            // Refresh is forced only when a key is passed with ForceRefresh set, so a null key
            // gives a plain load. For example, ExecuteLoadCommand(true) sets ForceRefresh on
            // viewKey and passes that key back here.
            var forceRefresh = key != null && key.ForceRefresh;
            BusyMessage = AppResources.Waiting_General;
			// A forced refresh shows the refresh indicator; any other load shows the general busy
			// indicator.
			if (forceRefresh)
			{
				IsRefreshing = true;
			}
			else
			{
				IsBusy = true;
			}
            NoContentLabel = AppResources.Waiting_General;

            // Get the navigation parameters from cache
            var paramDictionary = await GetNavigationItemFromCache(key);

            var settings = await applicationModel.Settings(false);
            var items = await eventModel.Events(paramDictionary, forceRefresh);
            // Each event is mapped against the settings base URL, and the resulting array becomes
            // the bound list.
            Events = items.Select(x => x.MapToEventListItemDto(settings.BaseUrl)).ToArray();

            // An empty result shows the no-content text; otherwise the label is cleared.
            NoContentLabel = !Events.Any() ? AppResources.General_NoContent : string.Empty;
            IsRefreshing = false;
            IsBusy = false;
            IsShowingNoItemsFound = true;
        }

        internal void ExecuteItemSelectedCommand(EventListItemDto item)
        {
            var param = new ParameterId{ Id = item.Id };
            ShowViewModel<EventDetailViewModel>(param);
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
            
            // Stored so that later reloads through LoadCommand repeat this search.
            currentSearchKey = searchKey;
            var settings = await applicationModel.Settings(false);
            var parameters = await GetNavigationItemFromCache(viewKey);
            // The filter is added only when it is absent. If the cached parameters already contain
            // containsText, that value is kept and searchKey is not applied.
            if (!parameters.ContainsKey("containsText"))
            {
                parameters.Add("containsText", searchKey);
            }

            var items = await eventModel.Events(parameters, forceSearchRefresh);
            Events = items.Select(x => x.MapToEventListItemDto(settings.BaseUrl)).ToArray();         
            
			BusyMessage = AppResources.Waiting_General;
			IsBusy = false;
			IsRefreshing = false;
			// Cleared here so that only the search started by a reload bypasses the cache.
			forceSearchRefresh = false;
            NoContentLabel = !Events.Any() ? AppResources.General_NoContent : string.Empty;
			IsShowingNoItemsFound = true;
        }

        internal void ExecuteLoadCommand(bool forceRefresh = false)
        {
            // Requires that Init has already run, because viewKey is assigned only there.
            viewKey.ForceRefresh = forceRefresh;
            if (string.IsNullOrEmpty(currentSearchKey))
            {
                // Init now receives the non-null viewKey, so its ForceRefresh flag decides whether
                // the refresh is forced.
                Init(viewKey);
            }
            else
            {
                forceSearchRefresh = true;
                ExecuteSearchCommand(currentSearchKey);
            }
        }

        #endregion

        #region Private Methods

        internal void ExecuteClearSearchCommand()
        {
            // Only clears the remembered text. The list on screen stays until the next load, which
            // then goes through Init.
            currentSearchKey = string.Empty;
        }
        #endregion
    }
}
