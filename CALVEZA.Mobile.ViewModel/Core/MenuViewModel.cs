/*
 * Builds the side menu and routes each menu tap to a screen. ExecuteLoadCommand reads the settings
 * and the menu sections from the application model and maps the sections using the base URL.
 * MenuItemClick ignores taps while busy and accepts only MenuItemDto items. It stores any item
 * parameters in the local cache under a new GUID key that lasts 60 minutes, passing that key in a
 * ParameterKey to list screens and passing the Id parameter in a ParameterId to detail screens.
 * Most routes first set the view title through a callback injected by the caller, and a successful
 * logout publishes a LogOutMessage through the messenger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;
using CALVEZA.Mobile.Common;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Enumerations;
using CALVEZA.Mobile.ViewModel.Extensions;
using CALVEZA.Mobile.ViewModel.Messages;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class MenuViewModel : ViewModelBase
    {
        private readonly IApplicationModel applicationModel;
        private readonly IMemberModel memberModel;
        private readonly IMvxMessenger messenger;
        /// <summary>
        /// A callback supplied at construction that receives the title to show. It is called before
        /// most navigations.
        /// </summary>
        private readonly Action<string> setViewTitle;
        private IMvxCommand loadCommand;
        private IMvxCommand menuItemCommand;
        private IList<MenuSectionDto> menuSections;

        public MenuViewModel(
            ILog log, 
            IAppSettings appSettings, 
            IApplicationModel applicationModel, 
            IMemberModel memberModel, 
            IMvxMessenger messenger, 
            ICache cache, 
            Action<string> setViewTitle) : base(log, appSettings, cache)
        {
            this.applicationModel = applicationModel;
            this.memberModel = memberModel;
            this.messenger = messenger;
            this.setViewTitle = setViewTitle;
        }

        public IMvxCommand LoadCommand
        {
            get
            {
                // The bool parameter becomes the refresh flag in ExecuteLoadCommand, and the
                // command has no predicate.
                return this.loadCommand ?? (this.loadCommand = new MvxCommand<bool>(this.ExecuteLoadCommand));
            }
        }

        public IMvxCommand MenuItemCommand
        {
            get
            {
                return this.menuItemCommand ?? (this.menuItemCommand = new MvxCommand<object>(this.MenuItemClick));
            }
        }        

        public IList<MenuSectionDto> MenuSections
        {
            get { return this.menuSections; }

            set
            {
                this.menuSections = value;
                this.RaisePropertyChanged(() => this.MenuSections);
            }
        }

        public void InitialiseViewModel()
        {
            this.LoadCommand.Execute(false);
        }

        /// <summary>
        /// This method determines the correct navigation based on the item that has been selected
        /// in the leftside menu.
        /// </summary>
        /// <param name="item">To be cast as the <see cref="MenuItemDto"/> object</param>
        public async void MenuItemClick(object item)
        {
            // A tap that arrives while busy is dropped, including during a menu load, because the
            // load also sets IsBusy.
            if (this.IsBusy) return;

            this.BusyMessage = AppResources.Waiting_General;
            this.IsBusy = true;

            // The exact type must match, so any type derived from MenuItemDto is also ignored, and
            // the busy flag is reset before returning.
            if (item.GetType() != typeof(MenuItemDto))
            {
                this.IsBusy = false;
                return;
            }

            var menuItem = (MenuItemDto)item;
            // Both stay null when the item has no parameters, and in that case the routes below
            // pass null as their navigation parameter.
            ParameterKey bundle = null;
            ParameterId parameterId = null;

            if (menuItem.Parameters.Any())
            {
                bundle = new ParameterKey();

                // The "D" format gives a hyphenated GUID string, and a fresh one is made on each
                // tap so that earlier cache entries are not overwritten.
                var guid = Guid.NewGuid().ToString("D");

                // The whole parameter dictionary is cached for 60 minutes from now, and only its
                // key travels in the navigation bundle.
                await this.Cache.InsertObjectLocal(guid, menuItem.Parameters, DateTimeOffset.Now.AddMinutes(60));

                bundle.Key = guid;

                // If the parameters contains an id then set a parameterId object that can be used for id parameter
                if (menuItem.Parameters.ContainsKey("Id"))
                {
                    // The Id value is converted with Convert.ToInt32, so a stored "42" becomes 42.
                    parameterId = new ParameterId
                    {
                        Id = Convert.ToInt32(menuItem.Parameters["Id"])
                    };
                }
            }

            // A content type with no matching case falls to default, which means no navigation and
            // only the busy flag being cleared.
            switch (menuItem.ContentTypeId)
            {
                case MenuContentTypes.PurchaseHistory:

                    this.setViewTitle(menuItem.Text);
                    this.ShowViewModel<PurchaseHistoryViewModel>();
                    break;

                case MenuContentTypes.MembershipHistory:

                    this.setViewTitle(menuItem.Text);
                    this.ShowViewModel<MembershipHistoryViewModel>();
                    break;

                case MenuContentTypes.Scan:

                    this.setViewTitle(menuItem.Text);
                    this.ShowViewModel<QrCodeScanViewModel>();
                    break;

                case MenuContentTypes.NewsList:

                    this.setViewTitle(menuItem.Text);
                    this.ShowViewModel<NewsViewModel>(bundle);
                    break;

                case MenuContentTypes.Event:

                    this.setViewTitle(menuItem.Text);
                    this.ShowViewModel<EventsViewModel>(bundle);
                    break;

                case MenuContentTypes.Organisation:

                    this.setViewTitle(menuItem.Text);
                    this.ShowViewModel<OrganisationsViewModel>(bundle);
                    break;

                case MenuContentTypes.Logout:

                    // The logout message is published only when Logout reports true. Otherwise
                    // nothing else happens for this tap.
                    if (!await this.memberModel.Logout()) break;

                    this.messenger.Publish(new LogOutMessage(this));
                    break;

                case MenuContentTypes.EventLocationServices:
                    this.setViewTitle(menuItem.Text);
                    this.ShowViewModel<EventLocationServicesViewModel>();
                    break;

                case MenuContentTypes.Basket:

                    // The basket route, the three detail routes and the Home route all leave the
                    // menu item's text out of the view title.
                    this.ShowViewModel<BasketViewModel>();
                    break;

                case MenuContentTypes.Account:

                    this.setViewTitle(menuItem.Text);
                    this.ShowViewModel<AccountViewModel>();
                    break;

                case MenuContentTypes.NewsArticle:
                    // The detail routes receive parameterId. It is null unless the item's
                    // parameters contained an "Id" entry.
                    this.ShowViewModel<NewsArticleViewModel>(parameterId);
                    break;

                case MenuContentTypes.EventDetail:
                    this.ShowViewModel<EventDetailViewModel>(parameterId);
                    break;

                case MenuContentTypes.OrganisationDetail:
                    this.ShowViewModel<OrganisationDetailViewModel>(parameterId);
                    break;

                case MenuContentTypes.ElectionPost:

                    this.setViewTitle(menuItem.Text);
                    this.ShowViewModel<ElectionViewModel>(bundle);
                    break;

                case MenuContentTypes.Home:

                    // The Home route resets the title to the default resource instead of using the
                    // item's text.
                    this.setViewTitle(AppResources.DefaultViewTitle);
                    this.ShowViewModel<HomeViewModel>();
                    break;
                default:
                    break;
            }

            // This is reached by every path through the switch, including a failed logout, so the
            // menu accepts taps again.
            this.IsBusy = false;
        }

        internal async void ExecuteLoadCommand(bool refresh)
        {
            this.BusyMessage = AppResources.Waiting_General;
            // A refresh uses the IsRefreshing indicator, while a plain load uses IsBusy, which
            // also blocks menu taps until it finishes.
            if (refresh) this.IsRefreshing = true; else this.IsBusy = true;

            try
            {
                // Get the settings            
                var settings = await this.applicationModel.Settings(false);
                // Settings are never forced, while the menu sections honour the refresh flag.
                var sections = await this.applicationModel.Menu(refresh);

                // Map the data object menu sections to view model menusections
                this.MenuSections = sections.Select(item => item.MapToDto(settings.BaseUrl)).ToArray();
            }
            catch (Exception ex)
            {
                // On failure the exception is logged, and the previously published sections stay
                // in place.
                this.Log.AppendException(ex, "ExecuteLoadCommand");
            }

            // Both indicators are cleared whether the load succeeded or failed.
            this.IsBusy = false;
            this.IsRefreshing = false;        
        }
    }
}
