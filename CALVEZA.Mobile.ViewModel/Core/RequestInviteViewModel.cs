namespace CALVEZA.Mobile.ViewModel.Core
{
    using System;
    using Cirrious.MvvmCross.ViewModels;
    using CALVEZA.Mobile.Common.Cache;
    using CALVEZA.Mobile.Common.Log;
    using CALVEZA.Mobile.Common.Resources;
    using CALVEZA.Mobile.Model;
    using CALVEZA.Mobile.Model.DataObjects;
    using CALVEZA.Mobile.ViewModel.DataObjects;
    using CALVEZA.Mobile.ViewModel.Validation;

    using ApiSettings = Model.DataObjects.ApiSettings;

    using IAppSettings = Model.DataObjects.IAppSettings;

    /// <summary>
    /// RequestInviteViewModel
    /// </summary>
    public class RequestInviteViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Whether or not the register command can execute.
        /// </summary>
        private bool canExecuteRegisterCommand;

        /// <summary>
        /// The Help acceptance button label.
        /// </summary>
        private string helpButtonLabel;

        /// <summary>
        /// The Help screen acceptance button command.
        /// </summary>
        private IMvxCommand helpCommand;

        /// <summary>
        /// The Help screen acceptance text.
        /// </summary>
        private string helpContent;

        /// <summary>
        /// The introduction label.
        /// </summary>
        private string introText;

        /// <summary>
        /// The register label.
        /// </summary>
        private string registerButtonLabel;

        /// <summary>
        /// The registration command.
        /// </summary>
        private IMvxCommand registerCommand;

        /// <summary>
        /// The supplied information.
        /// </summary>
        private string suppliedInfo;

        /// <summary>
        /// The supplied information placeholder.
        /// </summary>
        private string suppliedInfoHint;

        /// <summary>
        /// The supplied information label.
        /// </summary>
        private string suppliedInfoLabel;

        /// <summary>
        /// The page title.
        /// </summary>
        private string title;

        /// <summary>
        /// The application model.
        /// </summary>
        private readonly IApplicationModel applicationModel;

        /// <summary>
        /// The member membership model.
        /// </summary>
        private readonly IMemberModel memberModel;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestInviteViewModel"/> class.
        /// </summary>
        /// <param name="log">
        /// The log.
        /// </param>
        /// <param name="appSettings">
        /// The application settings.
        /// </param>
        /// <param name="cache">
        /// The cache.
        /// </param>
        /// <param name="applicationModel">
        /// The application Model.
        /// </param>
        /// <param name="memberModel">
        /// The member Model.
        /// </param>
        public RequestInviteViewModel(ILog log, IAppSettings appSettings, ICache cache, IApplicationModel applicationModel, IMemberModel memberModel)
            : base(log, appSettings, cache)
        {
            // Both models are used only by the commands and Init; the base class receives the log,
            // settings and cache.
            this.applicationModel = applicationModel;
            this.memberModel = memberModel;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The register button label.
        /// </summary>
        public string RegisterButtonLabel
        {
            get
            {
                return this.registerButtonLabel;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref this.registerButtonLabel, value, () => this.RegisterButtonLabel);
            }
        }

        /// <summary>
        /// The Help screen content.
        /// </summary>
        public string HelpContent
        {
            get
            {
                return this.helpContent;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref this.helpContent, value, () => this.HelpContent);
            }
        }

        /// <summary>
        /// The member number of the user supplied field,.
        /// </summary>
        public string SuppliedInfo
        {
            get { return this.suppliedInfo; }

            set
            {
                this.RaiseAndSetIfChanged(ref this.suppliedInfo, value, () => this.SuppliedInfo);

                // The command is re-evaluated after every edit so the register button follows the
                // text. The command is told only when the result actually flips.
                this.CanExecuteRegisterCommand();
            }
        }

        /// <summary>
        /// The supplied information hint (when empty or watermark depending on the platform).
        /// </summary>
        public string SuppliedInfoHint
        {
            get { return this.suppliedInfoHint; }

            set
            {
                this.RaiseAndSetIfChanged(ref this.suppliedInfoHint, value, () => this.SuppliedInfoHint);
            }
        }

        /// <summary>
        /// The member number label.
        /// </summary>
        public string SuppliedInfoLabel
        {
            get
            {
                return this.suppliedInfoLabel;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref this.suppliedInfoLabel, value, () => this.SuppliedInfoLabel);
            }
        }

        /// <summary>
        /// The introductory text.
        /// </summary>
        public string IntroText
        {
            get
            {
                return this.introText;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref this.introText, value, () => this.IntroText);
            }
        }

        /// <summary>
        /// Gets the registration command.
        /// </summary>
        public IMvxCommand RegisterCommand => this.registerCommand ?? (this.registerCommand = new MvxCommand(this.ExecuteRegisterCommand, this.CanExecuteRegisterCommand));

        /// <summary>
        /// Gets the Help screen command.
        /// </summary>
        public IMvxCommand HelpCommand => this.helpCommand ?? (this.helpCommand = new MvxCommand(this.ExecuteHelpCommand));

        /// <summary>
        /// The Help screen button label.
        /// </summary>
        public string HelpButtonLabel
        {
            get
            {
                return this.helpButtonLabel;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref this.helpButtonLabel, value, () => this.HelpButtonLabel);
            }
        }

        /// <summary>
        /// The title.
        /// </summary>
        public string Title
        {
            get
            {
                return this.title;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref this.title, value, () => this.Title);
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Performs initialisation logic that requires asynchronous functionality.
        /// </summary>
        public async void Init()
        {
            this.BusyMessage = AppResources.Waiting_General;
            this.IsBusy = true;

            // Load our settings first
            try
            {
                // Any failure while loading settings or reading fields is logged below and leaves
                // the labels as they were. The busy flag is still cleared afterwards.
                var apiSettings = await this.applicationModel.Settings(false);

                // Build field list
                var fields = this.GetFields(apiSettings.FormFieldGroupItems, ApiSettings.FormFieldGroups.RequestInvite);

                // Load fields and labels onto screen
                this.SuppliedInfoLabel = this.GetFieldLabel(fields, ApiSettings.FormFields.InfoTextBox);
                this.SuppliedInfoHint = this.GetFieldHint(fields, ApiSettings.FormFields.InfoTextBox);
                this.RegisterButtonLabel = this.GetFieldLabel(fields, ApiSettings.FormFields.SubmitButton);
                this.Title = this.GetFieldLabel(fields, ApiSettings.FormFields.Title);
                this.IntroText = this.GetFieldGroupHelpText(apiSettings.FormFieldGroupItems, ApiSettings.FormFieldGroups.RequestInvite);
                this.HelpButtonLabel = this.GetFieldLabel(fields, ApiSettings.FormFields.NeedHelpButton);
            }
            catch (Exception ex)
            {
                this.Log.AppendException(ex, "Init");
            }

            // This line is reached on both success and failure, so the busy indicator never stays
            // on after Init.
            this.IsBusy = false;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Determines whether this instance can execute the register command.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can execute the register command; otherwise, <c>false</c>.
        /// </returns>
        internal bool CanExecuteRegisterCommand()
        {
            // Registration needs a non-empty entry and no request in progress. Whitespace-only
            // input still counts as non-empty.
            var canExecute = !this.IsBusy && !string.IsNullOrEmpty(this.SuppliedInfo);
            // The result is passed on, but the command is only notified when it differs from the
            // last value reported.
            this.CommandRaiseCanExecuteChanged(canExecute);
            return canExecute;
        }

        /// <summary>
        /// Executes the submit request command.
        /// </summary>
        internal async void ExecuteRegisterCommand()
        {
            this.BusyMessage = AppResources.Waiting_General;
            this.IsBusy = true;

            // The button is disabled while the request runs, so a second tap does not send another
            // invite request.
            this.CommandRaiseCanExecuteChanged(false);

            // Errors from a previous attempt are removed before this attempt adds its own.
            this.ClearErrors();

            try
            {
                // request invitation for the specified details if valid for the current member
                var response = await this.memberModel.RequestInvite(new InviteRequest
                {
                    SuppliedInfo = this.SuppliedInfo
                });

                // show pending invite page if successful
                if (response.Success)
                {
                    this.ShowViewModel<PendingInviteViewModel>(new { message = response.SuccessMessage });
                }
                else
                {
                    // Falls back to the generic registration error when the response carries no
                    // message.
                    var message = string.IsNullOrEmpty(response.ErrorMessage) ? AppResources.RegistrationError : response.ErrorMessage;
                    this.AddError(new ValidationResult(false, new ValidationError("GeneralError", message)));
                }
            }
            catch (Exception e)
            {
                // Exceptions reach the user as the same generic error; the detail goes only to the
                // log.
                this.AddError(new ValidationResult(false, new ValidationError("GeneralError", AppResources.RegistrationError)));
                this.Log.AppendException(e, "ExecuteRegisterCommand");
            }

            // Busy is cleared on every path, including after navigating to the pending page.
            this.IsBusy = false;
            // This forces a re-query of the command. The state the button ends up with comes from
            // CanExecuteRegisterCommand, which now sees IsBusy as false.
            this.CommandRaiseCanExecuteChanged(true);
        }

        /// <summary>
        /// Executes the help command.
        /// </summary>
        internal async void ExecuteHelpCommand()
        {
            this.IsBusy = true;

            try
            {
                // We need to know where the Help screen link is for the current organisation
                var helpUrl = await this.memberModel.GetRegistrationHelpUrl();

                // A null or empty URL leaves the user on this screen with no message shown.
                if (!string.IsNullOrEmpty(helpUrl))
                {
                    this.ShowViewModel<WebviewViewModel>(new ParameterString { ParameterValue = helpUrl });
                }
            }
            catch (Exception ex)
            {
                this.Log.AppendException(ex, "ExecuteHelpCommand");
            }

            // Busy is cleared whether or not the help page was opened.
            this.IsBusy = false;
        }

        /// <summary>
        /// Whether or not the command button can execute.
        /// </summary>
        /// <param name="canExecute">
        /// Whether the register command can execute.
        /// </param>
        private void CommandRaiseCanExecuteChanged(bool canExecute)
        {
            // Raising makes the command call CanExecuteRegisterCommand, which calls back here.
            // This guard returns at once on the repeated value, so notifications do not loop.
            if (this.canExecuteRegisterCommand == canExecute)
            {
                return;
            }

            this.canExecuteRegisterCommand = canExecute;
            this.RegisterCommand.RaiseCanExecuteChanged();
        }

        #endregion
    }
}
