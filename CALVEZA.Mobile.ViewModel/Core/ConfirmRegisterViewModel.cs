/*
 * View model for a confirm-registration screen where the user enters a mobile number, a PIN and a
 * confirmation PIN. Init loads settings from the application model to fill hint and label texts.
 * Each input setter re-checks whether login may run, and a cached flag means the command's change
 * event fires only when that answer flips. The login command validates the view model, sends a
 * Member to the member model, and on success navigates to RootViewModel; otherwise it records a
 * general error.
 */
using System;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.Validation;

namespace CALVEZA.Mobile.ViewModel.Core
{
  public class ConfirmRegisterViewModel : ViewModelBase
  {

    #region Fields

    private readonly IApplicationModel applicationModel;
    private readonly IMemberModel memberModel;
    private string pinHint;
    private string mobileNumberHint;
    private string mobileNumber;
    private string pin;
    private string confirmPin;
    private string confirmPinHint;
    private IMvxCommand loginCommand;
    private string loginCommandLabel;
    private string helpButtonLabel;
    private IMvxCommand helpCommand;
    /// <summary>
    /// Last executability reported to the view; it starts false, so the first evaluation that
    /// yields true raises the change event.
    /// </summary>
    private bool canExecuteLoginCommand;

    #endregion Fields

    public ConfirmRegisterViewModel(ILog log, IAppSettings appSettings, ICache cache, IApplicationModel applicationModel, IMemberModel memberModel)
      : base(log, appSettings, cache)
    {
      this.applicationModel = applicationModel;
      this.memberModel      = memberModel;
    }

    #region Properties

    public string MobileNumber
    {
      get { return mobileNumber; }
      set
      {
        this.RaiseAndSetIfChanged(ref mobileNumber, value, () => MobileNumber);
        CanExecuteLoginCommand();
      }
    }

    public string MobileNumberHint
    {
      get { return mobileNumberHint; }
      set
      {
        this.RaiseAndSetIfChanged(ref mobileNumberHint, value, () => MobileNumberHint);
        CanExecuteLoginCommand();
      }
    }

    public string Pin
    {
      get { return pin; }
      set
      {
        this.RaiseAndSetIfChanged(ref pin, value, () => Pin);
        CanExecuteLoginCommand();
      }
    }

    public string PinHint
    {
      get { return pinHint; }
      set
      {
        this.RaiseAndSetIfChanged(ref pinHint, value, () => PinHint);
      }
    }

    public string ConfirmPin
    {
      get { return confirmPin; }
      set
      {
        this.RaiseAndSetIfChanged(ref confirmPin, value, () => ConfirmPin);
        CanExecuteLoginCommand();
      }
    }

    public string ConfirmPinHint
    {
      get { return confirmPinHint; }
      set
      {
        this.RaiseAndSetIfChanged(ref confirmPinHint, value, () => ConfirmPinHint);
      }
    }

    public string LoginCommandLabel
    {
      get { return loginCommandLabel; }
      set
      {
        this.RaiseAndSetIfChanged(ref loginCommandLabel, value, () => LoginCommandLabel);
      }
    }

    public IMvxCommand LoginCommand
    {
      // Created lazily on first access; CanExecuteLoginCommand is also the command's predicate, so
      // each query from the view re-evaluates the inputs.
      get { return loginCommand ?? (loginCommand = new MvxCommand(ExecuteLoginCommand, CanExecuteLoginCommand)); }
    }

    public string HelpButtonLabel
    {
      get { return helpButtonLabel; }
      set
      {
        this.RaiseAndSetIfChanged(ref helpButtonLabel, value, () => HelpButtonLabel);
      }
    }

    public IMvxCommand HelpCommand
    {
      get { return helpCommand ?? (helpCommand = new MvxCommand(ExecuteHelpCommand)); }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Marks the view model busy while settings load; being async void, callers cannot await its
    /// completion.
    /// </summary>
    public async void Init()
    {
      BusyMessage = AppResources.Waiting_General;
      IsBusy      = true;

      var settings = await applicationModel.Settings(false);

      // Both hints come from the Login field group, while the button label comes from the
      // ConfirmRegistration group.
      var generalSettingsFields = GetFields(settings.FormFieldGroupItems, ApiSettings.FormFieldGroups.Login);
      var loginSettingsFields   = GetFields(settings.FormFieldGroupItems, ApiSettings.FormFieldGroups.ConfirmRegistration);

      PinHint           = GetFieldHint(generalSettingsFields, ApiSettings.FormFields.Pin);
      ConfirmPinHint    = AppResources.Invite_ConfirmPin;
      LoginCommandLabel = GetFieldLabel(loginSettingsFields, ApiSettings.FormFields.Button);
      MobileNumberHint  = GetFieldHint(generalSettingsFields, ApiSettings.FormFields.MobileNumber);

      HelpButtonLabel   = AppResources.Login_Help;
      IsBusy            = false;
    }

    internal bool CanExecuteLoginCommand()
    {
      // All three inputs must be non-empty and the view model not busy; for example Pin "1234",
      // ConfirmPin "1234" and an empty MobileNumber gives false. Equality of Pin and ConfirmPin is
      // not checked here.
      var canExecute = !IsBusy && !string.IsNullOrEmpty(Pin);

      if (string.IsNullOrEmpty(ConfirmPin))
      {
        canExecute = false;
      }

      if (string.IsNullOrEmpty(MobileNumber))
      {
        canExecute = false;
      }

      CommandRaiseCanExecuteChanged(canExecute);
      return canExecute;
    }

    internal void CommandRaiseCanExecuteChanged(bool canExecute)
    {
      // Skipping unchanged values avoids raising CanExecuteChanged on every keystroke.
      if (canExecuteLoginCommand == canExecute)
      {
        return;
      }

      canExecuteLoginCommand = canExecute;
      LoginCommand.RaiseCanExecuteChanged();
    }

    internal async void ExecuteLoginCommand()
    {
      BusyMessage = AppResources.Waiting_General;
      IsBusy      = true;

      // Disables the command at once so a second tap cannot start another login while this one is
      // awaited.
      CommandRaiseCanExecuteChanged(false);

      var result = ValidationController.Validate(this);

      // Clearing after validation leaves only the errors of this attempt.
      ClearErrors();

      if (!result.IsValid)
      {
        AddError(result);
      }
      else
      {
        try
        {
          var status = await memberModel.Login(ToDataObject());

          if (status.Success)
          {
            ShowViewModel<RootViewModel>();
          }
          else
          {
            // Uses the server's message when it has one, falling back to the generic login error
            // text.
            var message = string.IsNullOrEmpty(status.ErrorMessage) ? AppResources.LoginError : status.ErrorMessage;
            AddError(new ValidationResult(false, new ValidationError("GeneralError", message)));
          }
        }
        catch(Exception e)
        {
          // Any exception from the login call becomes the same generic error the user sees, and
          // the details go only to the log.
          AddError(new ValidationResult(false, new ValidationError("GeneralError", AppResources.LoginError)));
          Log.AppendException(e, "ExecuteLoginCommand");
        }
      }

      IsBusy = false;
      // Re-enables the command whatever the field contents are; the next input change or
      // can-execute query re-checks them.
      CommandRaiseCanExecuteChanged(true);
    }

    internal void ExecuteHelpCommand()
    {
    }

    internal Member ToDataObject()
    {
      // Only Pin and MobileNumber are sent; ConfirmPin is used for command enabling and validation
      // but never reaches the member model.
      return new Member(){Pin = Pin, MobileNumber = MobileNumber};
    }

    #endregion Methods
  }
}
