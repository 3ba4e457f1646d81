/*
 * Lets a member change their PIN by entering the current PIN, a new PIN and a repeat of the new
 * PIN. Init loads the app settings and fills the intro text, command label, field labels and hints
 * from the change-PIN form field group. Each PIN setter re-evaluates whether the command may run,
 * and the result is cached so CanExecuteChanged is raised only when it flips. Running the command
 * validates the view model, calls the member model, and on success shows a success message and
 * clears the three PINs. Validation failures, a false result and exceptions all become errors on
 * the view model.
 */
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.Validation;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class ChangePinViewModel : ViewModelBase
    {
        private readonly IMemberModel memberModel;
        private readonly IApplicationModel applicationModel;
        /// <summary>
        /// Last can-execute value reported to the command; CommandRaiseCanExecuteChanged compares
        /// against it so the change event fires only on a real transition.
        /// </summary>
        private bool canExecuteChangePinCommand;
        private IMvxCommand changePinCommand;
        private string commandLabel;
        private string confirmNewPin;
        private string confirmNewPinHint;
        private string confirmNewPinLabel;
        private string currentPin;
        private string currentPinHint;
        private string currentPinLabel;
        private string newPin;
        private string newPinHint;
        private string newPinLabel;
        private string introText;
        private string successMessage;


        public ChangePinViewModel(ILog log, IAppSettings appSettings, ICache cache, IMemberModel memberModel, IApplicationModel applicationModel)
            : base(log, appSettings, cache)
        {
            this.memberModel = memberModel;
            this.applicationModel = applicationModel;
        }

        public IMvxCommand ChangePinCommand
        {
            get
            {
                // CanExecuteChangePinCommand is both the command's predicate and the place that
                // raises its change event; the cached flag keeps the command's re-query from
                // raising the event again.
                return changePinCommand ??
                       (changePinCommand = new MvxCommand(ExecuteChangePinCommand, CanExecuteChangePinCommand));
            }
        }

        public string CommandLabel
        {
            get { return commandLabel; }
            set { RaiseAndSetIfChanged(ref commandLabel, value, () => CommandLabel); }
        }

        public string ConfirmNewPin
        {
            get { return confirmNewPin; }
            set
            {
                RaiseAndSetIfChanged(ref confirmNewPin, value, () => ConfirmNewPin);
                // Re-checking after every PIN edit keeps the button state in step with the three
                // fields.
                CanExecuteChangePinCommand();
            }
        }

        public string ConfirmNewPinHint
        {
            get { return confirmNewPinHint; }
            set { RaiseAndSetIfChanged(ref confirmNewPinHint, value, () => ConfirmNewPinHint); }
        }

        public string ConfirmNewPinLabel
        {
            get { return confirmNewPinLabel; }
            set { RaiseAndSetIfChanged(ref confirmNewPinLabel, value, () => ConfirmNewPinLabel); }
        }

        public string CurrentPin
        {
            get { return currentPin; }
            set
            {
                RaiseAndSetIfChanged(ref currentPin, value, () => CurrentPin);
                CanExecuteChangePinCommand();
            }
        }

        public string CurrentPinHint
        {
            get { return currentPinHint; }
            set { RaiseAndSetIfChanged(ref currentPinHint, value, () => CurrentPinHint); }
        }

        public string CurrentPinLabel
        {
            get { return currentPinLabel; }
            set { RaiseAndSetIfChanged(ref currentPinLabel, value, () => CurrentPinLabel); }
        }

        public string NewPin
        {
            get { return newPin; }
            set
            {
                RaiseAndSetIfChanged(ref newPin, value, () => NewPin);
                CanExecuteChangePinCommand();
            }
        }

        public string NewPinHint
        {
            get { return newPinHint; }
            set { RaiseAndSetIfChanged(ref newPinHint, value, () => NewPinHint); }
        }

        public string NewPinLabel
        {
            get { return newPinLabel; }
            set { RaiseAndSetIfChanged(ref newPinLabel, value, () => NewPinLabel); }
        }

        public string IntroText
        {
            get { return introText; }
            set { RaiseAndSetIfChanged(ref introText, value, () => IntroText); }
        }

        public string SuccessMessage
        {
            get { return successMessage; }
            set { RaiseAndSetIfChanged(ref successMessage, value, () => SuccessMessage); }
        }

        /// <summary>
        /// Async void, so callers cannot await it; the view relies on IsBusy to know when the
        /// labels and hints are ready.
        /// </summary>
        public async void Init()
        {
            BusyMessage = AppResources.Waiting_General;
            IsBusy = true;

            var settings = await applicationModel.Settings(false);
            var fields = GetFields(settings.FormFieldGroupItems, ApiSettings.FormFieldGroups.ChangePin);

            IntroText = GetFieldGroupHelpText(settings.FormFieldGroupItems,
                ApiSettings.FormFieldGroups.ChangePin);

            CommandLabel = GetFieldLabel(fields, ApiSettings.FormFields.ChangePIN);
            NewPinLabel = GetFieldLabel(fields, ApiSettings.FormFields.NewPin);
            CurrentPinLabel = GetFieldLabel(fields,  ApiSettings.FormFields.OldPin);
            ConfirmNewPinLabel = GetFieldLabel(fields, ApiSettings.FormFields.NewPinRepeat);
            NewPinHint = GetFieldHint(fields, ApiSettings.FormFields.NewPin);
            CurrentPinHint = GetFieldHint(fields, ApiSettings.FormFields.OldPin);
            ConfirmNewPinHint = GetFieldHint(fields, ApiSettings.FormFields.NewPinRepeat);
            IsBusy = false;
        }

        /// <summary>
        /// Allows the command only when the view model is not busy and all three PIN fields are
        /// non-empty. For example, CurrentPin "1234", NewPin "5678" and ConfirmNewPin "" give
        /// false.
        /// </summary>
        internal bool CanExecuteChangePinCommand()
        {
            var canExecute = (!IsBusy && !string.IsNullOrEmpty(CurrentPin));

            if (string.IsNullOrEmpty(NewPin))
            {
                canExecute = false;
            }

            if (string.IsNullOrEmpty(ConfirmNewPin))
            {
                canExecute = false;
            }

            CommandRaiseCanExecuteChanged(canExecute);
            return canExecute;
        }

        internal async void ExecuteChangePinCommand()
        {
            BusyMessage = AppResources.Waiting_General;

            IsBusy = true;
            // Disabling the command at once stops a second tap from starting another change while
            // this request is pending.
            CommandRaiseCanExecuteChanged(false);

            var validationResult = ValidationController.Validate(this);

            // Errors from an earlier attempt are cleared after validation has run and before the
            // new outcome is recorded.
            ClearErrors();

            if (!validationResult.IsValid)
            {
                AddError(validationResult);
            }
            else
            {
                try
                {
                    if (await memberModel.ChangePin(CurrentPin, NewPin))
                    {
                        SuccessMessage = AppResources.ChangePin_SuccessMessage;

                        // Clearing the PINs through their setters also re-runs the can-execute
                        // check, which stays false here because IsBusy is still true.
                        NewPin = string.Empty;
                        CurrentPin = string.Empty;
                        ConfirmNewPin = string.Empty;
                    }
                    else
                    {
                        AddError(new ValidationResult(false,
                            new ValidationError("GeneralError", AppResources.ChangePin_Error)));
                    }
                }
                catch (System.Exception ex)
                {
                    // An exception shows the same generic error as a rejected change and is logged
                    // under the method's name.
                    AddError(new ValidationResult(false,
                        new ValidationError("GeneralError", AppResources.ChangePin_Error)));

                    Log.AppendException(ex, "ExecuteChangePinCommand");
                }
            }

            // IsBusy must be reset before re-checking, because the check returns false whenever
            // the view model is busy.
            IsBusy = false;
            CanExecuteChangePinCommand();
        }

        private void CommandRaiseCanExecuteChanged(bool canExecute)
        {
            // Returning early when the value is unchanged avoids raising CanExecuteChanged on
            // every keystroke.
            if (canExecuteChangePinCommand == canExecute)
            {
                return;
            }
            canExecuteChangePinCommand = canExecute;
            ChangePinCommand.RaiseCanExecuteChanged();
        }
    }
}
