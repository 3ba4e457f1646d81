/*
 * Abstract MvvmCross view model base holding busy, refresh, empty-list, title and offline flags,
 * each of which raises a property change for binding. The constructor stores the logging, settings
 * and cache services, subscribes to connectivity changes and purges expired cache entries.
 * ReleaseConnectivityChanged must be called when the screen goes away to undo that subscription.
 * Validation results feed a per-property error dictionary through AddError, RemoveError and
 * ClearErrors, and each of these notifies on ErrorMessages. Form-configuration lookups turn
 * missing or empty entries into fixed fallbacks, and navigation parameters are read back from the
 * cache by key.
 */
namespace CALVEZA.Mobile.ViewModel.Core
{
    using Enumerations;
    using Common;
    using Common.Cache;
    using Common.Log;
    using Connectivity.Plugin;
    using Connectivity.Plugin.Abstractions;
    using Cirrious.MvvmCross.ViewModels;
    using DataObjects;
    using CALVEZA.Mobile.Model.DataObjects;
    using CALVEZA.Mobile.ViewModel.Validation;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using static CALVEZA.Mobile.Model.DataObjects.ApiSettings;

    public abstract class ViewModelBase : MvxViewModel, IViewModelBase
    {
        private string busyMessage;
        private bool isBusy;
        private bool isNoInternetConnection;
        private bool isRefreshing;
        private bool isShowingNoItemsFound;
        private IMvxCommand openWebViewCommand;
        /// <summary>
        /// Keyed by property name; each value holds all messages for that property from the latest
        /// AddError that reported it. It is readonly, so bindings see one instance for the object's
        /// lifetime.
        /// </summary>
        private readonly IDictionary<string, string[]> errorDictionary = new Dictionary<string, string[]>();
        private string applicationName;
        private string title;

        #region Constructor

