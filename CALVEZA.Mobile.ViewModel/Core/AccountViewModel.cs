/*
 * Backs the account screen: on Init it fills every caption from AppResources, then loads the
 * member record through the member model and copies name, email, student id and any postal address
 * into bindable properties. Two commands drive navigation from here. One opens the PIN change
 * screen. The other fetches the application settings and opens a modal web view on the terms and
 * conditions URL. Init owns the busy flag, setting it before the load and clearing it after.
 */
using System;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class AccountViewModel : ViewModelBase
    {
        /// <summary>
        /// Used only to read the settings that hold the terms and conditions URL.
        /// </summary>
        private readonly IApplicationModel applicationModel;
        /// <summary>
        /// Source of the member record read once per Init call.
        /// </summary>
        private readonly IMemberModel memberModel;

        /// <summary>
        /// Log, settings and cache go to the base class; the two models are kept for Init and the
        /// terms command.
        /// </summary>
        public AccountViewModel(ILog log, IAppSettings appSettings, ICache cache, IMemberModel memberModel, IApplicationModel applicationModel)
            : base(log, appSettings, cache)
        {
            this.memberModel = memberModel;
            this.applicationModel = applicationModel;
        }

        /// <summary>
        /// Each value property below pairs with a *Label property; Init fills the labels from
        /// AppResources and the values from the member record.
        /// </summary>
        private string addressHeaderLabel;

        public string AddressHeaderLabel
        {
            get { return this.addressHeaderLabel; }
            set { this.RaiseAndSetIfChanged(ref this.addressHeaderLabel, value); }
        }

        private string addressLine1;

        public string AddressLine1
        {
            get { return this.addressLine1; }
            set { this.RaiseAndSetIfChanged(ref this.addressLine1, value); }
        }

        private string addressLine1Label;

        public string AddressLine1Label
        {
            get { return this.addressLine1Label; }
            set { this.RaiseAndSetIfChanged(ref this.addressLine1Label, value); }
        }

        private string addressLine2;

        public string AddressLine2
        {
            get { return this.addressLine2; }
            set { this.RaiseAndSetIfChanged(ref this.addressLine2, value); }
        }

        private string addressLine2Label;

        public string AddressLine2Label
        {
            get { return this.addressLine2Label; }
            set { this.RaiseAndSetIfChanged(ref this.addressLine2Label, value); }
        }

        private string addressLine3;

        public string AddressLine3
        {
            get { return this.addressLine3; }
            set { this.RaiseAndSetIfChanged(ref this.addressLine3, value); }
        }

        private string addressLine3Label;

        public string AddressLine3Label
        {
            get { return this.addressLine3Label; }
            set { this.RaiseAndSetIfChanged(ref this.addressLine3Label, value); }
        }

        private string addressLine4;

        public string AddressLine4
        {
            get { return this.addressLine4; }
            set { this.RaiseAndSetIfChanged(ref this.addressLine4, value); }
        }

        private string addressLine4Label;

        public string AddressLine4Label
        {
            get { return this.addressLine4Label; }
            set { this.RaiseAndSetIfChanged(ref this.addressLine4Label, value); }
        }

        /// <summary>
        /// True only after a member with a postal address has loaded; Init sets it false when the
        /// address is missing.
        /// </summary>
        private bool showAddressHeader;

        public bool ShowAddressHeader
        {
            get { return showAddressHeader; }
            set { this.RaiseAndSetIfChanged(ref showAddressHeader, value); }
        }

        private IMvxCommand changePinCommand;

        /// <summary>
        /// Built on first access and cached, so every binding shares one command instance; its
        /// can-execute check is always true.
        /// </summary>
        public IMvxCommand ChangePinCommand
        {
            get
            {
                return this.changePinCommand ??
                       (this.changePinCommand = new MvxCommand(this.ExecuteChangePinCommand, () => true));
            }
        }

        private string changePinCommandLabel;

        public string ChangePinCommandLabel
        {
            get { return this.changePinCommandLabel; }
            set { this.RaiseAndSetIfChanged(ref this.changePinCommandLabel, value); }
        }

        private string countryCode;

        public string CountryCode
        {
            get { return this.countryCode; }
            set { this.RaiseAndSetIfChanged(ref this.countryCode, value); }
        }

        private string countryCodeLabel;

        public string CountryCodeLabel
        {
            get { return this.countryCodeLabel; }
            set { this.RaiseAndSetIfChanged(ref this.countryCodeLabel, value); }
        }

        private string emailAddress;

        public string EmailAddress
        {
            get { return this.emailAddress; }
            set { this.RaiseAndSetIfChanged(ref this.emailAddress, value); }
        }

        private string emailAddressLabel;

        public string EmailAddressLabel
        {
            get { return this.emailAddressLabel; }
            set { this.RaiseAndSetIfChanged(ref this.emailAddressLabel, value); }
        }

        private string firstName;

        public string FirstName
        {
            get { return this.firstName; }
            // FullName has no backing field and nothing else announces it, so this setter must
            // raise its change or bound views would keep the old full name.
            set
            {
                this.RaiseAndSetIfChanged(ref this.firstName, value);
                this.RaisePropertyChanged(() => this.FullName);
            }
        }

        /// <summary>
        /// Computed on each read and trimmed so a missing part leaves no stray space: FirstName
        /// "Ann" with LastName null gives "Ann ", trimmed to "Ann"; both null gives "".
        /// </summary>
        public string FullName
        {
            get
            {
                return (FirstName + " " + LastName).Trim();
            }
        }

        private string fullNameLabel;

        public string FullNameLabel
        {
            get { return this.fullNameLabel; }
            set { this.RaiseAndSetIfChanged(ref this.fullNameLabel, value); }
        }

        private string introText;

        public string IntroText
        {
            get { return this.introText; }
            set { this.RaiseAndSetIfChanged(ref this.introText, value); }
        }

        private string lastName;

        public string LastName
        {
            get { return this.lastName; }
            // Raises FullName for the same reason as the FirstName setter.
            set { this.RaiseAndSetIfChanged(ref this.lastName, value); this.RaisePropertyChanged(() => this.FullName); }
        }

        private string personalDetailsHeaderLabel;

        public string PersonalDetailsHeaderLabel
        {
            get { return this.personalDetailsHeaderLabel; }
            set { this.RaiseAndSetIfChanged(ref this.personalDetailsHeaderLabel, value); }
        }

        private string postCode;

        public string PostCode
        {
            get { return this.postCode; }
            set { this.RaiseAndSetIfChanged(ref this.postCode, value); }
        }

        private string postcodeLabel;

        public string PostcodeLabel
        {
            get { return this.postcodeLabel; }
            set { this.RaiseAndSetIfChanged(ref this.postcodeLabel, value); }
        }

        private IMvxCommand showsTacsCommand;

        /// <summary>
        /// Lazily created and cached like ChangePinCommand, and likewise always executable.
        /// </summary>
        public IMvxCommand ShowsTacsCommand
        {
            get
            {
                return this.showsTacsCommand ??
                       (this.showsTacsCommand = new MvxCommand(this.ExecuteShowsTacsCommand, () => true));
            }
        }

        private string studentId;

        public string StudentId
        {
            get { return this.studentId; }
            set { this.RaiseAndSetIfChanged(ref this.studentId, value); }
        }

        private string studentIdLabel;

        public string StudentIdLabel
        {
            get { return this.studentIdLabel; }
            set { this.RaiseAndSetIfChanged(ref this.studentIdLabel, value); }
        }

        private string termsAndConditionsLabel;

        public string TermsAndConditionsLabel
        {
            get { return this.termsAndConditionsLabel; }
            set { this.RaiseAndSetIfChanged(ref this.termsAndConditionsLabel, value); }
        }

        /// <summary>
        /// As an async void method, callers cannot await it; the busy flag is the only signal of
        /// when loading ends.
        /// </summary>
        public async void Init()
        {
            // The busy message is set before IsBusy so the indicator shows the right text as soon
            // as it appears.
            this.BusyMessage = Common.Resources.AppResources.Waiting_General;
            this.IsBusy = true;

            // Captions are assigned before the try block, so they appear even when loading the
            // member fails.
            ChangePinCommandLabel = Common.Resources.AppResources.ChangePin_CommandLabel;
            AddressHeaderLabel = Common.Resources.AppResources.AccountView_AddressHeader;
            PersonalDetailsHeaderLabel = Common.Resources.AppResources.AccountView_PersonalHeader;
            IntroText = Common.Resources.AppResources.AccountView_IntroText;

            AddressLine1Label = Common.Resources.AppResources.AccountView_AddressLine1Label;
            AddressLine2Label = Common.Resources.AppResources.AccountView_AddressLine2Label;
            AddressLine3Label = Common.Resources.AppResources.AccountView_AddressLine3Label;
            AddressLine4Label = Common.Resources.AppResources.AccountView_AddressLine4Label;
            PostcodeLabel = Common.Resources.AppResources.AccountView_PostcodeLabel;
            CountryCodeLabel = Common.Resources.AppResources.AccountView_CountryCodeLabel;
            FullNameLabel = Common.Resources.AppResources.AccountView_FullName;
            EmailAddressLabel = Common.Resources.AppResources.AccountView_Email;
            StudentIdLabel = Common.Resources.AppResources.AccountView_StudentId;
            TermsAndConditionsLabel = Common.Resources.AppResources.T_and_Cs;

            try
            {
                // Any failure here, including a null member making the property reads throw, jumps
                // to the catch and leaves the value properties unchanged.
                var member = await this.memberModel.GetMember();
           
                StudentId = member.StudentId;
                FirstName = member.FirstName;
                LastName = member.LastName;
                EmailAddress = member.EmailAddress;

                // Without a postal address, the address properties keep whatever they held before,
                // which is null on a first Init.
                if (member.PostalAddress != null)
                {
                    AddressLine1 = member.PostalAddress.Line1;
                    AddressLine2 = member.PostalAddress.Line2;
                    AddressLine3 = member.PostalAddress.Line3;
                    AddressLine4 = member.PostalAddress.Line4;
                    PostCode = member.PostalAddress.Postcode;
                    CountryCode = member.PostalAddress.CountryCode;
                    ShowAddressHeader = true;
                }
                else
                {
                    ShowAddressHeader = false;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the screen stays up with only its
                // captions filled.
                this.Log.AppendException(ex, "Init");
            }
            // Runs after both success and a caught failure, so the busy indicator is always
            // cleared.
            IsBusy = false;
        }

        #region "Command Execution"

        /// <summary>
        /// Fetches settings each time it runs; a failure in the fetch or in navigation is logged
        /// and nothing opens.
        /// </summary>
        internal async void ExecuteShowsTacsCommand()
        {
            try
            {
                var settings = await applicationModel.Settings(false);
                // The URL travels wrapped in a ParameterString, which is passed to ShowViewModel
                // as the parameter object for the modal web view.
                var parameter = new ParameterString() { ParameterValue = settings.TermsAndConditionsUrl };
                this.ShowViewModel<ModalWebviewViewModel>(parameter);
            }
            catch (Exception ex)
            {
                this.Log.AppendException(ex, "ExecuteShowsTacsCommand");
            }
        }

        /// <summary>
        /// Navigates with no parameters; the PIN change screen gathers its own data.
        /// </summary>
        private void ExecuteChangePinCommand()
        {
            this.ShowViewModel<ChangePinViewModel>();
        }

        #endregion
    }
}
