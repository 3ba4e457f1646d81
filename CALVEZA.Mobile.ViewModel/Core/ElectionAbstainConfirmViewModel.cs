/*
 * A confirmation pop-up for abstaining on the current election post. Confirming sends a vote card
 * with no candidate preferences for the election and post held in the shared Election.Instance. It
 * then either moves Election.Instance to the next post the server names and opens its ballot, or
 * opens the post list. Cancelling only closes the pop-up.
 */
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALVEZA.Mobile.ViewModel.Core
{
    /// <summary>
    /// Builds on PopUpViewModel's close behaviour and message, and adds a confirm and a cancel
    /// command, each with its own label.
    /// </summary>
    public class ElectionAbstainConfirmViewModel : PopUpViewModel
    {
        private readonly IElectionModel electionModel;

        public ElectionAbstainConfirmViewModel(ILog log, IAppSettings appSettings, ICache cache, IElectionModel electionModel)
            : base(log, appSettings, cache)
        {
            this.electionModel = electionModel;

            // Labels are set in the constructor so the bound buttons have text before the view
            // appears.
            this.ConfirmCommandLabel = AppResources.Abstain;
            this.CancelCommandLabel = AppResources.Cancel;
        }

        private IMvxCommand confirmCommand;
        public IMvxCommand ConfirmCommand
        {
            // The command is created on first access and then reused, so every binding gets the
            // same instance.
            get { return this.confirmCommand ?? (this.confirmCommand = new MvxCommand(this.ExecuteConfirmCommand)); }
        }

        private string confirmCommandLabel;
        public string ConfirmCommandLabel
        {
            get { return confirmCommandLabel; }
            set { this.RaiseAndSetIfChanged(ref confirmCommandLabel, value); }
        }

        private IMvxCommand cancelCommand;
        public IMvxCommand CancelCommand
        {
            get { return this.cancelCommand ?? (this.cancelCommand = new MvxCommand(this.ExecuteCancelCommand)); }
        }

        private string cancelCommandLabel;
        public string CancelCommandLabel
        {
            get { return this.cancelCommandLabel; }
            set { this.RaiseAndSetIfChanged(ref this.cancelCommandLabel, value); }
        }

        private void ExecuteCancelCommand()
        {
            // Closes this pop-up without sending any vote.
            this.Close(this);
        }

        /// <summary>
        /// The method is async void, so any exception would not reach a caller. Failures are
        /// handled by the catch below, and IsBusy brackets the whole call.
        /// </summary>
        private async void ExecuteConfirmCommand()
        {
            this.IsBusy = true;

            try
            {
                var electionId = Election.Instance.CurrentElectionItem.Id;
                var electionPostId = Election.Instance.CurrentElectionPost.Id;
                // An empty Preferences array sends the vote with no candidate selected.
                var electionVoteCard = new ElectionVoteCard { Preferences = new ElectionSelectedCandidate[0] };

                var responseMessage = await this.electionModel.VoteForElectionPost(electionId, electionPostId, electionVoteCard); 
                // When NextId has a value, the post with that Id in the current election becomes
                // current and its ballot opens. If no post has that Id, the code does not
                // navigate.
                if (responseMessage.NextId.HasValue)
                {
                    var electionPost = Election.Instance.CurrentElectionItem.Posts.FirstOrDefault(p => p.Id == responseMessage.NextId.Value);
                    if (electionPost != null)
                    {
                        Election.Instance.CurrentElectionPost = electionPost;

                        this.ShowViewModel<ElectionBallotViewModel>();
                    }
                }
                else
                {
                    var bundleDictionary = new Dictionary<string, string>();
                    bundleDictionary.Add("NavigationMode", "BackOrInPlace");
                    var bundle = new MvxBundle(bundleDictionary);

                    // The "NavigationMode" entry travels to ElectionPostViewModel as presentation
                    // data in the bundle.
                    this.ShowViewModel<ElectionPostViewModel>(null, bundle);
                }
            }
            catch (Exception ex)
            {
                // The anonymous object's "message" property is matched by name to
                // PopUpViewModel.Init(string message), so the exception text becomes the pop-up's
                // Message.
                this.ShowViewModel<PopUpViewModel>(new { message = ex.Message });
            }

            // Runs after both success and a caught failure, so the busy indicator is always
            // cleared.
            this.IsBusy = false;
        }

    }
}
