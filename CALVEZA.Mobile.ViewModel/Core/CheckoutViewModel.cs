/*
 * Drives the checkout screen. Init fills the screen's labels and hints from the payment form field
 * group in the settings, then prefills the amount, the transaction code and the member's name and
 * address. The checkout command validates the bound fields. It then registers a payment built from
 * them through the basket model, and on success navigates to the payment page view model with the
 * returned payment URL and id. The canPressCheckoutButton field is shared between the command's
 * can-execute check and ExecuteCheckoutCommand, which toggles it around each attempt.
 * CompletePayment and Process3DSecure are entry points that pack their arguments into parameter
 * objects and navigate onward.
 */
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Extensions;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Validation;
using System;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using Customer = CALVEZA.Mobile.Model.DataObjects.Customer;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class CheckoutViewModel : ViewModelBase
    {
        /// <summary>
        /// Injected through the constructor. The member and application models are read only in
        /// Init, while the basket model is used both in Init and for registering the payment.
        /// </summary>
        private readonly IApplicationModel applicationModel;
        private readonly IBasketModel basketModel;
        private readonly IMemberModel memberModel;

        private string addressLine1;

        private string addressLine1Hint;

        private string addressLine1Label;

        private decimal amount;

        private string checkoutButtonLabel;

        /// <summary>
        /// Starts true so the command is enabled before any checkout. ExecuteCheckoutCommand clears
        /// it while a payment attempt runs and sets it back only when validation fails or
        /// registration returns null, so after a successful registration it stays false.
        /// </summary>
        private bool canPressCheckoutButton = true;

        private IMvxCommand checkoutCommand;

        private string city;

        private string cityHint;

        private string cityLabel;

        private string currencyCodeConfig;

        private string email;

        private string emailHint;

        private string emailLabel;

        private string firstName;

        private string firstNameHint;

        private string firstNameLabel;

        private string gatewayUrl;

        private string introText;

        private string lastName;

        private string lastNameHint;

        private string lastNameLabel;

        private string merchantVendorName;

        private string paymentCountry;

        private string postcode;

        private string postcodeHint;

        private string postcodeLabel;

        private string transactionCode;

        /// <summary>
        /// Bound toggle whose value is copied into the customer's SaveDetails flag when the payment
        /// is registered.
        /// </summary>
        private bool saveDetails;

        private string saveDetailsLabel;

        /// <summary>
        /// Log, settings and cache go to the base class; the three models are kept for Init and the
        /// checkout command.
        /// </summary>
        public CheckoutViewModel(ILog log, IAppSettings appSettings, ICache cache, IBasketModel basketModel, IMemberModel memberModel, IApplicationModel applicationModel) : base(log, appSettings, cache)
        {
            this.basketModel = basketModel;
            this.memberModel = memberModel;
            this.applicationModel = applicationModel;
        }

        public string AddressLine1
        {
            get { return addressLine1; }
            set { this.RaiseAndSetIfChanged(ref addressLine1, value, () => AddressLine1); }
        }

        public string AddressLine1Hint
        {
            get { return addressLine1Hint; }
            set { this.RaiseAndSetIfChanged(ref addressLine1Hint, value, () => AddressLine1Hint); }
        }

        public string AddressLine1Label
        {
            get { return addressLine1Label; }
            set { this.RaiseAndSetIfChanged(ref addressLine1Label, value, () => AddressLine1Label); }
        }

        public decimal Amount
        {
            get { return amount; }
            set
            {
                this.RaiseAndSetIfChanged(ref amount, value, () => Amount);
                // DisplayAmount is derived from amount and has no setter, so bound views learn of
                // its change only through this explicit notification. It fires on every set, even
                // when the value is unchanged.
                RaisePropertyChanged(() => DisplayAmount);
            }
        }

        public string CheckoutButtonLabel
        {
            get { return checkoutButtonLabel; }
            set { this.RaiseAndSetIfChanged(ref checkoutButtonLabel, value, () => CheckoutButtonLabel); }
        }

        public IMvxCommand CheckoutCommand
        {
            // Created lazily, once. The predicate reads canPressCheckoutButton each time the
            // command is queried, so changing the field alone does not refresh bound controls
            // until RaiseCanExecuteChanged is called.
            get { return checkoutCommand ?? (checkoutCommand = new MvxCommand(ExecuteCheckoutCommand, () => canPressCheckoutButton)); }
        }

        public string City
        {
            get { return city; }
            set { this.RaiseAndSetIfChanged(ref city, value, () => City); }
        }

        public string CityHint
        {
            get { return cityHint; }
            set { this.RaiseAndSetIfChanged(ref cityHint, value, () => CityHint); }
        }

        public string CityLabel
        {
            get { return cityLabel; }
            set { this.RaiseAndSetIfChanged(ref cityLabel, value, () => CityLabel); }
        }

        public string CurrencyCodeConfig
        {
            get { return currencyCodeConfig; }
            set { this.RaiseAndSetIfChanged(ref currencyCodeConfig, value, () => CurrencyCodeConfig); }
        }

        public string DisplayAmount
        {
            // Fixed-point format with the current culture's default precision, e.g. an amount of
            // 12.5 shows as "12.50" where two decimals are the default.
            get { return amount.ToString("F"); }
        }

        public string Email
        {
            get { return email; }
            set { this.RaiseAndSetIfChanged(ref email, value, () => Email); }
        }

        public string EmailHint
        {
            get { return emailHint; }
            set { this.RaiseAndSetIfChanged(ref emailHint, value, () => EmailHint); }
        }

        public string EmailLabel
        {
            get { return emailLabel; }
            set { this.RaiseAndSetIfChanged(ref emailLabel, value, () => EmailLabel); }
        }

        public string FirstName
        {
            get { return firstName; }
            set { this.RaiseAndSetIfChanged(ref firstName, value, () => FirstName); }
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

        public string GatewayUrl
        {
            get { return gatewayUrl; }
            set { this.RaiseAndSetIfChanged(ref gatewayUrl, value, () => GatewayUrl); }
        }

        public string IntroText
        {
            get { return introText; }
            set { this.RaiseAndSetIfChanged(ref introText, value, () => IntroText); }
        }

        public string InvoiceNumber
        {
            // Built fresh on every read from the transaction code, a hyphen and the current tick
            // count, then passed through Truncate(40). Two reads therefore give different values,
            // so a caller must read it once and reuse it. A null code contributes nothing, giving
            // "-" followed by the ticks. With code "ABC" and an 18-digit tick count the result is
            // 22 characters, but a long code pushes the ticks toward the cut.
            get { return string.Concat(transactionCode, "-", DateTime.Now.Ticks).Truncate(40); }
        }

        public string LastName
        {
            get { return lastName; }
            set { this.RaiseAndSetIfChanged(ref lastName, value, () => LastName); }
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

        public string MerchantVendorName
        {
            get { return merchantVendorName; }
            set { this.RaiseAndSetIfChanged(ref merchantVendorName, value, () => MerchantVendorName); }
        }

        public string PaymentCountry
        {
            get { return paymentCountry; }
            set { this.RaiseAndSetIfChanged(ref paymentCountry, value, () => PaymentCountry); }
        }

        public string Postcode
        {
            get { return postcode; }
            set { this.RaiseAndSetIfChanged(ref postcode, value, () => Postcode); }
        }

        public string PostcodeHint
        {
            get { return postcodeHint; }
            set { this.RaiseAndSetIfChanged(ref postcodeHint, value, () => PostcodeHint); }
        }

        public string PostcodeLabel
        {
            get { return postcodeLabel; }
            set { this.RaiseAndSetIfChanged(ref postcodeLabel, value, () => PostcodeLabel); }
        }

        public bool SaveDetails
        {
            get { return saveDetails; }
            set { this.RaiseAndSetIfChanged(ref saveDetails, value, () => SaveDetails); }
        }

        public string SaveDetailsLabel
        {
            get { return saveDetailsLabel; }
            set { this.RaiseAndSetIfChanged(ref saveDetailsLabel, value, () => SaveDetailsLabel); }
        }

        public string TransactionCode
        {
            get { return transactionCode; }
            set { this.RaiseAndSetIfChanged(ref transactionCode, value, () => TransactionCode); }
        }

        public string TransactionDescription
        {
            // Returns the transaction code as it stands; there is no separate description field.
            get { return transactionCode; }
        }

        /// <summary>
        /// Wraps the approval code in a ParameterString and navigates to the completion view model.
        /// </summary>
        public void CompletePayment(string approvalCode)
        {
            var parameter = new ParameterString {ParameterValue = approvalCode};
            ShowViewModel<CheckoutCompleteViewModel>(parameter);
        }

        /// <summary>
        /// Async void, so callers cannot await it or catch its exceptions. The busy message is set
        /// before IsBusy so the indicator shows the right text. The basket, the member and the
        /// settings are awaited one after another, not in parallel.
        /// </summary>
        public async void Init()
        {
            BusyMessage = AppResources.Waiting_General;
            IsBusy = true;

            var basketEntity = await basketModel.LoadBasket(false);
            var memberEntity = await memberModel.GetMember();
            var settings = await applicationModel.Settings(false);

            // Get fields and members and other info we need from settings
            var fields = GetFields(settings.FormFieldGroupItems, ApiSettings.FormFieldGroups.Payment);
            // The intro text is the help text of the payment group itself, not of any single
            // field.
            IntroText = GetFieldGroupHelpText(settings.FormFieldGroupItems, ApiSettings.FormFieldGroups.Payment);

            // Assign dynamic fields
            FirstNameLabel = GetFieldLabel(fields, ApiSettings.FormFields.FirstName);
            FirstNameHint = GetFieldHint(fields, ApiSettings.FormFields.FirstName);
            LastNameLabel = GetFieldLabel(fields, ApiSettings.FormFields.LastName);
            LastNameHint = GetFieldHint(fields, ApiSettings.FormFields.LastName);
            EmailLabel = GetFieldLabel(fields, ApiSettings.FormFields.EmailAddress);
            EmailHint = GetFieldHint(fields, ApiSettings.FormFields.EmailAddress);
            AddressLine1Label = GetFieldLabel(fields, ApiSettings.FormFields.AddressLine1);
            AddressLine1Hint = GetFieldHint(fields, ApiSettings.FormFields.AddressLine1);
            CityLabel = GetFieldLabel(fields, ApiSettings.FormFields.TownCity);
            CityHint = GetFieldHint(fields, ApiSettings.FormFields.TownCity);
            PostcodeLabel = GetFieldLabel(fields, ApiSettings.FormFields.Postcode);
            PostcodeHint = GetFieldHint(fields, ApiSettings.FormFields.Postcode);

            // A fixed literal, not looked up from the settings fields like the other labels.
            SaveDetailsLabel = "Remember Me";

            // The checkout button's text comes from the BuyNow field's label in the same payment
            // group.
            CheckoutButtonLabel = GetFieldLabel(fields, ApiSettings.FormFields.BuyNow);

            // Assign static fields
            Amount = basketEntity.Basket?.Total ?? decimal.Zero;
            // When the basket entity has no basket, Amount falls back to zero and the transaction
            // code becomes null.
            TransactionCode = basketEntity.Basket?.TransactionId;
            FirstName = memberEntity.FirstName;
            LastName = memberEntity.LastName;
            Email = memberEntity.EmailAddress;

            // City is taken from the postal address's Line2. Without a postal address the three
            // fields are set to empty strings rather than left unset, so the form and validation
            // see empty values.
            if (memberEntity.PostalAddress != null)
            {
                AddressLine1 = memberEntity.PostalAddress.Line1;
                City = memberEntity.PostalAddress.Line2;
                Postcode = memberEntity.PostalAddress.Postcode;
            }
            else
            {
                AddressLine1 = string.Empty;
                City = string.Empty;
                Postcode = string.Empty;
            }

            // Cleared only after every field is assigned, so the form is not shown half-filled.
            IsBusy = false;
        }

        /// <summary>
        /// Maps pauthRequest to PaAuthData and md to MdData, keeps the invoice number passed in,
        /// and navigates to the 3-D Secure view model.
        /// </summary>
        public void Process3DSecure(string pauthRequest, string acsUrl, string md, string invoiceNumber)
        {
            var parameter = new Parameter3DSecure {AcsUrl = acsUrl, PaAuthData = pauthRequest, MdData = md, InvoiceNumber = invoiceNumber};
            ShowViewModel<Checkout3DSecureViewModel>(parameter);
        }

        internal async void ExecuteCheckoutCommand()
        {
            IsBusy = true;
            BusyMessage = AppResources.Checkout_PaymentMessage;
            canPressCheckoutButton = false;
            // Disables the button before any awaits so a second tap cannot start a parallel
            // payment registration.
            CheckoutCommand.RaiseCanExecuteChanged();

            // Validate    
            var result = ValidationController.Validate(this);

            // Runs after Validate and before any new error is added, so errors from a previous
            // attempt are removed whether this attempt passes or fails.
            ClearErrors();
            if (!result.IsValid)
            {
                AddError(result);
                canPressCheckoutButton = true;
                CheckoutCommand.RaiseCanExecuteChanged();
                IsBusy = false;
                return;
            }

            // A null response is the only failure signal checked here; any non-null response is
            // treated as a successful registration.
            var registerPaymentResponse = await basketModel.RegisterPayment(ToDataObject());

            if (registerPaymentResponse != null)
            {
                var parameter = new ParameterPayment {PaymentUrl = registerPaymentResponse.PaymentUrl, PaymentId = registerPaymentResponse.PaymentId};
                // The button stays disabled on this path because the screen is navigated away
                // from.
                ShowViewModel<SagePayViewModel>(parameter);
            }
            else
            {
                // Reported under the "GeneralError" key with a generic message, since the response
                // gives no detail.
                AddError(new ValidationResult(false, new ValidationError("GeneralError", AppResources.Checkout_ErrorUnknown)));
                canPressCheckoutButton = true;
                CheckoutCommand.RaiseCanExecuteChanged();
            }           

            // Reached on both the success and failure paths after registration; the
            // validation-failure path clears IsBusy itself before returning.
            IsBusy = false;
        }

        /// <summary>
        /// Copies the name, the save flag and the address into a new customer. City goes to
        /// TownCity, Line2 and StatusCode are set to empty, and CountryCode is always "UK" whatever
        /// the bound values are.
        /// </summary>
        private Model.DataObjects.Customer ToDataObject()
        {
            return new Model.DataObjects.Customer
            {
                FirstName = FirstName,
                LastName = LastName,
                SaveDetails = SaveDetails,
                BillingAddress = new BillingAddress
                {
                    Line1 = AddressLine1,
                    Line2 = string.Empty,
                    TownCity = City,
                    Postcode = Postcode,
                    CountryCode = "UK",
                    StatusCode = string.Empty
                }
            };
        }
    }
}
