/*
 * Drives a registration form. Init pulls the registration field group from the application
 * settings and fills every label, hint, visibility flag and the intro text. After that, each bound
 * input setter re-runs CanExecuteRegisterCommand so the register button tracks the form. Running
 * RegisterCommand validates the whole view model, then either shows the errors or sends a Member
 * built from the inputs to the member model, moving to VerifyViewModel when the response reports
 * success. The canExecuteRegisterCommand field caches the last enabled state, which both the check
 * and the execute path share, so change notifications are raised only on a real transition.
 * ShowsTacsCommand opens the terms URL from the same settings in a modal web view.
 */
using System;
using Cirrious.MvvmCross.ViewModels;
using FluentValidation;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Validation;

using ApiSettings = CALVEZA.Mobile.Model.DataObjects.ApiSettings;

namespace CALVEZA.Mobile.ViewModel.Core
{
	public class RegisterViewModel : ViewModelBase
	{
		readonly IApplicationModel applicationModel;
		readonly IMemberModel memberModel;

		/// <summary>
		/// Last enabled state pushed to RegisterCommand. CommandRaiseCanExecuteChanged compares
		/// against it so that RaiseCanExecuteChanged fires only when the state flips.
		/// </summary>
		bool canExecuteRegisterCommand;
		string commandButtonLabel;
		/// <summary>
		/// Starts as the current time minus 18 years, before any settings are loaded.
		/// </summary>
		DateTime dateOfBirth = DateTime.Now.AddYears (-18);
		string dateOfBirthLabel;
		string emailAddress;
		string emailAddressLabel;
		string firstName;
		string firstNameLabel;
		bool hasAcceptedTermsAndConditions;
		string introText;
		string lastName;
		string lastNameLabel;
		string mobileNumber;
		string mobileNumberLabel;
		string pin;
		string pinLabel;
		IMvxCommand registerCommand;
		IMvxCommand showsTacsCommand;
		/// <summary>
		/// Both start true, so first and last name count as required until Init reads the field
		/// visibility from settings.
		/// </summary>
		bool showFirstName = true;
		bool showLastName = true;
		string studentId;
		string studentIdLabel;
		string termsAndConditionsLabel;

		string dateOfBirthHint;
		string emailAddressHint;
		string firstNameHint;
		string lastNameHint;
		string mobileNumberHint;
		string pinHint;
		string studentIdHint;
		string termsAndConditionsHint;

		public RegisterViewModel(ILog log, IAppSettings appSettings, IMemberModel memberModel, IApplicationModel applicationModel, ICache cache)
			: base (log, appSettings, cache)
		{
			this.memberModel = memberModel;
			this.applicationModel = applicationModel;
		}

		public string CommandButtonLabel
		{
			get { return commandButtonLabel; }
			set { this.RaiseAndSetIfChanged(ref commandButtonLabel, value, () => CommandButtonLabel); }
		}

		public DateTime DateOfBirth
		{
			get { return dateOfBirth; }
			set
			{
				// Date of birth is not part of the enable check, but the call keeps the button
				// state current in the same way as the other inputs.
				this.RaiseAndSetIfChanged(ref dateOfBirth, value, () => DateOfBirth);
				CanExecuteRegisterCommand();
			}
		}

		public string DateOfBirthHint
		{
			get { return dateOfBirthHint; }
			set { this.RaiseAndSetIfChanged(ref dateOfBirthHint, value, () => DateOfBirthHint); }
		}

		public string DateOfBirthLabel
		{
			get { return dateOfBirthLabel; }
			set { this.RaiseAndSetIfChanged(ref dateOfBirthLabel, value, () => DateOfBirthLabel); }
		}

		public string EmailAddress
		{
			get { return emailAddress; }
			set
			{
				this.RaiseAndSetIfChanged(ref emailAddress, value, () => EmailAddress);
				CanExecuteRegisterCommand();
			}
		}

		public string EmailAddressHint
		{
			get { return emailAddressHint; }
			set { this.RaiseAndSetIfChanged(ref emailAddressHint, value, () => EmailAddressHint); }
		}

