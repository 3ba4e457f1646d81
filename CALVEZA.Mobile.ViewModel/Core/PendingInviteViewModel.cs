/*
 * Drives the pending-invite screen: it loads the title, intro text and button labels from the
 * app's form-field settings and offers four routes, which are back to requesting an invite, on to
 * the invited screen with or without an entered code, and a registration help page. Init awaits
 * the settings before it sets any label, so the labels stay unset until it completes. The four
 * commands are created lazily on first access. The code-validation command is enabled only while
 * the screen is not busy and a code has been entered, and a cached flag ensures its
 * CanExecuteChanged event is raised only when that answer actually flips.
 */
using System;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;
using FluentValidation;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class PendingInviteViewModel : ViewModelBase
    {
        private readonly IApplicationModel applicationModel;
        private readonly IMemberModel memberModel;
        /// <summary>
        /// Last enabled state reported for ValidateCodeCommand; it starts false, so the first
        /// non-empty code triggers a CanExecuteChanged notification.
        /// </summary>
        private bool canExecuteValidateCodeCommand;
        private string commandLabel;
        private IMvxCommand validateCodeCommand;
        private string validateCodeLabel;
        private string validationCode;
        private IMvxCommand tryAgainCommand;
        private string tryAgainCommandLabel;
        private IMvxCommand haveCodeCommand;
        private string haveCodeCommandLabel;
        private string validationCodeHint;
        private string introText;
        private bool canEnterCode;
        private IMvxCommand helpCommand;
        private string helpButtonLabel;
        private string title;

        public PendingInviteViewModel(ILog log, IAppSettings appSettings, IApplicationModel applicationModel, IMemberModel memberModel, ICache cache)
            : base(log, appSettings, cache)
        {
            this.applicationModel = applicationModel;
            this.memberModel = memberModel;
        }

        public string IntroText
        {
            get { return introText; }
            set { this.RaiseAndSetIfChanged(ref introText, value); }
        }

        public string CommandLabel
        {
            get { return commandLabel; }
            set { this.RaiseAndSetIfChanged(ref commandLabel, value); }
        }

        public string TryAgainCommandLabel
        {
            get { return tryAgainCommandLabel; }
            set { this.RaiseAndSetIfChanged(ref tryAgainCommandLabel, value); }
        }

        public IMvxCommand TryAgainCommand
        {
            get { return tryAgainCommand ?? (tryAgainCommand = new MvxCommand(ExecuteTryAgainCommand)); }
        }

        public string HaveCodeCommandLabel
        {
            get { return haveCodeCommandLabel; }
            set { this.RaiseAndSetIfChanged(ref haveCodeCommandLabel, value); }
        }

        public IMvxCommand HaveCodeCommand
        {
            get { return haveCodeCommand ?? (haveCodeCommand = new MvxCommand(ExecuteHaveCodeCommand)); }
        }

        public IMvxCommand ValidateCodeCommand
        {
            get
            {
                return validateCodeCommand ??
                       (validateCodeCommand = new MvxCommand(ExecuteValidateCodeCommand, CanExecuteValidateCodeCommand));
            }
        }

        public string ValidateCodeLabel
        {
            get { return validateCodeLabel; }
            set { this.RaiseAndSetIfChanged(ref validateCodeLabel, value); }
        }

        public string ValidationCode
        {
            get { return validationCode; }
            set
            {
                this.RaiseAndSetIfChanged(ref validationCode, value);
                // Re-evaluating here enables the validate button as soon as a character is typed
                // and disables it again when the field is cleared; e.g. '' to '4' flips false to
                // true and raises the event, while '4' to '42' stays true and raises nothing.
                CanExecuteValidateCodeCommand();
            }
        }

        public string ValidationCodeHint
        {
            get { return validationCodeHint; }
            set { this.RaiseAndSetIfChanged(ref validationCodeHint, value); }
        }

        public bool CanEnterCode
        {
            get { return canEnterCode; }
            set { this.RaiseAndSetIfChanged(ref canEnterCode, value); }
        }

        public IMvxCommand HelpCommand
        {
            get { return helpCommand ?? (helpCommand = new MvxCommand(ExecuteHelpCommand)); }
        }

        public string HelpButtonLabel
        {
            get { return helpButtonLabel; }
            set { this.RaiseAndSetIfChanged(ref helpButtonLabel, value); }
        }

        public string Title
        {
            get { return title; }
            set { this.RaiseAndSetIfChanged(ref title, value); }
        }

        public async void Init(string message)
        {
            BusyMessage = AppResources.Waiting_General;
            IsBusy = true;

            var settings = await applicationModel.Settings();
            var fields = GetFields(settings.FormFieldGroupItems,
                ApiSettings.FormFieldGroups.RegisterPendingInvite);

            // A non-empty navigation message overrides the configured confirmation text; a null or
            // empty message falls back to it.
            IntroText = !string.IsNullOrEmpty(message) ? message : GetFieldLabel(fields, ApiSettings.FormFields.ConfirmationMessage);
            TryAgainCommandLabel = GetFieldLabel(fields, ApiSettings.FormFields.TryAgainButton);
            HaveCodeCommandLabel = GetFieldLabel(fields, ApiSettings.FormFields.HaveCodeButton);
            Title = GetFieldLabel(fields, ApiSettings.FormFields.Title);

            HelpButtonLabel = GetFieldLabel(fields, ApiSettings.FormFields.NeedHelpButton);

            // Code entry starts disabled on every load.
            CanEnterCode = false;

            IsBusy = false;
        }

        /// <summary>
        /// The command also calls this itself when a view asks whether it can execute; the change
        /// guard in CommandRaiseCanExecuteChanged stops that query from raising the event again and
        /// re-entering here without end.
        /// </summary>
        internal bool CanExecuteValidateCodeCommand()
        {
            var canExecute = !IsBusy && !string.IsNullOrEmpty(validationCode);
            CommandRaiseCanExecuteChanged(canExecute);
            return canExecute;
        }

        internal void ExecuteTryAgainCommand()
        {
            ShowViewModel<RequestInviteViewModel>();
        }

        /// <summary>
        /// The screen is marked busy and the button disabled around the navigation, the code is
        /// passed as a navigation parameter named code, and afterwards the button is re-enabled
        /// without rechecking the code.
        /// </summary>
        internal void ExecuteValidateCodeCommand()
        {
            BusyMessage = AppResources.Waiting_General;
            IsBusy = true;
            CommandRaiseCanExecuteChanged(false);
            ShowViewModel<InvitedViewModel>(new { code = validationCode });
            IsBusy = false;
            CommandRaiseCanExecuteChanged(true);
        }

        internal void ExecuteHaveCodeCommand()
        {
            ShowViewModel<InvitedViewModel>();
        }

        /// <summary>
        /// Fetches the help address from the member model and opens it in the in-app web view; a
        /// null or empty address leaves the user on this screen, with only the busy state toggled.
        /// </summary>
        internal async void ExecuteHelpCommand()
        {
            IsBusy = true;
            var url = await memberModel.GetRegistrationHelpUrl();

            if (!string.IsNullOrEmpty(url))
            {
                ShowViewModel<WebviewViewModel>(new ParameterString {ParameterValue = url});
            }

            IsBusy = false;
        }

        /// <summary>
        /// Raises CanExecuteChanged only on a real change, so repeated checks that give the same
        /// answer cause no extra UI updates or recursive queries.
        /// </summary>
        private void CommandRaiseCanExecuteChanged(bool canExecute)
        {
            if (canExecuteValidateCodeCommand == canExecute)
                return;

            canExecuteValidateCodeCommand = canExecute;
            ValidateCodeCommand.RaiseCanExecuteChanged();
        }
    }
}
