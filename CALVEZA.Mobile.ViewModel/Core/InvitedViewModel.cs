using System;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Extensions;
using CALVEZA.Mobile.ViewModel.Validation;

namespace CALVEZA.Mobile.ViewModel.Core
{
  /// <summary>
  /// Pre-registration with an invite code, PIN, PIN confirmation and mobile number. The code comes
  /// from navigation or is entered by hand.
  /// </summary>
  public class InvitedViewModel : ViewModelBase
  {
    private readonly IApplicationModel applicationModel;
    private readonly IMemberModel memberModel;

    #region "Value types"

    /// <summary>
    /// Last reported enabled state of RegisterCommand. It exists only to suppress repeated
    /// CanExecuteChanged events.
    /// </summary>
    private bool canExecuteRegisterCommand;
    private string commandButtonLabel; 
    private string confirmPin; 
    private string confirmPinHint; 
    private string confirmPinLabel; 
    private string introText; 
    private string mobileNumber; 
    private string mobileNumberHint; 
    private string mobileNumberLabel; 
    private string pin; 
    private string pinHint; 
    private string pinLabel; 
    private IMvxCommand registerCommand; 
    private string helpButtonLabel;
    private IMvxCommand helpCommand;
    private string title;
    private IMvxCommand cancelCommand;
    private string cancelButtonLabel;
    private string preRegistrationCode;
    private string registrationCodeLabel;
    private string registrationCodeHint;
    private bool showRegistrationCodeField;

    #endregion

    #region "Constructor"

    public InvitedViewModel(
        ILog log
      , IAppSettings appSettings
      , ICache cache
      , IApplicationModel applicationModel
      , IMemberModel memberModel
      ) : base(log, appSettings, cache)
    {
      this.applicationModel = applicationModel;
      this.memberModel = memberModel;
    }

    #endregion

    #region "Properties"

    /// <summary>
    /// Gets or sets the text to show on the submit button
    /// </summary>
    public string CommandButtonLabel { get { return commandButtonLabel; } set { this.RaiseAndSetIfChanged(ref commandButtonLabel, value); } }
    
    /// <summary>
    /// Gets or sets the confirmPin property
    /// </summary>
    public string ConfirmPin
    {
      get { return confirmPin; }
      set
      {
        this.RaiseAndSetIfChanged(ref confirmPin, value);
        // Re-evaluated on every edit so the register button follows the field contents.
        CanExecuteRegisterCommand();
      }
    }

    /// <summary>
    /// Gets or sets the confirm pin hint
    /// </summary>
    public string ConfirmPinHint { get { return confirmPinHint; } set { this.RaiseAndSetIfChanged(ref confirmPinHint, value); } }

    /// <summary>
    /// Gets or sets the confirm pin label
    /// </summary>
    public string ConfirmPinLabel { get { return confirmPinLabel; } set { this.RaiseAndSetIfChanged(ref confirmPinLabel, value); } }

    /// <summary>
    /// Gets or sets the intro text to show to the member
    /// </summary>
    public string IntroText { get { return introText; } set { this.RaiseAndSetIfChanged(ref introText, value); } }

    /// <summary>
    /// Gets or sets the mobilePhone property
    /// </summary>
    public string MobileNumber
    {
      get { return mobileNumber; }
      set
      {
        this.RaiseAndSetIfChanged(ref mobileNumber, value);
        CanExecuteRegisterCommand();
      }
    }

    /// <summary>
    /// Gets or sets the mobile number hint
    /// </summary>
    public string MobileNumberHint { get { return mobileNumberHint; } set { this.RaiseAndSetIfChanged(ref mobileNumberHint, value); } }

    /// <summary>
    /// Gets or sets the mobile number label
    /// </summary>
    public string MobileNumberLabel { get { return mobileNumberLabel; } set { this.RaiseAndSetIfChanged(ref mobileNumberLabel, value); } }

    /// <summary>
    /// Gets or sets the pin property
    /// </summary>
    public string Pin
    {
      get { return pin; }
      set
      {
        this.RaiseAndSetIfChanged(ref pin, value);
        CanExecuteRegisterCommand();
      }
    }

    /// <summary>
    /// Gets or sets the pin hint
    /// </summary>
    public string PinHint { get { return pinHint; } set { this.RaiseAndSetIfChanged(ref pinHint, value); } }

