/*
 * Walks the user through a basket's agreements one at a time, then either opens the next-of-kin
 * screen or submits the agreements. Init loads the agreements, maps them to DTOs and shows the
 * first one. Each Accept marks the shown agreement as no longer requiring agreement, moves
 * activeTerms along the list and refreshes the bound title, text and confirmation. Once no
 * agreement is left, the emergency-contact flag captured in Init decides between navigating onward
 * and submitting.
 */
#region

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
using CALVEZA.Mobile.ViewModel.Extensions;
using IAppSettings = CALVEZA.Mobile.Model.DataObjects.IAppSettings;

#endregion

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class BasketAgreementsViewModel : BasketViewModel
    {
        /// <summary>
        /// Kept alongside the base class copy so this class can load and submit agreements itself.
        /// </summary>
        readonly IBasketModel basketModel;
        IMvxCommand acceptCommand;
        string agreementTitle;
        IMvxCommand cancelCommand;
        string confirmationText;
        string termsText;
        /// <summary>
        /// The agreement currently on screen. It is null before Init has loaded anything, when the
        /// list is empty, and after the last agreement has been passed.
        /// </summary>
        DataObjects.AgreementDto activeTerms;
        /// <summary>
        /// Set in Init from the loaded data. At the end of the list, true sends the user to
        /// BasketNextOfKinViewModel instead of submitting here.
        /// </summary>
        bool hasEmergencyContactInfo;

        public BasketAgreementsViewModel(ILog log, IAppSettings appSettings, ICache cache, IBasketModel basketModel, IMvxMessenger messenger)
            : base(log, appSettings, cache, basketModel, messenger)
        {
            this.basketModel = basketModel;

            Title = AppResources.Agreements;
        }

        public IMvxCommand AcceptCommand
        {
            get
            {
                // Created on first read and cached, so every binding receives the same command
                // instance.
                return acceptCommand
                       ?? (acceptCommand = new MvxCommand(AcceptTermsExecuted));
            }
        }

        public string AcceptCommandTitle
        {
            get
            {
                return AppResources.Accept;
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification. It holds the mapped agreements in the
        /// order the model returned them and stays null until Init succeeds.
        /// </summary>
        public List<DataObjects.AgreementDto> Agreements { get; set; }

        public string AgreementTitle
        {
            get
            {
                return agreementTitle;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref agreementTitle, value, () => AgreementTitle);
            }
        }

        public IMvxCommand CancelCommand
        {
            get
            {
                return cancelCommand
                       ?? (cancelCommand = new MvxCommand(CancelTermsExecuted));
            }
        }

        public string CancelCommandTitle
        {
            get
            {
                return AppResources.Cancel;
            }
        }

        public string ConfirmationText
        {
            get
            {
                return confirmationText;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref confirmationText, value, () => ConfirmationText);
            }
        }

        public string TermsText
        {
            get
            {
                return termsText;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref termsText, value, () => TermsText);
            }
        }

        /// <summary>
        /// Because this is async void, callers cannot await it, and IsBusy is the only sign that it
        /// has finished. Any exception from loading or mapping is logged and swallowed, fields
        /// already set keep their values, and IsBusy is still cleared afterwards.
        /// </summary>
        public async void Init()
        {
            BusyMessage = AppResources.Waiting_General;
            IsBusy = true;

            try
            {
                BasketAgreement termsAndConditions = await basketModel.LoadBasketAgreements();
                hasEmergencyContactInfo = termsAndConditions.EmergencyContactInfo != null;
                Agreements = termsAndConditions.Agreements.Select(x => x.MapToDto()).ToList();
                // On an empty list FirstOrDefault gives null, so nothing is shown and the first
                // Accept goes straight to the end-of-list branches.
                activeTerms = Agreements?.FirstOrDefault();

                if (activeTerms != null)
                {
                    AgreementTitle = activeTerms.Title;
                    TermsText = activeTerms.Text;
                    ConfirmationText = activeTerms.ConfirmationText;
                }
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "Init");
            }

            IsBusy = false;
        }

        async void AcceptTermsExecuted()
        {
            IsBusy = true;

            if (activeTerms != null)
            {
                // This changes the DTO object inside Agreements, so the list itself records which
                // agreements have been accepted.
                activeTerms.RequiresAgreement = false;
            }

            // The branches below treat a null result as the end of the agreement list.
            activeTerms = Agreements?.NextOf(activeTerms);

            if (activeTerms != null)
            {
                AgreementTitle = activeTerms.Title;
                TermsText = activeTerms.Text;
                ConfirmationText = activeTerms.ConfirmationText;
            }
            else if (hasEmergencyContactInfo)
            {
                ShowViewModel<BasketNextOfKinViewModel>();
            }
            else
            {
                try
                {
                    // The request carries only each agreement's SubmissionId and the transaction
                    // id. The RequiresAgreement flags are not included.
                    SubmissionStatus status = await basketModel.SubmitAgreements(ToDataObject());

                    // Only a Complete requirement status moves the flow forward. A null status or
                    // any other value shows a popup with the server message, which may itself be
                    // null.
                    if (status != null && status.SubmissionRequirementStatus?.Status == SubmissionRequirementStatus.Complete)
                    {
                        ShowNextViewModel(false, true, false);
                    }
                    else
                    {
                        string messageText = status?.SubmissionRequirementStatus?.Message;
                        ShowViewModel<BasketPopUpViewModel>(new {message = messageText});
                    }
                }
                catch (Exception ex)
                {
                    Log.AppendException(ex, "AcceptTermsExecuted");
                    // Any failure while submitting is logged and replaced by the generic error
                    // text, so the user always gets a popup.
                    ShowViewModel<BasketPopUpViewModel>(new {message = AppResources.DefaultError});
                }
            }

            // Cleared on every branch. The next-of-kin branch awaits nothing, so for that branch
            // IsBusy is set and cleared almost at once.
            IsBusy = false;
        }

        BasketAgreement ToDataObject()
        {
            // Sends every agreement in the list, whether or not the user has reached it, together
            // with TransactionId from the base class.
            return new BasketAgreement
                   {
                       Agreements = Agreements.Select(x => new Agreement { Id = x.SubmissionId }).ToList(),
                       TransactionId = TransactionId
                   };
        }

        void CancelTermsExecuted()
        {
            // Closes the screen without submitting. Accepted flags exist only on the in-memory
            // DTOs.
            Close(this);
        }
    }
}
