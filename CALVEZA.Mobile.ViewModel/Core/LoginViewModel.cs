/*
 * Drives the PIN login screen. Init loads the settings once, fills the labels, hint and intro text
 * from the Login form field group, and keeps the settings for later use. Every change to Pin
 * re-evaluates whether login is allowed, but CanExecuteChanged is raised only when that answer
 * actually changes. ExecuteLoginCommand validates the form, then calls the member model's Login.
 * On success it navigates to RootViewModel, and on failure it records a GeneralError.
 * ExecuteReRegisterCommand clears the local cache and then opens either registration or an invite
 * request, depending on the registration scheme in the stored settings.
 */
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
using CALVEZA.Mobile.ViewModel.Messages;
using CALVEZA.Mobile.ViewModel.Validation;
using CALVEZA.Mobile.ViewModel.Extensions;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class LoginViewModel : ViewModelBase
    {
        private readonly IMemberModel memberModel;
        private readonly IApplicationModel applicationModel;

        /// <summary>
        /// Holds the last can-execute value that was announced, and starts as false. Comparing
        /// against it means RaiseCanExecuteChanged fires only on a real change.
        /// </summary>
        private bool canExecuteLoginCommand;
        private string commandButtonLabel;
        private IMvxCommand loginCommand;
        private IMvxCommand restartRegisterCommand;
        private string pin;
        private string pinLabel;
        private string pinHint;
        private string introText;
        private string restartRegisterCommandLabel;

        /// <summary>
        /// Init sets this, and ExecuteReRegisterCommand reads it. It stays null if Init has not
        /// finished or if its settings call failed.
        /// </summary>
        private ApiSettings settings;

        public LoginViewModel(ILog log, IAppSettings appSettings, IMemberModel memberModel, IApplicationModel applicationModel, ICache cache) : base(log, appSettings, cache)
        {
            this.memberModel = memberModel;
            this.applicationModel = applicationModel;
        }

        public string IntroText
        {
            get { return this.introText; }

            set
            {
                this.RaiseAndSetIfChanged(ref this.introText, value, () => this.IntroText);
            }
        }

        public string CommandButtonLabel
        {
            get { return this.commandButtonLabel; }

            set
            {
                this.RaiseAndSetIfChanged(ref this.commandButtonLabel, value, () => this.CommandButtonLabel);
            }
        }

        public IMvxCommand LoginCommand
        {
            get
            {
                return this.loginCommand ??
                       (this.loginCommand = new MvxCommand(this.ExecuteLoginCommand, this.CanExecuteLoginCommand));
            }
        }
        
        public IMvxCommand ReRegisterCommand
        {
            get
            {
                return this.restartRegisterCommand ??
                       (this.restartRegisterCommand = new MvxCommand(this.ExecuteReRegisterCommand, () => true));
            }
        }

        public string Pin
        {
            get { return this.pin; }

            set
            {
                this.RaiseAndSetIfChanged(ref this.pin, value, () => this.Pin);
                // The return value is discarded here. The call is made for its side effect of
                // announcing a change in whether login can run.
                CanExecuteLoginCommand();
            }
        }

        public string ReRegisterCommandLabel
        {
            get { return this.restartRegisterCommandLabel; }

            set
            {
                this.RaiseAndSetIfChanged(ref this.restartRegisterCommandLabel, value, () => this.ReRegisterCommandLabel);
            }
        }

        public string PinHint
        {
            get { return this.pinHint; }

            set
            {
                this.RaiseAndSetIfChanged(ref this.pinHint, value, () => this.PinHint);
            }
        }

        public string PinLabel
        {
            get { return this.pinLabel; }

            set
            {
                this.RaiseAndSetIfChanged(ref this.pinLabel, value, () => this.PinLabel);
            }
        }

        public async void Init()
        {
            this.BusyMessage = AppResources.Waiting_General;
            this.IsBusy = true;

            // Retrieve the fields from the form fields for registration
            try
            {
                this.settings = await this.applicationModel.Settings(false);

                // All of the screen's texts come from the Login field group, which is looked up in
                // the settings that were just stored.
                var fieldItems = GetFields(this.settings.FormFieldGroupItems, ApiSettings.FormFieldGroups.Login);
                this.PinLabel = GetFieldLabel(fieldItems, ApiSettings.FormFields.Pin);
                this.PinHint = GetFieldHint(fieldItems, ApiSettings.FormFields.Pin);
                this.IntroText = GetFieldGroupHelpText(this.settings.FormFieldGroupItems, ApiSettings.FormFieldGroups.Login);
                this.CommandButtonLabel = GetFieldLabel(fieldItems, ApiSettings.FormFields.Button);
                this.ReRegisterCommandLabel = GetFieldLabel(fieldItems, ApiSettings.FormFields.ReRegister);
            }
            catch (System.Exception ex)
            {
                // The failure is logged and swallowed. The labels keep their earlier values, which
                // are null on a first run, and IsBusy is still cleared below.
                this.Log.AppendException(ex, "Init");
            }
            this.IsBusy = false;
        }

        internal bool CanExecuteLoginCommand()
        {
            // Login is allowed only when the view model is not busy and a PIN has been typed. For
            // example, an empty PIN gives false whatever the busy state is.
            var canExecute = !this.IsBusy && !string.IsNullOrEmpty(this.Pin);
            this.CommandRaiseCanExecuteChanged(canExecute);
            return canExecute;
        }

        internal async void ExecuteReRegisterCommand()
        {
            this.BusyMessage = AppResources.Waiting_General;
            this.IsBusy = true;

            // The local cache is fully invalidated and awaited before either registration screen
            // opens.
            await this.Cache.InvalidateAllLocal();

            // If settings is null, the null-conditional gives null, which does not match, so the
            // invite request screen is shown.
            if (this.settings?.RegistrationScheme == Constants.DataValidation)
            {
                this.ShowViewModel<RegisterViewModel>();
            }
            else
            {
                this.ShowViewModel<RequestInviteViewModel>();
            }
            
            this.IsBusy = false;
        }

        internal async void ExecuteLoginCommand()
        {
            this.BusyMessage = AppResources.Waiting_General;
            this.IsBusy = true;

            // The login button is disabled for the length of the attempt, before validation or the
            // network call runs.
            CommandRaiseCanExecuteChanged(false);

            var results = ValidationController.Validate(this);

            // Errors from the previous attempt are cleared only after validation has run, and then
            // this attempt's errors are added.
            this.ClearErrors();

            if (!results.IsValid)
            {
                AddError(results);
            }
            else
            {
                try
                {
                    var loginStatus = await this.memberModel.Login(ToDataObject());

                    if (loginStatus.Success)
                    {
                        this.ShowViewModel<RootViewModel>();
                    }
                    else
                    {
                        // A message from the server is preferred, and the generic LoginError text
                        // is the fallback when that message is null or empty.
                        var message = string.IsNullOrEmpty(loginStatus.ErrorMessage) ? AppResources.LoginError : loginStatus.ErrorMessage;

                        AddError(new ValidationResult(false, new ValidationError("GeneralError", message)));
                    }
                }
                catch (System.Exception exception)
                {
                    // Any exception from Login is shown to the user as the generic login error
                    // under the GeneralError key, and the details go only to the log.
                    AddError(new ValidationResult(false, new ValidationError("GeneralError", AppResources.LoginError)));
                    this.Log.AppendException(exception, "ExecuteLoginCommand");
                }
            }

            this.IsBusy = false;

            // The flag is set to true and a notification is raised. When the command re-queries
            // its predicate, CanExecuteLoginCommand works out the real state again from IsBusy and
            // Pin.
            CommandRaiseCanExecuteChanged(true);
        }

        private void CommandRaiseCanExecuteChanged(bool canExecute)
        {
            // CanExecuteLoginCommand calls this method whenever the command queries it. Without
            // this check, each query would raise CanExecuteChanged again.
            if (this.canExecuteLoginCommand == canExecute)
            {
                return;
            }

            this.canExecuteLoginCommand = canExecute;
            this.LoginCommand.RaiseCanExecuteChanged();
        }

        private Member ToDataObject()
        {
            // Only the PIN is sent to the member model's Login.
            return new Member
            {
                Pin = this.Pin
            };
        }
    }
}
