/*
 * Shows the terms of the current election and records whether the user accepts or cancels. Init
 * copies the id, title, terms text and image from Election.Instance.CurrentElectionItem into
 * bindable properties. Accepting sends the stored id to the election model. An empty reply then
 * leads on to the profile screen or the ballot, and a non-empty reply or an exception opens a
 * popup. Cancelling just closes the view.
 */
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;

using Cirrious.MvvmCross.ViewModels;

namespace CALVEZA.Mobile.ViewModel.Core
{
    using System;

    public class ElectionTermsViewModel : ViewModelBase
    {
        private readonly IElectionModel electionModel;

        private IMvxCommand acceptCommand;
        private IMvxCommand cancelCommand;
        /// <summary>
        /// Captured in Init; accept posts this id even if the current election changes afterwards.
        /// </summary>
        private int electionId;
        private string electionImage;
        private string electionTitle;
        private string terms;

        #region Constructor, Properties and Initializers

        public ElectionTermsViewModel(ILog log, IAppSettings appSettings, ICache cache, IElectionModel electionModel)
            : base(log, appSettings, cache)
        {
            this.electionModel = electionModel;
        }

        public string ElectionTitle
        {
            get { return this.electionTitle; }
            set { this.RaiseAndSetIfChanged(ref this.electionTitle, value, () => this.ElectionTitle); }
        }

        public string ElectionTerms
        {
            get { return this.terms; }
            set { this.RaiseAndSetIfChanged(ref this.terms, value, () => this.ElectionTerms); }
        }

        public string ElectionImage
        {
            get { return this.electionImage; }
            set { this.RaiseAndSetIfChanged(ref this.electionImage, value, () => this.ElectionImage); }
        }

        /// <summary>
        /// Plain auto-properties that raise no change notification; Init assigns them from
        /// resources.
        /// </summary>
        public string AcceptCommandTitle { get; set; }

        public string CancelCommandTitle { get; set; }

        public IMvxCommand CancelCommand
        {
            get
            {
                this.cancelCommand = this.cancelCommand ?? new MvxCommand(this.CancelTermsExecuted);
                return this.cancelCommand;
            }
        }

        public IMvxCommand AcceptCommand
        {
            get
            {
                this.acceptCommand = this.acceptCommand ?? new MvxCommand(this.AcceptTermsExecuted);
                return this.acceptCommand;
            }
        }

        #endregion

        #region NavigationMethods

        /// <summary>
        /// Requires Election.Instance.CurrentElectionItem to be set, since its members are read
        /// without a null check.
        /// </summary>
        public void Init()
        {
            this.Title = AppResources.Election_Terms;
            var electionItem = Election.Instance.CurrentElectionItem;

            this.electionId = electionItem.Id;
            this.ElectionTitle = electionItem.Title;
            this.ElectionTerms = electionItem.TermsText;
            this.AcceptCommandTitle = AppResources.Accept;
            this.CancelCommandTitle = AppResources.Cancel;
            this.ElectionImage = electionItem.ImageUrl;
        }

        #endregion

        #region Command Actions

        private void CancelTermsExecuted()
        {
            this.Close(this);
        }

        /// <summary>
        /// Busy is set on entry and cleared after both the normal and the exception path, because
        /// the clearing follows the try/catch.
        /// </summary>
        private async void AcceptTermsExecuted()
        {
            this.IsBusy = true;

            try
            {
                var popupMessage = await this.electionModel.AcceptElectionTerms(this.electionId);

                // An empty reply means the terms were accepted.
                if (string.IsNullOrEmpty(popupMessage))
                {
                    // ReviewedProfile is read from the current item at this moment, not from the
                    // data captured in Init. When it is false, the profile screen opens with
                    // continueToBallot so that its update command goes on to the ballot.
                    if (!Election.Instance.CurrentElectionItem.ReviewedProfile)
                    {
                        this.ShowViewModel<ElectionProfileViewModel>(new { continueToBallot = true });
                    }
                    else
                    {
                        this.ShowViewModel<ElectionBallotViewModel>();
                    }
                }
                else
                {
                    this.ShowViewModel<PopUpViewModel>(new { message = popupMessage });
                }
            }
            catch (Exception)
            {
                // Any exception from the call or from navigation is shown with the generic error
                // text rather than rethrown.
                this.ShowViewModel<PopUpViewModel>(new { message = AppResources.DefaultError });
            }

            this.IsBusy = false;
        }

        #endregion
    }
}
