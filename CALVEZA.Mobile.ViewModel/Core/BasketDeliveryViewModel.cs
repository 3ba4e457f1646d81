/*
 * Drives the delivery address form in the basket flow. Init loads the basket fulfilment, app
 * settings and country list, then fills each field's label and hint from the Delivery form-field
 * group. It pre-fills the field values from any delivery information already stored on the
 * fulfilment. The bound properties then hold the shopper's edits. DeliverCommand turns them into a
 * delivery fulfilment carrying the transaction id kept from Init, submits it, and opens the
 * delivery options step when the model returns a result.
 */
using System.Collections.Generic;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.Common.Cache;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class BasketDeliveryViewModel : ViewModelBase
    {
        readonly IApplicationModel applicationModel;
        readonly IBasketModel basketModel;
        string addressLine1;
        string addressLine1Hint;
        string addressLine1Label;
        string addressLine2;
        string addressLine2Hint;
        string addressLine2Label;
        string addressLine3;
        string addressLine3Hint;
        string addressLine3Label;
        /// <summary>
        /// Selected country; Init picks it from the loaded list by code, and only its Code is
        /// submitted.
        /// </summary>
        Country country;
        string countryHint;
        string countryLabel;
        List<Country> countryOptions;
        IMvxCommand deliverCommand;
        string name;
        string nameHint;
        string nameLabel;
        string postcode;
        string postcodeHint;
        string postcodeLabel;
        /// <summary>
        /// Transaction id taken from the fulfilment loaded in Init and echoed back in each
        /// submitted fulfilment.
        /// </summary>
        string transactionId;


        public BasketDeliveryViewModel(ILog log, IAppSettings appSettings, ICache cache, IApplicationModel applicationModel, IBasketModel basketModel)
            : base(log, appSettings, cache)
        {
            this.applicationModel = applicationModel;
            this.basketModel = basketModel;
            Title = AppResources.Delivery;
        }

        /// <summary>
        /// Each form field has a value property plus Label and Hint properties; values follow the
        /// shopper's edits, while labels and hints are set once in Init. Every setter goes through
        /// RaiseAndSetIfChanged so bound views are notified.
        /// </summary>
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

        public string AddressLine2
        {
            get { return addressLine2; }
            set { this.RaiseAndSetIfChanged(ref addressLine2, value, () => AddressLine2); }
        }

        public string AddressLine2Hint
        {
            get { return addressLine2Hint; }
            set { this.RaiseAndSetIfChanged(ref addressLine2Hint, value, () => AddressLine2Hint); }
        }

        public string AddressLine2Label
        {
            get { return addressLine2Label; }
            set { this.RaiseAndSetIfChanged(ref addressLine2Label, value, () => AddressLine2Label); }
        }

        public string AddressLine3
        {
            get { return addressLine3; }
            set { this.RaiseAndSetIfChanged(ref addressLine3, value, () => AddressLine3); }
        }

        public string AddressLine3Hint
        {
            get { return addressLine3Hint; }
            set { this.RaiseAndSetIfChanged(ref addressLine3Hint, value, () => AddressLine3Hint); }
        }

        public string AddressLine3Label
        {
            get { return addressLine3Label; }
            set { this.RaiseAndSetIfChanged(ref addressLine3Label, value, () => AddressLine3Label); }
        }

        public Country Country
        {
            get { return country; }
            set { this.RaiseAndSetIfChanged(ref country, value, () => Country); }
        }

        public string CountryHint
        {
            get { return countryHint; }
            set { this.RaiseAndSetIfChanged(ref countryHint, value, () => CountryHint); }
        }

        public string CountryLabel
        {
            get { return countryLabel; }
            set { this.RaiseAndSetIfChanged(ref countryLabel, value, () => CountryLabel); }
        }

        public List<Country> CountryOptions
        {
            get { return countryOptions; }
            set { this.RaiseAndSetIfChanged(ref countryOptions, value, () => CountryOptions); }
        }

        /// <summary>
        /// Fixed resource strings, unlike the field labels, which come from settings.
        /// </summary>
        public string DeliverButtonLabel
        {
            get { return AppResources.Proceed_To_Checkout; }
        }

        public IMvxCommand DeliverCommand
        {
            get { return deliverCommand ?? (deliverCommand = new MvxCommand(ExecuteDeliverCommand)); }
        }

        public string IntroText
        {
            get { return AppResources.Delivery_Details; }
        }

        public string Name
        {
            get { return name; }
            set { this.RaiseAndSetIfChanged(ref name, value, () => Name); }
        }

        public string NameHint
        {
            get { return nameHint; }
            set { this.RaiseAndSetIfChanged(ref nameHint, value, () => NameHint); }
        }

        public string NameLabel
        {
            get { return nameLabel; }
            set { this.RaiseAndSetIfChanged(ref nameLabel, value, () => NameLabel); }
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

        public async void Init()
        {
            IsBusy = true;

            // The fulfilment supplies both the transaction id and any delivery details already
            // saved for this basket.
            var basketFulfilment = await basketModel.LoadBasketFulfilment();

            transactionId = basketFulfilment.TransactionId;

            var settings = await applicationModel.Settings(false);

            var countries = await applicationModel.Countries(false);
            // The options list is assigned before Country is chosen below, so the selected item is
            // already in the bound list.
            CountryOptions = countries;

            // Only the Delivery group's field definitions feed the labels and hints below.
            var fields = GetFields(settings.FormFieldGroupItems, ApiSettings.FormFieldGroups.Delivery);

            NameLabel = GetFieldLabel(fields, ApiSettings.FormFields.Addressee);
            NameHint = GetFieldHint(fields, ApiSettings.FormFields.Addressee);
            // Null-conditional access leaves a field null when the fulfilment has no delivery
            // information or address yet, so a first visit shows an empty form.
            Name = basketFulfilment.DeliveryInformation?.Addressee;

            AddressLine1Label = GetFieldLabel(fields, ApiSettings.FormFields.AddressLine1);
            AddressLine1Hint = GetFieldHint(fields, ApiSettings.FormFields.AddressLine1);
            AddressLine1 = basketFulfilment.DeliveryInformation?.Address?.Line1;

            AddressLine2Label = GetFieldLabel(fields, ApiSettings.FormFields.AddressLine2);
            AddressLine2Hint = GetFieldHint(fields, ApiSettings.FormFields.AddressLine2);
            AddressLine2 = basketFulfilment.DeliveryInformation?.Address?.Line2;

            AddressLine3Label = GetFieldLabel(fields, ApiSettings.FormFields.AddressLine3);
            AddressLine3Hint = GetFieldHint(fields, ApiSettings.FormFields.AddressLine3);
            AddressLine3 = basketFulfilment.DeliveryInformation?.Address?.Line3;

            PostcodeLabel = GetFieldLabel(fields, ApiSettings.FormFields.Postcode);
            PostcodeHint = GetFieldHint(fields, ApiSettings.FormFields.Postcode);
            Postcode = basketFulfilment.DeliveryInformation?.Address?.Postcode;

            CountryLabel = GetFieldLabel(fields, ApiSettings.FormFields.Country);
            CountryHint = GetFieldHint(fields, ApiSettings.FormFields.Country);

            // The stored address holds only a country code, so it is matched against the loaded
            // list to get the Country object for the picker.
            var countryCode = basketFulfilment.DeliveryInformation?.Address?.CountryCode;

            // The first country whose Code equals the stored code wins, and the loop stops there;
            // with no match Country keeps its previous value, which is null on first load. For
            // example, a stored code matching the third entry selects that third entry.
            foreach (var item in countries)
            {
                if (item.Code == countryCode)
                {
                    Country = item;
                    break;
                }
            }

            IsBusy = false;
        }

        async void ExecuteDeliverCommand()
        {
            IsBusy = true;

            // Sends the form as it stands, with no field checks here. A null result keeps the
            // shopper on the form. Any other result opens the delivery options step, which loads
            // the fulfilment again itself.
            var result = await basketModel.SubmitDeliveryInformation(CreateDeliveryDto());

            if (result != null)
            {
                ShowViewModel<BasketDeliveryOptionsViewModel>();
            }

            IsBusy = false;
        }

        /// <summary>
        /// SelectedOption marks this as a delivery fulfilment. Country?.Code sends a null country
        /// code when no country is chosen, and the other fields go as bound, so unset ones are sent
        /// as null.
        /// </summary>
        BasketFulfilment CreateDeliveryDto()
        {
            return new BasketFulfilment
            {
                TransactionId = transactionId,
                SelectedOption = (int) FulfilmentSelectedOption.Delivery,
                DeliveryInformation = new DeliveryInformation
                {
                    Addressee = Name,
                    Address = new Address
                    {
                        Line1 = AddressLine1,
                        Line2 = AddressLine2,
                        Line3 = AddressLine3,
                        Postcode = Postcode,
                        CountryCode = Country?.Code,
                    }
                }
            };
        }
    }
}