    /// <summary>
    /// Gets or sets the pin label
    /// </summary>
    public string PinLabel { get { return pinLabel; } set { this.RaiseAndSetIfChanged(ref pinLabel, value); } }

    /// <summary>
    /// Gets the register command
    /// </summary>
    public IMvxCommand RegisterCommand
    {
      // The can-execute predicate also raises CanExecuteChanged. The state check in
      // CommandRaiseCanExecuteChanged stops this from raising again for an unchanged result.
      get { return registerCommand ?? (registerCommand = new MvxCommand(ExecuteRegisterCommand, CanExecuteRegisterCommand)); }
    }

    public string PreRegistrationCode { get { return preRegistrationCode; } set { this.RaiseAndSetIfChanged(ref preRegistrationCode, value); } }

    /// <summary>
    /// Gets or sets the pre registration code label
    /// </summary>
    public string RegistrationCodeLabel { get { return registrationCodeLabel; } set { this.RaiseAndSetIfChanged(ref registrationCodeLabel, value); } }

    /// <summary>
    /// Gets or sets the pre registration code Hint
    /// </summary>
    public string RegistrationCodeHint { get { return registrationCodeHint; } set { this.RaiseAndSetIfChanged(ref registrationCodeHint, value); } }

    /// <summary>
    /// Gets or sets the flag for showing the reg code field
    /// </summary>
    public bool ShowRegistrationCodeField { get { return showRegistrationCodeField; } set { this.RaiseAndSetIfChanged(ref showRegistrationCodeField, value); } }
    
    /// <summary>
    /// Gets the help command
    /// </summary>
    public IMvxCommand HelpCommand
    {
      get { return helpCommand ?? (helpCommand = new MvxCommand(ExecuteHelpCommand)); }
    }

    /// <summary>
    /// Gets or sets the help button label
    /// </summary>
    public string HelpButtonLabel { get { return helpButtonLabel; } set { this.RaiseAndSetIfChanged(ref helpButtonLabel, value); } }

    public string Title { get { return title; } set { this.RaiseAndSetIfChanged(ref title, value); } }

    /// <summary>
    /// Gets or sets the cancel button label
    /// </summary>
    public string CancelButtonLabel { get { return cancelButtonLabel; } set { this.RaiseAndSetIfChanged(ref cancelButtonLabel, value); } }

    /// <summary>
    /// Gets the cancel command
    /// </summary>
    public IMvxCommand CancelCommand
    {
      get { return cancelCommand ?? (cancelCommand = new MvxCommand(ExecuteCancelCommand)); }
    }

    #endregion

    #region "Public"

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    public async void Init(string code)
    {
      // A code from navigation fills the field. Without one, the field is shown for manual entry.
      if (!string.IsNullOrEmpty(code))
      {
        PreRegistrationCode = code;
      }
      else
      {
        ShowRegistrationCodeField = true;
      }

      BusyMessage = AppResources.Waiting_General;
      // While busy, any can-execute check returns false.
      IsBusy = true;

      var settings = await applicationModel.Settings();
      // Labels and hints come from the server form field groups. Member fields use the
      // MemberPreRegister group.
      var memberFields = this.GetFields(settings.FormFieldGroupItems, ApiSettings.FormFieldGroups.MemberPreRegister);

      IntroText = this.GetFieldGroupHelpText(settings.FormFieldGroupItems, ApiSettings.FormFieldGroups.MemberPreRegister);
      PinLabel = this.GetFieldLabel(memberFields, ApiSettings.FormFields.Pin);
      PinHint = this.GetFieldHint(memberFields, ApiSettings.FormFields.Pin);
      RegistrationCodeHint = this.GetFieldHint(memberFields, ApiSettings.FormFields.MemberPreRegistrationCode);
      RegistrationCodeLabel = this.GetFieldLabel(memberFields, ApiSettings.FormFields.MemberPreRegistrationCode);
      ConfirmPinLabel = this.GetFieldLabel(memberFields, ApiSettings.FormFields.ConfirmPin);
      ConfirmPinHint = this.GetFieldHint(memberFields, ApiSettings.FormFields.ConfirmPin);
      MobileNumberLabel = this.GetFieldLabel(memberFields, ApiSettings.FormFields.MobileNumber);
      MobileNumberHint = this.GetFieldHint(memberFields, ApiSettings.FormFields.MobileNumber);
      Title = this.GetFieldLabel(memberFields, ApiSettings.FormFields.Title);

      // The Application group holds the shared help, cancel and submit button labels.
      var appFields = this.GetFields(settings.FormFieldGroupItems, ApiSettings.FormFieldGroups.Application);

      HelpButtonLabel = this.GetFieldLabel(appFields, ApiSettings.FormFields.NeedHelpButton);
      CancelButtonLabel = this.GetFieldLabel(appFields, ApiSettings.FormFields.AppCancel);
      CommandButtonLabel = this.GetFieldLabel(appFields, ApiSettings.FormFields.Button);

      IsBusy = false;
    }

