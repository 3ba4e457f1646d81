/*
 * Drives an MvvmCross screen that lists news. Init loads news items through the news model for the
 * navigation parameters cached under the view key and maps each item to a list DTO using the
 * settings base URL. The search command reloads the list with a containsText filter and remembers
 * the text. The load command repeats either the search or Init depending on that text, so Init
 * must run first to assign the view key. Selecting an item opens the article screen with that
 * item's id.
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
    public class NewsViewModel : ViewModelBase
    {
        private readonly INewsModel newsModel;
        private readonly IApplicationModel applicationModel;

        private ParameterKey viewKey;
        private IList<NewsListItemDto> news;
        /// <summary>
        /// Holds the waiting text during a load, the no-content text after an empty result, and an
        /// empty string when news items exist.
        /// </summary>
        private string noContentLabel;
        private IMvxCommand loadCommand;
        private IMvxCommand itemSelectedCommand;
        private IMvxCommand searchCommand;
        private IMvxCommand clearSearchCommand;

        /// <summary>
        /// The last search text. While it is non-empty, LoadCommand repeats the search rather than
        /// calling Init.
        /// </summary>
        private string currentSearchKey;
        /// <summary>
        /// Set only by a reload during an active search, so that this one search forces a refresh;
        /// it is cleared at the end of each search.
        /// </summary>
        private bool forceSearchRefresh;

        #region Constructor

        public NewsViewModel(ILog log, IAppSettings appSettings, ICache cache, INewsModel newsModel, IApplicationModel applicationModel)
            : base(log, appSettings, cache)
        {
            this.newsModel = newsModel;
            this.applicationModel = applicationModel;
        }

        #endregion

        #region Properties

        public IList<NewsListItemDto> News
        {
            get { return news; }
            set
            {
                this.RaiseAndSetIfChanged(ref news, value);
            }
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
                // Built on first access and cached; the can-execute predicate always allows
                // execution.
                return loadCommand ?? 
                    (loadCommand = new MvxCommand<bool>(ExecuteLoadCommand, c => true));
            }
        }

        public IMvxCommand ItemSelectedCommand
        {
            get
            {
                return itemSelectedCommand ?? 
                    (itemSelectedCommand = new MvxCommand<NewsListItemDto>(ExecuteItemSelectedCommand));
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
        /// Init the news view model to gather parameters (if applicable) from the previous navigation event
        /// and load the news, refreshing them when requested.
        /// </summary>        
        public async void Init(ParameterKey key)
        {
            viewKey = key ?? new ParameterKey();
            // A null key gives a plain load. Refresh is forced only when a key arrives with
            // ForceRefresh set, as it does when ExecuteLoadCommand(true) passes viewKey back in.
            var forceRefresh = key != null && key.ForceRefresh;
            BusyMessage = AppResources.Waiting_General;
			// A forced refresh shows the refresh indicator; any other load shows the busy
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

            // If any load step throws, the exception is logged and the method carries on.
            // NoContentLabel then keeps the waiting text, while the indicator flags below are
            // still cleared.
            try
            {
                // Get the navigation parameters from cache
                var paramDictionary = await GetNavigationItemFromCache(key);

                var settings = await applicationModel.Settings(false);
                var items = await newsModel.News(paramDictionary, forceRefresh);
                // Each item is mapped with the base URL and cast to the list item DTO, and the
                // resulting array becomes the bound list.
                News = items.Select(x => (NewsListItemDto)x.MapToDto(settings.BaseUrl)).ToArray();

                NoContentLabel = !News.Any() ? AppResources.General_NoContent : string.Empty;
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "Init");
            }
            IsRefreshing = false;
            IsBusy = false;
            IsShowingNoItemsFound = true;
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
            
            // Remembered so that later reloads repeat this search.
            currentSearchKey = searchKey;
            var settings = await applicationModel.Settings(false);
            var parameters = await GetNavigationItemFromCache(viewKey);
            // The filter is added only when it is absent. An existing containsText value in the
            // cached parameters is kept, and searchKey is then not used.
            if (!parameters.ContainsKey("containsText"))
            {
                parameters.Add("containsText", searchKey);
            }

            var items = await newsModel.News(parameters, forceSearchRefresh);
            News = items.Select(x => (NewsListItemDto)x.MapToDto(settings.BaseUrl)).ToArray();         
            
			BusyMessage = AppResources.Waiting_General;
			IsBusy = false;
			IsRefreshing = false;
			// Reset so that the cache is bypassed only by a search that a reload started.
			forceSearchRefresh = false;
            NoContentLabel = !News.Any() ? AppResources.General_NoContent : string.Empty;
			IsShowingNoItemsFound = true;
        }

        internal void ExecuteLoadCommand(bool forceRefresh = false)
        {
            // Requires that Init has run, because viewKey is assigned only there.
            viewKey.ForceRefresh = forceRefresh;
            if (string.IsNullOrEmpty(currentSearchKey))
            {
                Init(viewKey);
            }
            else
            {
                forceSearchRefresh = true;
                // Repeats the remembered search with the refresh flag set above.
                ExecuteSearchCommand(currentSearchKey);
            }
        }

        #endregion

        #region Private Methods

        internal void ExecuteItemSelectedCommand(NewsListItemDto item)
        {
            var param = new ParameterId{ Id = item.Id };
            // Opens the article screen, whose Init receives this id.
            ShowViewModel<NewsArticleViewModel>(param);
        }
        internal void ExecuteClearSearchCommand()
        {
            // Only clears the remembered text. The current list stays until the next load, which
            // then goes through Init.
            currentSearchKey = string.Empty;
        }
        #endregion
    }
}