        protected ViewModelBase(ILog log, IAppSettings appSettings, ICache cache)
        {
            Cache = cache;
            Log = log;
            AppSettings = appSettings;

            IsShowingNoItemsFound = false;

            // Any exception from the connectivity plugin or the cache is swallowed so that
            // construction completes. A failure skips the later steps in this block: for example,
            // if subscribing throws, IsNoInternetConnection stays false and expired items are not
            // purged.
            try
            {
                //set the delegate to track internet connection changes.
                CrossConnectivity.Current.ConnectivityChanged += CurrentConnectivityChanged;
                // The flag is seeded from the current state because the handler only fires on
                // later changes.
                IsNoInternetConnection = !CrossConnectivity.Current.IsConnected;

                //remove expired cache items
                Cache.RemoveExpiredObjects();
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region IViewModelBase IMPLEMENTATION

        public string BusyMessage //message displayed when busy
        {
            get { return busyMessage; }
            set
            {
                busyMessage = value;
                RaisePropertyChanged(() => BusyMessage);
            }
        }

        public IDictionary<string, string[]> ErrorMessages
        {
            get { return errorDictionary; }
        }

        public IDeviceInformation DeviceInformation { get; set; } //get device info

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        public bool IsNoInternetConnection
        {
            get { return isNoInternetConnection; }
            set
            {
                isNoInternetConnection = value;
                RaisePropertyChanged(() => IsNoInternetConnection);
            }
        }

        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        public bool IsShowingNoItemsFound
        {
            get { return isShowingNoItemsFound; }
            set
            {
                isShowingNoItemsFound = value;
                RaisePropertyChanged(() => IsShowingNoItemsFound);
            }
        }

        public string Title //screen title displayed on tool bar
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// DeviceInformation must be assigned before this is read, since it is dereferenced
        /// directly.
        /// </summary>
        public string ApplicationName { get { return DeviceInformation.ApplicationName; } }

        public IMvxCommand OpenWebViewCommand //open webview command to be bound on view, only instantiate this once
        {
            get
            {
                // Created on first read and kept in the field, so every binding gets the same
                // command. Its string parameter is the web address passed on to
                // ExecuteOpenWebViewCommand.
                return openWebViewCommand ?? (openWebViewCommand = new MvxCommand<string>(ExecuteOpenWebViewCommand));
            }
        }

        #region Public routines

        /// <summary>
        /// Returns the group's help text, or an empty string when the group is absent or its text
        /// is null or empty, so callers get no null from this path.
        /// </summary>
        public string GetFieldGroupHelpText(Dictionary<FormFieldGroups, ApiFormFieldGroupItem> formFieldGroupItems,
                                            FormFieldGroups fieldGroup = FormFieldGroups.Unknown)
        {
            if (!formFieldGroupItems.ContainsKey(fieldGroup))
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(formFieldGroupItems[fieldGroup].HelpText))
            {
                return string.Empty;
            }
            return formFieldGroupItems[fieldGroup].HelpText;
        }

        /// <summary>
        /// Returns the field's hint, falling back to the fixed text "Hint not found" when the field
        /// is absent or its hint is null or empty. GetFieldLabel below follows the same rule with
        /// "Label not found".
        /// </summary>
        public string GetFieldHint(Dictionary<FormFields, ApiFormFieldItem> fields, FormFields field = FormFields.Unknown)
        {
            if (!fields.ContainsKey(field))
            {
                return "Hint not found";
            }
            if (string.IsNullOrEmpty(fields[field].Hint))
            {
                return "Hint not found";
            }
            return fields[field].Hint;
        }

        public string GetFieldLabel(Dictionary<FormFields, ApiFormFieldItem> fields, FormFields field = FormFields.Unknown)
        {
            if (!fields.ContainsKey(field))
            {
                return "Label not found";
            }
            if (string.IsNullOrEmpty(fields[field].Label))
            {
                return "Label not found";
            }
            return fields[field].Label;
        }

        /// <summary>
        /// An absent field counts as hidden, so a field missing from the configuration is not
        /// shown.
        /// </summary>
        public bool GetFieldVisibility(Dictionary<FormFields, ApiFormFieldItem> fields, FormFields field = FormFields.Unknown)
        {
            return fields.ContainsKey(field) && fields[field].Visible;
        }

        /// <summary>
        /// A missing group yields a new empty dictionary rather than null, so callers can enumerate
        /// or look up fields without a check. A present group returns its FieldsDictionary.
        /// </summary>
        public Dictionary<FormFields, ApiFormFieldItem> GetFields(Dictionary<FormFieldGroups, ApiFormFieldGroupItem> formFieldGroupItems,
                                                                  FormFieldGroups fieldGroup = FormFieldGroups.Unknown)
        {
            if (!formFieldGroupItems.ContainsKey(fieldGroup))
            {
                return new Dictionary<FormFields, ApiFormFieldItem>();
            }
            return formFieldGroupItems[fieldGroup].FieldsDictionary;
        }

        #endregion

        #region Public virtual routines

        /// <summary>
        /// Hook for derived classes; the base does nothing, so overrides need not call it.
        /// </summary>
        public virtual void InitialiseViewModel()
        {
        }

        #endregion

        #endregion

        #region Protected Variables

        protected IAppSettings AppSettings { get; private set; }

        protected ICache Cache { get; private set; }

        protected ILog Log { get; private set; }

        #endregion

        #region Internal Routines

        /// <summary>
        /// Merges errors per property: each property in this result has its earlier messages
        /// replaced, while properties not in this result keep their entries. For example, errors
        /// (Email, Required), (Email, Invalid) and (Name, Required) give Email mapped to [Required,
        /// Invalid] and Name mapped to [Required].
        /// </summary>
        internal void AddError(ValidationResult validationResult)
        {
            //Return if valid return
            if (validationResult.IsValid)
            {
                return;
            }

            //populate ErrorMessages Dictionary with validation errors
            var errorArrayGroup = validationResult.Errors.GroupBy(p => p.PropertyName, p => p.ErrorMessage,
                (key, g) => new { PropertyName = key, Errors = g.ToArray() });

            foreach (var result in errorArrayGroup)
            {
                // The old entry is removed first because Dictionary.Add throws on a duplicate key.
                if (errorDictionary.ContainsKey(result.PropertyName))
                {
                    errorDictionary.Remove(result.PropertyName);
                }

                errorDictionary.Add(result.PropertyName, result.Errors);
            }

            // Raised once after all groups are merged; a valid result returns above without
            // notifying.
            RaisePropertyChanged(() => ErrorMessages);
        }

        /// <summary>
        /// Notifies once per removed key, so when there are no errors nothing is raised.
        /// </summary>
        internal void ClearErrors()
        {
            //Clears ErrorMessages list
            foreach (var key in errorDictionary.Keys.ToArray()) //note the ToArray, otherwise it will break!
            {
                errorDictionary.Remove(key);
                RaisePropertyChanged(() => ErrorMessages);
            }
        }

        /// <summary>
        /// Returns an empty dictionary when the key object is null, when its Key is null or empty,
        /// or when the cache read throws (the exception is logged). Otherwise it returns what the
        /// cache holds under that key.
        /// </summary>
        internal async Task<Dictionary<string, string>> GetNavigationItemFromCache(ParameterKey parameterKey)
        {
            //get navigation item from cache
            var paramDictionary = new Dictionary<string, string>();

            if (parameterKey == null) return paramDictionary;

            if (!string.IsNullOrEmpty(parameterKey.Key))
            {
                try
                {
                    paramDictionary = await Cache.GetObjectLocal<Dictionary<string, string>>(parameterKey.Key);
                }
                catch (Exception exception)
                {
                    Log.AppendException(exception, "GetNavigationItemFromCache");
                }
            }

            return paramDictionary;
        }

        internal void RemoveError(string key)
        {
            if (!errorDictionary.ContainsKey(key))
            {
                return;
            }
            errorDictionary.Remove(key);
            RaisePropertyChanged(() => ErrorMessages);
        }

        /// <summary>
        /// Navigates to WebviewViewModel, wrapping the address in a ParameterString so it travels
        /// as the navigation parameter.
        /// </summary>
        internal void ExecuteOpenWebViewCommand(string webAddress)
        {
            ShowViewModel<WebviewViewModel>(new ParameterString {ParameterValue = webAddress});
        }

        // the view is gone: stop the connectivity delegate set in the constructor, which would keep this view model alive
        public void ReleaseConnectivityChanged()
        {
            try
            {
                CrossConnectivity.Current.ConnectivityChanged -= CurrentConnectivityChanged;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Re-reads IsConnected instead of using the event arguments. Failures are logged rather
        /// than rethrown, so an exception here does not reach the code raising the event.
        /// </summary>
        protected void CurrentConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            try
            {
                IsNoInternetConnection = !CrossConnectivity.Current.IsConnected;
            }
            catch (Exception exception)
            {
                Log.AppendException(exception, "CurrentConnectivityChanged");
            }
        }

        #endregion

        /// <summary>
        /// Assigns and notifies only when the value differs according to
        /// EqualityComparer&lt;T&gt;.Default. When called from a setter, CallerMemberName supplies
        /// that property's name. It returns the incoming value in both cases: setting 5 over 5
        /// returns 5 with no notification.
        /// </summary>
        protected T RaiseAndSetIfChanged<T>(ref T field, T value, System.Linq.Expressions.Expression<Func<T>> property = null,
                                            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return value;
            }
            field = value;
            RaisePropertyChanged(propertyName);
            return value;
        }

        /// <summary>
        /// Records a page view under the runtime type's full name, so each derived view model is
        /// logged separately. Overrides should call base.Start to keep this logging.
        /// </summary>
        public override void Start()
        {
            //insights
            Log.AppendPageView(GetType().ToString());
        }
    }
}