		public string EmailAddressLabel
		{
			get { return emailAddressLabel; }
			set { this.RaiseAndSetIfChanged(ref emailAddressLabel, value, () => EmailAddressLabel); }
		}

		public string FirstName
		{
			get { return firstName; }
			set
			{
				this.RaiseAndSetIfChanged(ref firstName, value, () => FirstName);
				CanExecuteRegisterCommand();
			}
		}

		public string FirstNameHint
		{
			get { return firstNameHint; }
			set { this.RaiseAndSetIfChanged(ref firstNameHint, value, () => FirstNameHint); }
		}

		public string FirstNameLabel
		{
			get { return firstNameLabel; }
			set { this.RaiseAndSetIfChanged(ref firstNameLabel, value, () => FirstNameLabel); }
		}

		public bool HasAcceptedTermsAndConditions
		{
			get { return hasAcceptedTermsAndConditions; }
			set
			{
				this.RaiseAndSetIfChanged(ref hasAcceptedTermsAndConditions, value, () => HasAcceptedTermsAndConditions);
				CanExecuteRegisterCommand();
			}
		}

		public string IntroText
		{
			get { return introText; }
			set { this.RaiseAndSetIfChanged(ref introText, value, () => IntroText); }
		}

		public string LastName
		{
			get { return lastName; }
			set
			{
				this.RaiseAndSetIfChanged(ref lastName, value, () => LastName);
				CanExecuteRegisterCommand();
			}
		}

		public string LastNameHint
		{
			get { return lastNameHint; }
			set { this.RaiseAndSetIfChanged(ref lastNameHint, value, () => LastNameHint); }
		}

		public string LastNameLabel
		{
			get { return lastNameLabel; }
			set { this.RaiseAndSetIfChanged(ref lastNameLabel, value, () => LastNameLabel); }
		}

		public string MobileNumber
		{
			get { return mobileNumber; }
			set
			{
				this.RaiseAndSetIfChanged(ref mobileNumber, value, () => MobileNumber);
				CanExecuteRegisterCommand();
			}
		}

		public string MobileNumberHint
		{
			get { return mobileNumberHint; }
			set { this.RaiseAndSetIfChanged(ref mobileNumberHint, value, () => MobileNumberHint); }
		}

		public string MobileNumberLabel
		{
			get { return mobileNumberLabel; }
			set { this.RaiseAndSetIfChanged(ref mobileNumberLabel, value, () => MobileNumberLabel); }
		}

		public string Pin
		{
			get { return pin; }
			set
			{
				this.RaiseAndSetIfChanged(ref pin, value, () => Pin);
				CanExecuteRegisterCommand();
			}
		}

		public string PinHint
		{
			get { return pinHint; }
			set { this.RaiseAndSetIfChanged(ref pinHint, value, () => PinHint); }
		}

		public string PinLabel
		{
			get { return pinLabel; }
			set { this.RaiseAndSetIfChanged(ref pinLabel, value, () => PinLabel); }
		}

		public IMvxCommand RegisterCommand
		{
			// Created lazily on first read. Its can-execute delegate is the same check the input
			// setters call, so both give one answer.
			get { return registerCommand ?? (registerCommand = new MvxCommand(ExecuteRegisterCommand, CanExecuteRegisterCommand)); }
		}

		public IMvxCommand ShowsTacsCommand
		{
			get
			{
				// Always enabled; the settings it needs are fetched only when it runs.
				return showsTacsCommand
					?? (showsTacsCommand = new MvxCommand(ExecuteShowsTacsCommand, () => { return true; }));
			}
		}

		public bool ShowFirstName
		{
			get { return showFirstName; }
			set { this.RaiseAndSetIfChanged(ref showFirstName, value, () => ShowFirstName); }
		}

		public bool ShowLastName
		{
			get { return showLastName; }
			set { this.RaiseAndSetIfChanged(ref showLastName, value, () => ShowLastName); }
		}

		public string StudentId
		{
			get { return studentId; }
			set
			{
				this.RaiseAndSetIfChanged(ref studentId, value, () => StudentId);
				CanExecuteRegisterCommand();
			}
		}