    /// <summary>
    /// Determines whether this instance can execute the register command.
    /// </summary>
    /// <returns>
    ///   <c>true</c> if this instance can execute register command; otherwise, <c>false</c>.
    /// </returns>
    internal bool CanExecuteRegisterCommand()
    {
      // Needs not busy, a non-empty Pin and a non-empty ConfirmPin. MobileNumber and the code do
      // not affect the result, though the MobileNumber setter re-checks it.
      var canExecute = (!IsBusy && !string.IsNullOrEmpty(Pin));
      if (string.IsNullOrEmpty(ConfirmPin))
        canExecute = false;

      // Pushes the result so a bound button updates.
      CommandRaiseCanExecuteChanged(canExecute);

      return canExecute;
    }

    /// <summary>
    /// Executes the register command.
    /// </summary>
    internal async void ExecuteRegisterCommand()
    {
      BusyMessage = AppResources.Waiting_General;
      IsBusy = true;
      // Disables the button while the request runs, so a second tap cannot submit twice.
      CommandRaiseCanExecuteChanged(false);

      var validation = ValidationController.Validate(this);

      // Errors are cleared after validating and before adding new ones, so only the current
      // messages show.
      ClearErrors();

      if (!validation.IsValid)
      {
        AddError(validation);
      }
      else
      {
        try
        {
          var success = await memberModel.PreRegister(ToDataObject());
          if (success)
          {
            ShowViewModel<RootViewModel>();
          }
          else
          {
            // A false result and an exception show the same message; only the exception is logged.
            AddError(new ValidationResult(false, new[] { new ValidationError("GeneralError", AppResources.RegistrationError) }));
          }
        }
        catch (Exception ex)
        {
          AddError(new ValidationResult(false, new[] { new ValidationError("GeneralError", AppResources.RegistrationError) }));
          Log.AppendException(ex, "ExecuteRegisterCommand");
        }
      }
            
      IsBusy = false;
      // Re-enables the button whatever the fields hold. The next field edit re-checks it.
      CommandRaiseCanExecuteChanged(true);
    }

    /// <summary>
    /// Command raise can execute changed.
    /// </summary>
    /// <param name="canExecute">If set to <c>true</c> the register command can execute.</param>
    internal void CommandRaiseCanExecuteChanged(bool canExecute)
    {
      // Skips the event when the state is unchanged. This also stops a loop, since
      // CanExecuteRegisterCommand calls this method.
      if (canExecuteRegisterCommand == canExecute)
        return;

      canExecuteRegisterCommand = canExecute;
      RegisterCommand.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Shows the help view
    /// </summary>
    internal async void ExecuteHelpCommand()
    {
      IsBusy = true;
      var url = await memberModel.GetRegistrationHelpUrl();
      // With no help URL nothing opens, but busy is still cleared.
      if (!string.IsNullOrEmpty(url))
      {
        ShowViewModel<WebviewViewModel>(new ParameterString{ParameterValue = url});
      }
      IsBusy = false;
    }

    /// <summary>
    /// Executes the cancel command
    /// </summary>
    internal async void ExecuteCancelCommand()
    {
      BusyMessage = AppResources.Waiting_General;
      IsBusy = true;
      // Waits for the whole local cache to clear before going back to the invite request screen.
      await Cache.InvalidateAllLocal();
      ShowViewModel<RequestInviteViewModel>();
      IsBusy = false;
    }

    /// <summary>
    /// Transforms the view model into a data object for saving
    /// </summary>
    /// <returns>A fully populated data model ready for insert/update</returns>
    internal Member ToDataObject() =>
      new Member
      {
        MobileNumber = mobileNumber,
        PreRegistrationCode = PreRegistrationCode,
        Pin = Pin
      };

    #endregion
  }
}
