/*
 * Holds the settings the app reads from the API, such as the base URL, terms link, default page
 * size, API version, payment vendor and gateway values and a registration scheme, plus a lookup
 * from each form field group to its item. The nested enums name the form field groups and the
 * individual fields that those items refer to.
 */
using System.Collections.Generic;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ApiSettings
    {
        public ApiSettings()
        {
            // The lookup starts empty rather than null, so groups can be added or looked up at
            // once; reading a key that is not there through the indexer throws
            // KeyNotFoundException, so use TryGetValue or ContainsKey.
            this.FormFieldGroupItems = new Dictionary<FormFieldGroups, ApiFormFieldGroupItem>();
        }

        /// <summary>
        /// The string settings start null and DefaultPageSize starts at 0; nothing here fills them
        /// in.
        /// </summary>
        public string BaseUrl { get; set; }
        public string TermsAndConditionsUrl { get; set; }
        public int DefaultPageSize { get; set; }
        public string ApiVersion { get; set; }
        public string MerchantVendorName { get; set; }
        public string SagePayGatewayUrl { get; set; }
        public string RegistrationScheme { get; set; }

        public Dictionary<FormFieldGroups, ApiFormFieldGroupItem> FormFieldGroupItems { get; set; }

        /// <summary>
        /// Unknown is declared first, so it has the value 0 and is what an unset FormFieldGroups
        /// holds.
        /// </summary>
        public enum FormFieldGroups
        {
            Unknown,
            Registration,
            Login,
            Verify,
            ChangePin,
            Payment,
            RequestInvite,
            ConfirmRegistration,
            EmergencyContactInfo,
            Delivery,
            Application,
            MemberPreRegister,
            RegisterPendingInvite
        }

        /// <summary>
        /// Members are numbered from 0 in declaration order, so inserting or reordering one shifts
        /// the value of every later member and changes any value stored as a number.
        /// </summary>
        public enum FormFields
        {
            Unknown,
            EmailAddress,
            StudentId,
            DateOfBirth,
            Pin,
            MobileNumber,
            FirstName,
            LastName,
            TermsAndConditions,
            ValidationCode,
            ResendCode,
            Button,
            ReRegister,
            NewPin,
            NewPinRepeat,
            OldPin,
            ChangePIN,
            AddressLine1,
            TownCity,
            Postcode,
            CardNumber,
            ExpiryDate,
            SecurityCode,
            BuyNow,
            NeedHelpButton,
            SubmitButton,
            TryAgainButton,
            InfoTextBox,
            HaveCodeButton,
            ConfirmationMessage,
            Title,
            ConfirmPin,
            Addressee,
            AddressLine2,
            AddressLine3,
            AddressLine4,
            Country,
            ContactEmail,
            ContactName,
            ContactPhone,
            Relationship,
            AppCancel,
            MemberPreRegistrationCode
        }
    }
}