		public string StudentIdHint
		{
			get { return studentIdHint; }
			set { this.RaiseAndSetIfChanged(ref studentIdHint, value, () => StudentIdHint); }
		}

		public string StudentIdLabel
		{
			get { return studentIdLabel; }
			set { this.RaiseAndSetIfChanged(ref studentIdLabel, value, () => StudentIdLabel); }
		}

		public string TermsAndConditionsHint
		{
			get { return termsAndConditionsHint; }
			set { this.RaiseAndSetIfChanged(ref termsAndConditionsHint, value, () => TermsAndConditionsHint); }
		}

		public string TermsAndConditionsLabel
		{
			get { return termsAndConditionsLabel; }
			set { this.RaiseAndSetIfChanged(ref termsAndConditionsLabel, value, () => TermsAndConditionsLabel); }
		}

		/// <summary>
		/// Fills the form from settings while IsBusy is true. A failure is only logged, which
		/// leaves labels and hints null, and IsBusy is cleared in either case. Being async void,
		/// callers cannot await its completion.
		/// </summary>
		public async void Init ()
		{
			BusyMessage = AppResources.Waiting_General;
			IsBusy = true;

			try
			{
				var registrationSettings = await applicationModel.Settings (false);
				// Only the registration group's fields are read, and every label and hint below
				// comes from this one list.
				var fields = GetFields (registrationSettings.FormFieldGroupItems, ApiSettings.FormFieldGroups.Registration);

				EmailAddressLabel = GetFieldLabel (fields, ApiSettings.FormFields.EmailAddress);
				EmailAddressHint = GetFieldHint (fields, ApiSettings.FormFields.EmailAddress);
				StudentIdLabel = GetFieldLabel (fields, ApiSettings.FormFields.StudentId);
				StudentIdHint = GetFieldHint (fields, ApiSettings.FormFields.StudentId);
				DateOfBirthLabel = GetFieldLabel (fields, ApiSettings.FormFields.DateOfBirth);
				DateOfBirthHint = GetFieldHint (fields, ApiSettings.FormFields.DateOfBirth);
				PinLabel = GetFieldLabel (fields, ApiSettings.FormFields.Pin);
				PinHint = GetFieldHint (fields, ApiSettings.FormFields.Pin);
				MobileNumberLabel = GetFieldLabel (fields, ApiSettings.FormFields.MobileNumber);
				MobileNumberHint = GetFieldHint (fields, ApiSettings.FormFields.MobileNumber);
				FirstNameLabel = GetFieldLabel (fields, ApiSettings.FormFields.FirstName);
				FirstNameHint = GetFieldHint (fields, ApiSettings.FormFields.FirstName);
				LastNameLabel = GetFieldLabel (fields, ApiSettings.FormFields.LastName);
				LastNameHint = GetFieldHint (fields, ApiSettings.FormFields.LastName);
				TermsAndConditionsLabel = GetFieldLabel (fields, ApiSettings.FormFields.TermsAndConditions);
				TermsAndConditionsHint = GetFieldHint (fields, ApiSettings.FormFields.TermsAndConditions);
				CommandButtonLabel = GetFieldLabel (fields, ApiSettings.FormFields.Button);
				// Resets the default age and, through the setter, re-runs the enable check once
				// the labels are in place.
				DateOfBirth = DateTime.Now.AddYears (-18);

				// These values decide whether the enable check requires the names. Their setters
				// do not re-run that check, so the new visibility takes effect on the next input
				// change.
				ShowFirstName = GetFieldVisibility (fields, ApiSettings.FormFields.FirstName);
				ShowLastName = GetFieldVisibility (fields, ApiSettings.FormFields.LastName);
				IntroText = GetFieldGroupHelpText (registrationSettings.FormFieldGroupItems, ApiSettings.FormFieldGroups.Registration);
			}
			catch (Exception ex)
			{
				Log.AppendException (ex, "Init");
			}

			IsBusy = false;
		}

