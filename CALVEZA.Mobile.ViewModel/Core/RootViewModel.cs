/*
 * Hosts the top-level screen. It builds a home view model and a menu view model from the same
 * services and holds the title shown for the current view. It closes itself when a log-out message
 * arrives on the messenger. The menu receives SetViewTitle as a callback, so after the constructor
 * sets the default title, the menu is what changes ViewTitle.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.Messages;
using CALVEZA.Mobile.ViewModel.Validation;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class RootViewModel : ViewModelBase
    {
        /// <summary>
        /// Kept for the life of the view model because the MvvmCross messenger holds the
        /// subscription through this token; if the token were dropped, the log-out subscription
        /// could lapse.
        /// </summary>
        private readonly MvxSubscriptionToken token;

        private HomeViewModel home;

        private MenuViewModel menu;

        private string viewTitle;

        public RootViewModel(ILog log, IAppSettings appSettings, IApplicationModel applicationModel,
            IMemberModel memberModel, IMvxMessenger messenger, ICache cache) : base(log, appSettings, cache)
        {
            token = messenger.Subscribe<LogOutMessage>(OnLogOutMessage);

            Home = new HomeViewModel(log, appSettings, applicationModel, cache);

            // Passing SetViewTitle lets the menu change the title without holding a reference back
            // to this class.
            Menu = new MenuViewModel(log, appSettings, applicationModel, memberModel, messenger, cache, SetViewTitle);

            ViewTitle = AppResources.DefaultViewTitle;
        }

        public HomeViewModel Home
        {
            get { return home; }
            set
            {
                home = value;
                RaisePropertyChanged(() => Home);
            }
        }

        public MenuViewModel Menu
        {
            get { return menu; }
            set
            {
                menu = value;
                RaisePropertyChanged(() => Menu);
            }
        }

        public string ViewTitle
        {
            get { return viewTitle; }
            set { this.RaiseAndSetIfChanged(ref viewTitle, value, () => ViewTitle); }
        }

        public void SetViewTitle(string title)
        {
            ViewTitle = title;
        }

        private void OnLogOutMessage(LogOutMessage message)
        {
            Close(this);
        }
    }
}
