/*
 * Drives the account verification screen. Init loads form labels, the hint and the intro text from
 * the application settings. The user then enters a code, and the validate command sends it to the
 * member model, moving to login on success. A resend command asks the member model to send the
 * code again. Both commands show a busy state while they run and turn a false result or an
 * exception into a general error. The validate command's enabled state is tracked in a field, so
 * CanExecuteChanged is raised only when that state flips.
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
    public class VerifyViewModel : ViewModelBase
    {
        private readonly IMemberModel memberModel;

        private readonly IApplicationModel applicationModel;

        /// <summary>
        /// Last enabled state reported for the validate command; it starts false, which matches an
        /// empty code.
        /// </summary>
        private bool canExecuteValidateCodeCommand;

        private string commandLabel;

        private IMvxCommand validateCodeCommand;

        private string validateCodeLabel;

        private string validationCode;

        private IMvxCommand resendCodeCommand;

        private string resendCodeCommandLabel;

        private string validationCodeHint;

        private string introText;

        public VerifyViewModel(ILog log, IAppSettings appSettings, IMemberModel memberModel,
            IApplicationModel applicationModel, ICache cache)
            : base(log, appSettings, cache)
        {
            this.memberModel = memberModel;
            this.applicationModel = applicationModel;
        }

        public string IntroText
        {
            get { return introText; }
            set { this.RaiseAndSetIfChanged(ref introText, value, () => IntroText); }
        }

        public string CommandLabel
        {
            get { return commandLabel; }
            set { this.RaiseAndSetIfChanged(ref commandLabel, value, () => CommandLabel); }
        }

        public string ResendCodeCommandLabel
        {
            get { return resendCodeCommandLabel; }
            set { this.RaiseAndSetIfChanged(ref resendCodeCommandLabel, value, () => ResendCodeCommandLabel); }
        }

        public IMvxCommand ValidateCodeCommand
        {
            // Created lazily on first access, with CanExecuteValidateCodeCommand doubling as the
            // predicate the command queries.
            get { return validateCodeCommand ?? (validateCodeCommand = new MvxCommand(ExecuteValidateCodeCommand, CanExecuteValidateCodeCommand)); }
        }

        public IMvxCommand ResendCodeCommand
        {
            get { return resendCodeCommand ?? (resendCodeCommand = new MvxCommand(ExecuteResendCodeCommand, () => true)); }
        }

        public string ValidateCodeLabel
        {
            get { return validateCodeLabel; }
            set { this.RaiseAndSetIfChanged(ref validateCodeLabel, value, () => ValidateCodeLabel); }
        }

        public string ValidationCode
        {
            get { return validationCode; }
            set
            {
                this.RaiseAndSetIfChanged(ref validationCode, value, () => ValidationCode);
                // Re-evaluates the enabled state on every edit: typing the first character into an
                // empty code turns it from false to true and raises CanExecuteChanged once, while
                // later characters change nothing.
                CanExecuteValidateCodeCommand();
            }
        }

        public string ValidationCodeHint
        {
            get { return validationCodeHint; }
            set { this.RaiseAndSetIfChanged(ref validationCodeHint, value, () => ValidationCodeHint); }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; IsBusy is cleared only after every text
        /// has been read from the settings.
        /// </summary>
        public async void Init()
        {
            BusyMessage = AppResources.Waiting_General;
            IsBusy = true;

            var settings = await applicationModel.Settings(false);

            // Labels and the hint come from the fields of the Verify group, while the intro text
            // is taken from the group itself.
            var fields = GetFields(settings.FormFieldGroupItems, ApiSettings.FormFieldGroups.Verify);

            CommandLabel = GetFieldLabel(fields, ApiSettings.FormFields.Button);

            ValidateCodeLabel = GetFieldLabel(fields, ApiSettings.FormFields.ValidationCode);

            ValidationCodeHint = GetFieldHint(fields, ApiSettings.FormFields.ValidationCode);

            IntroText = GetFieldGroupHelpText(settings.FormFieldGroupItems, ApiSettings.FormFieldGroups.Verify);
            
            ResendCodeCommandLabel = GetFieldLabel(fields, ApiSettings.FormFields.ResendCode);

            IsBusy = false;
        }

        internal bool CanExecuteValidateCodeCommand()
        {
            // Any non-empty code enables the command; further checks run at execution time through
            // ValidationController.
            bool canExecute = !string.IsNullOrEmpty(validationCode);

            CommandRaiseCanExecuteChanged(canExecute);

            return canExecute;
        }

        internal async void ExecuteResendCodeCommand()
        {
            BusyMessage = AppResources.Waiting_General;
            IsBusy = true;

            try
            {
                var success = await memberModel.RequestReVerification();

                // A false result and a thrown exception end in the same resend error for the user;
                // only the exception is logged.
                if(!success)
                {
                    AddError(new ValidationResult(false, new[] { new ValidationError("GeneralError", AppResources.VerifyResendError) }));
                }
            }
            catch (System.Exception ex)
            {
                AddError(new ValidationResult(false, new[] { new ValidationError("GeneralError", AppResources.VerifyResendError) }));

                Log.AppendException(ex, "ExecuteResendCodeCommand");
            }

            IsBusy = false;
        }

        internal async void ExecuteValidateCodeCommand()
        {
            BusyMessage = AppResources.Waiting_General;
            IsBusy = true;
            // Disables the button while the request runs so a second tap is refused; the button is
            // re-enabled at the end whatever the outcome.
            CommandRaiseCanExecuteChanged(false);

            ValidationResult result = ValidationController.Validate(this);

            // Errors are cleared after validation, so messages from an earlier attempt disappear
            // before the new result is added.
            ClearErrors();

            if (!result.IsValid)
            {
                AddError(result);
            }
            else
            {
                try
                {
                    var success = await memberModel.Verify(ValidationCode);
                    if (success)
                    {
                        // Only a successful verify navigates away; any failure keeps the user on
                        // this screen with a general verify error.
                        ShowViewModel<LoginViewModel>();
                    }
                    else
                    {
                        AddError(new ValidationResult(false, new[] { new ValidationError("GeneralError", AppResources.VerifyError) }));            
                    }
                }
                catch (System.Exception ex)
                {
                    AddError(new ValidationResult(false, new[] { new ValidationError("GeneralError", AppResources.VerifyError) }));

                    Log.AppendException(ex, "ExecuteValidateCodeCommand");
                }
            }

            IsBusy = false;
            CommandRaiseCanExecuteChanged(true);
        }

        private void CommandRaiseCanExecuteChanged(bool canExecute)
        {
            // Skips redundant notifications so repeated calls with the same state do not make
            // bound views query the command again.
            if (canExecuteValidateCodeCommand == canExecute)
            {
                return;
            }

            this.canExecuteValidateCodeCommand = canExecute;

            ValidateCodeCommand.RaiseCanExecuteChanged();
        }
    }
}
