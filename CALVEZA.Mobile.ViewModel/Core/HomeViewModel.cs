/*
 * Shows the home screen's list of content items with an optional featured item, and opens a detail
 * screen when an item is picked. InitialiseViewModel runs LoadCommand. Its handler reads the
 * settings and the home content from the application model, maps each item to a view DTO using the
 * settings' base URL, and then publishes the results through bindable properties.
 * ItemSelectedCommand chooses a detail view model from the runtime type of the selected item and
 * passes that item's Id in a ParameterId. ShowBasketCommand opens the basket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Extensions;
using CALVEZA.Mobile.ViewModel.Messages;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class HomeViewModel : ViewModelBase
    {
        /// <summary>
        /// Supplies both the settings, which provide the base URL used for mapping, and the home
        /// content itself.
        /// </summary>
        private readonly IApplicationModel applicationModel;

        private IList<IHomeContent> content;
        private IHomeContent featuredContent;
        private bool hasFeaturedContent;
        private IMvxCommand itemSelectedCommand;
        private IMvxCommand loadCommand;
        private string noContentLabel;
        private IMvxCommand showBasketCommand;

        public HomeViewModel(ILog log, IAppSettings appSettings, IApplicationModel applicationModel, ICache cache) : base(log, appSettings, cache)
        {
            this.applicationModel = applicationModel;

            // The constructor sets an empty list so that views bound before the first load see no
            // items rather than null.
            this.Content = new List<IHomeContent>();
        }

        public IList<IHomeContent> Content
        {
            get { return this.content; }

            set
            {
                this.content = value;
                // Unlike the other properties, Content raises a change on every assignment, even
                // when the same reference is assigned again.
                this.RaisePropertyChanged(() => this.Content);
            }
        }

        public IHomeContent FeaturedContent
        {
            get { return this.featuredContent; }

            set
            {
                this.RaiseAndSetIfChanged(ref this.featuredContent, value, () => this.FeaturedContent);
            }
        }

        public bool HasFeaturedContent
        {
            get { return this.hasFeaturedContent; }

            set
            {
                this.RaiseAndSetIfChanged(ref this.hasFeaturedContent, value, () => this.HasFeaturedContent);
            }
        }

        public IMvxCommand ItemSelectedCommand
        {
            get
            {
                // The command is built lazily on first access and then reused, and its predicate
                // always allows execution.
                return this.itemSelectedCommand ?? (this.itemSelectedCommand = new MvxCommand<object>(this.ExecuteItemSelectedCommand, c => true));
            }
        }

        public IMvxCommand LoadCommand
        {
            get
            {
                // The bool parameter becomes forceRefresh in ExecuteLoadCommand.
                return this.loadCommand ?? (this.loadCommand = new MvxCommand<bool>(this.ExecuteLoadCommand, c => true));
            }
        }

        public string NoContentLabel
        {
            get { return this.noContentLabel; }

            set
            {
                this.RaiseAndSetIfChanged(ref this.noContentLabel, value, () => this.NoContentLabel);
            }
        }

        public IMvxCommand ShowBasketCommand
        {
            get
            {
                return this.showBasketCommand ?? (this.showBasketCommand = new MvxCommand(this.ExecuteShowBasketCommand));
            }
        }

        public void InitialiseViewModel()
        {
            // Passing false shows the full busy indicator instead of the refresh indicator, and it
            // does not force the home content to refresh.
            this.LoadCommand.Execute(false);
        }

        internal void ExecuteItemSelectedCommand(object item)
        {
            // Each of the four recognised item types sends its Id to its own detail view model,
            // and an item of any other type, including an unrecognised DTO, causes no navigation.
            if (item is OrganisationListItemDto)
            {
                var bundle = new ParameterId {Id = ((OrganisationListItemDto)item).Id};

                this.ShowViewModel<OrganisationDetailViewModel>(bundle);
            }
            else if (item is EventListItemDto)
            {
                var bundle = new ParameterId {Id = ((EventListItemDto)item).Id};

                this.ShowViewModel<EventDetailViewModel>(bundle);
            }
            else if (item is NewsListItemDto)
            {
                var bundle = new ParameterId {Id = ((NewsListItemDto)item).Id};

                this.ShowViewModel<NewsArticleViewModel>(bundle);
            }
            else if (item is ElectionListItemDto)
            {
                var bundle = new ParameterId {Id = ((ElectionListItemDto)item).Id};

                this.ShowViewModel<ElectionPostViewModel>(bundle);
            }
        }

        internal async void ExecuteLoadCommand(bool forceRefresh = false)
        {
            this.BusyMessage = AppResources.Waiting_General;
            // The two paths use different indicators, IsRefreshing for a forced refresh and IsBusy
            // otherwise. Both are cleared at the end.
            if (forceRefresh) this.IsRefreshing = true; else this.IsBusy = true;
            // The waiting text stays in place until the load finishes and replaces it.
            this.NoContentLabel = AppResources.Waiting_General;

            // Get the home content
            var settings = await this.applicationModel.Settings(false);
            // Settings are always read with false, while the home content honours forceRefresh, so
            // a refresh re-fetches only the content.
            var content = await this.applicationModel.Home(forceRefresh);
            var featuredContent = content.FeaturedContent.MapToDto(settings.BaseUrl);
            var itemContent = content.Content.Select(item => item.MapToDto(settings.BaseUrl)).ToList();

            // If there is a featured content passes this to the featured property
            if (featuredContent != null && featuredContent.Id > 0)
            {
                featuredContent.IsFeatured = true;

                // Also add it to the content list
                itemContent.Insert(0, featuredContent);
            }

            // Update the user interface
            this.FeaturedContent = featuredContent;
            // The list is published as an array, so the collection the views receive has a fixed
            // size.
            this.Content = itemContent.ToArray();
            this.HasFeaturedContent = featuredContent != null && featuredContent.Id > 0;
            // This reads the backing field that was just set above. An empty list shows the
            // no-content text, and otherwise the label is blanked.
            this.NoContentLabel = this.content.Any() ? string.Empty : AppResources.General_NoContent;
            this.IsRefreshing = false;
            this.IsBusy = false;
            // This flag is set to true after every completed load, whether or not any items were
            // found.
            this.IsShowingNoItemsFound = true;
        }

        private void ExecuteShowBasketCommand()
        {
            this.ShowViewModel<BasketViewModel>();
        }
    }
}
