/*
 * Drives the emergency-contact step of basket checkout. Init loads the basket agreements and the
 * app settings, takes field labels and hints from the EmergencyContactInfo form field group, and
 * prefills the four contact values from the loaded data. Every change to name, relationship,
 * number or email recomputes whether Continue is enabled, which needs all four to be non-empty.
 * Continue validates the form and submits the contact details together with the agreements and
 * transaction id. It then either moves to the next step or shows the returned message in a pop-up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.Messages;
using CALVEZA.Mobile.ViewModel.Validation;
using static CALVEZA.Mobile.Model.DataObjects.ApiSettings;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class BasketNextOfKinViewModel : BasketViewModel
    {
        private readonly IApplicationModel applicationModel;
        private readonly IBasketModel basketModel;

        /// <summary>
        /// Read by the continue command's can-execute predicate. Change it only through
        /// CommandRaiseCanExecuteChanged so the command is told to requery.
        /// </summary>
        private bool canExecuteContinueCommand;
        private IMvxCommand continueCommand;

        private string email;
        private string emailHint;
        private string emailLabel;

        private string introText;

        private string name;
        private string nameHint;
        private string nameLabel;

        private string number;
        private string numberHint;
        private string numberLabel;

        private string relationship;
        private string relationshipHint;
        private string relationshipLabel;

        /// <summary>
        /// Taken from the loaded agreements and sent back unchanged on submit.
        /// </summary>
        private string transactionId;
        /// <summary>
        /// Holds the loaded agreements plus one added next-of-kin entry; ToDataObject maps these
        /// into the submission.
        /// </summary>
        private IList<Agreement> agreements;

        public BasketNextOfKinViewModel(
            ILog log,
            IAppSettings appSettings,
            ICache cache,
            IBasketModel basketModel,
            IApplicationModel applicationModel,
            IMvxMessenger messenger)
            : base(log, appSettings, cache, basketModel, messenger)
        {
            this.basketModel = basketModel;
            this.applicationModel = applicationModel;
        }

        public string CheckoutButtonLabel
        {
            get { return "Proceed to Checkout"; }
        }

        public IMvxCommand ContinueCommand
        {
            get
            {
                // The predicate reads the field each time it is queried, so a new value reaches
                // the view only after RaiseCanExecuteChanged.
                return continueCommand ??
                       (continueCommand = new MvxCommand(ExecuteContinueCommand, () => canExecuteContinueCommand));
            }
        }

        public string Email
        {
            get { return email; }
            set
            {
                this.RaiseAndSetIfChanged(ref email, value);
                // Each of the four input setters re-evaluates Continue after storing the value,
                // including the assignments made by Init.
                CanExecuteContinueCommand();
            }
        }

        public string EmailHint
        {
            get { return emailHint; }
            set { this.RaiseAndSetIfChanged(ref emailHint, value); }
        }

        public string EmailLabel
        {
            get { return emailLabel; }
            set { this.RaiseAndSetIfChanged(ref emailLabel, value); }
        }

        public string IntroText
        {
            get { return introText; }
            set { this.RaiseAndSetIfChanged(ref introText, value); }
        }

        public string Name
        {
            get { return name; }
            set
            {
                this.RaiseAndSetIfChanged(ref name, value);
                CanExecuteContinueCommand();
            }
        }

        public string NameHint
        {
            get { return nameHint; }
            set { this.RaiseAndSetIfChanged(ref nameHint, value); }
        }

        public string NameLabel
        {
            get { return nameLabel; }
            set { this.RaiseAndSetIfChanged(ref nameLabel, value); }
        }

        public string Number
        {
            get { return number; }
            set
            {
                this.RaiseAndSetIfChanged(ref number, value);
                CanExecuteContinueCommand();
            }
        }

        public string NumberHint
        {
            get { return numberHint; }
            set { this.RaiseAndSetIfChanged(ref numberHint, value); }
        }

        public string NumberLabel
        {
            get { return numberLabel; }
            set { this.RaiseAndSetIfChanged(ref numberLabel, value); }
        }

        public string Relationship
        {
            get { return relationship; }
            set
            {
                this.RaiseAndSetIfChanged(ref relationship, value);
                CanExecuteContinueCommand();
            }
        }

        public string RelationshipHint
        {
            get { return relationshipHint; }
            set { this.RaiseAndSetIfChanged(ref relationshipHint, value); }
        }

        public string RelationshipLabel
        {
            get { return relationshipLabel; }
            set { this.RaiseAndSetIfChanged(ref relationshipLabel, value); }
        }

        public async void Init()
        {
            IsBusy = true;
            // The agreements load and the settings load run one after the other, not in parallel.
            var basketAgreement = await basketModel.LoadBasketAgreements();
            var settings = await applicationModel.Settings(false);

            agreements = basketAgreement.Agreements;
            // Appends to the list returned by the load, so the submission carries a next-of-kin
            // agreement alongside the loaded ones.
            agreements.Add(new Agreement { SubmissionId = (int)SubmissionIds.NextOfKin });

            var formFieldItems = GetFields(settings.FormFieldGroupItems, FormFieldGroups.EmergencyContactInfo);

            Title = basketAgreement.EmergencyContactInfo.Title;
            transactionId = basketAgreement.TransactionId;
            IntroText = basketAgreement.EmergencyContactInfo.Text;

            NameLabel = GetFieldLabel(formFieldItems, FormFields.ContactName);
            NameHint = GetFieldHint(formFieldItems, FormFields.ContactName);
            // Assigning the prefilled values through the setters means a fully prefilled contact
            // enables Continue by the time Init finishes.
            Name = basketAgreement.EmergencyContactInfo.Name;

            RelationshipLabel = GetFieldLabel(formFieldItems, FormFields.Relationship);
            RelationshipHint = GetFieldHint(formFieldItems, FormFields.Relationship);
            Relationship = basketAgreement.EmergencyContactInfo.Relationship;

            NumberLabel = GetFieldLabel(formFieldItems, FormFields.ContactPhone);
            NumberHint = GetFieldHint(formFieldItems, FormFields.ContactPhone);
            Number = basketAgreement.EmergencyContactInfo.PhoneNumber;

            EmailLabel = GetFieldLabel(formFieldItems, FormFields.ContactEmail);
            EmailHint = GetFieldHint(formFieldItems, FormFields.ContactEmail);
            Email = basketAgreement.EmergencyContactInfo.EmailAddress;

            IsBusy = false;
        }

        /// <summary>
        /// Continue is allowed only when name, relationship, number and email are all non-empty,
        /// and whitespace counts as non-empty. For example, a name of "A" with an empty
        /// relationship gives false. The result is pushed to the command and also returned.
        /// </summary>
        internal bool CanExecuteContinueCommand()
        {
            var enabled = !string.IsNullOrEmpty(Name);

            if (string.IsNullOrEmpty(Relationship))
            {
                enabled = false;
            }

            if (string.IsNullOrEmpty(Number))
            {
                enabled = false;
            }
            if (string.IsNullOrEmpty(Email))
            {
                enabled = false;
            }

            CommandRaiseCanExecuteChanged(enabled);

            return enabled;
        }

        internal void CommandRaiseCanExecuteChanged(bool canExecute)
        {
            // Skipping unchanged values avoids raising CanExecuteChanged on every keystroke that
            // leaves the state the same.
            if (canExecuteContinueCommand == canExecute)
            {
                return;
            }

            canExecuteContinueCommand = canExecute;

            // Reading ContinueCommand creates the command if no binding has done so yet.
            ContinueCommand.RaiseCanExecuteChanged();
        }

        internal async void ExecuteContinueCommand()
        {
            BusyMessage = AppResources.Waiting_General;
            IsBusy = true;
            // Disabled first so repeated taps cannot start a second submission while this one is
            // running.
            CommandRaiseCanExecuteChanged(false);

            // On validation failure the errors are added, the button is re-enabled and nothing is
            // submitted.
            var result = ValidationController.Validate(this);
            if (!result.IsValid)
            {
                AddError(result);
                CommandRaiseCanExecuteChanged(true);
                IsBusy = false;
                return;
            }

            // Any exception from the submission or the navigation that follows is logged and
            // replaced by a generic error pop-up.
            try
            {
                var response = await basketModel.SubmitAgreements(ToDataObject());

                if (response.SubmissionRequirementStatus.Status == SubmissionRequirementStatus.Complete)
                {
                    ShowNextViewModel(false, true, false);
                }
                else
                {
                    var message = response.SubmissionRequirementStatus.Message;
                    // The returned message is passed to the pop-up as a navigation parameter named
                    // message.
                    ShowViewModel<BasketPopUpViewModel>(new { message });
                }
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "ExecuteContinueCommand");
                ShowViewModel<BasketPopUpViewModel>(new { message = AppResources.DefaultError });
            }

            // Reached after success, an incomplete status or a caught exception, so the button and
            // busy state are restored on each of those paths.
            CommandRaiseCanExecuteChanged(true);
            IsBusy = false;
        }

        /// <summary>
        /// Builds the submission from the current inputs. Each stored agreement becomes a new
        /// Agreement whose Id is its SubmissionId. For example, two loaded agreements with
        /// SubmissionId 3 and 7 plus the next-of-kin entry yield three agreements with Id 3, 7 and
        /// the next-of-kin id. If Init has not set the list, Agreements is null.
        /// </summary>
        private BasketAgreement ToDataObject()
        {
            return new BasketAgreement
            {
                EmergencyContactInfo = new EmergencyContactInfo
                {
                    Name = Name,
                    Relationship = Relationship,
                    PhoneNumber = Number,
                    EmailAddress = Email
                },
                Agreements = agreements?.Select(x => new Agreement { Id = x.SubmissionId }).ToList(),
                TransactionId = transactionId
            };
        }
    }
}