		/// <summary>
		/// The button is enabled only when the view model is not busy, email, PIN and student ID
		/// are non-empty, terms are accepted, and first or last name is filled whenever that field
		/// is shown. Mobile number and date of birth are not required here. Example: with every
		/// field filled but ShowLastName true and LastName empty, the result is false. The result
		/// is also pushed to the command so that bound buttons refresh.
		/// </summary>
		internal bool CanExecuteRegisterCommand()
		{
			var canExecuteRegisterCommand = !IsBusy && !string.IsNullOrEmpty (EmailAddress);

			if (string.IsNullOrEmpty (Pin))
				canExecuteRegisterCommand = false;

			if (string.IsNullOrEmpty (StudentId))
				canExecuteRegisterCommand = false;

			if (ShowFirstName)
			{
				if (string.IsNullOrEmpty (FirstName))
					canExecuteRegisterCommand = false;
			}

			if (ShowLastName)
			{
				if (string.IsNullOrEmpty (LastName))
					canExecuteRegisterCommand = false;
			}

			if (!HasAcceptedTermsAndConditions)
				canExecuteRegisterCommand = false;

			CommandRaiseCanExecuteChanged (canExecuteRegisterCommand);

			return canExecuteRegisterCommand;
		}

		/// <summary>
		/// Disables the button up front, so a second tap cannot start another registration while
		/// the call is pending.
		/// </summary>
		internal async void ExecuteRegisterCommand()
		{
			BusyMessage = AppResources.Waiting_General;
			IsBusy = true;
			CommandRaiseCanExecuteChanged (false);
			// The whole view model is validated first. Old errors are cleared only afterwards and
			// then replaced by the new failures, if any.
			var validationResult = ValidationController.Validate (this);

			ClearErrors ();

			if (!validationResult.IsValid)
				AddError (validationResult);
			else
			{
				try
				{
					var response = await memberModel.Register (ToDataObject ());

					if (response.Success)
					{
						ShowViewModel<VerifyViewModel> ();
					}
					else
					{
						// A failed response with no message falls back to the generic registration
						// error text.
						var errorMessage = string.IsNullOrEmpty (response.ErrorMessage) ? AppResources.RegistrationError : response.ErrorMessage;
						AddError (new ValidationResult (false, new ValidationError ("GeneralError", errorMessage)));
					}
				}
				catch (Exception ex)
				{
					// An exception from the call surfaces as the same generic error under the
					// GeneralError key, and its details go to the log.
					AddError (new ValidationResult (false, new ValidationError ("GeneralError", AppResources.RegistrationError)));
					Log.AppendException (ex, "ExecuteRegisterCommand");
				}
			}

			// Re-enables the button after every outcome regardless of the fields. The field rules
			// apply again on the next CanExecuteRegisterCommand call.
			IsBusy = false;
			CommandRaiseCanExecuteChanged (true);
		}

		internal async void ExecuteShowsTacsCommand()
		{
			try
			{
				// Settings are fetched again on each run rather than kept from Init.
				var settings = await applicationModel.Settings (false);
				var parameters = new ParameterString { ParameterValue = settings.TermsAndConditionsUrl };
				ShowViewModel<ModalWebviewViewModel> (parameters);
			}
			catch (Exception ex)
			{
				Log.AppendException (ex, "ExecuteShowsTacsCommand");
			}
		}

		void CommandRaiseCanExecuteChanged(bool canExecute)
		{
			if (canExecuteRegisterCommand == canExecute)
				return;

			// The cache is updated before raising because the raise can make the command query
			// CanExecuteRegisterCommand again. The matching cached value then stops a second
			// raise.
			canExecuteRegisterCommand = canExecute;
		    RegisterCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Copies the form inputs into a Member. The terms acceptance flag and the labels stay in
		/// the view model.
		/// </summary>
		private Member ToDataObject()
		{
			return new Member
			{
				EmailAddress = EmailAddress,
				Pin = Pin,
				StudentId = StudentId,
				FirstName = FirstName,
				LastName = LastName,
				DateOfBirth = DateOfBirth,
				MobileNumber = MobileNumber
			};
		}
	}
}
