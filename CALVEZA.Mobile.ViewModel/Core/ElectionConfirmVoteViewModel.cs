/*
 * Shows the voter's ranked candidates for confirmation in a pop-up and then submits them as a
 * vote. Candidates come from the shared Election singleton and are numbered in the order held
 * there. Confirming builds preferences in that same order and sends them through electionModel. If
 * the response names a next post found in the current election item, the ballot view opens for
 * that post; if it names none, navigation returns to the post view. Any exception raised while
 * building or sending the vote is shown in a pop-up with its message, and cancelling just closes
 * this pop-up.
 */
using System;
using System.Collections.Generic;
using Cirrious.MvvmCross.ViewModels;
using System.Collections.ObjectModel;
using System.Linq;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Common.Resources;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class ElectionConfirmVoteViewModel : PopUpViewModel
    {
        /// <summary>
        /// Set once in the constructor and used only to send the vote card.
        /// </summary>
        private readonly IElectionModel electionModel;

        private IMvxCommand cancelCommand;
        private String cancelCommandLabel;
        private ObservableCollection<ElectionCandidateEditDto> candidates;
        private IMvxCommand confirmCommand;
        private String confirmCommandLabel;

        public ElectionConfirmVoteViewModel(ILog log, IAppSettings appSettings, ICache cache, IElectionModel electionModel)
            : base(log, appSettings, cache)
        {
            this.electionModel = electionModel;

            //Init
            this.ConfirmCommandLabel = AppResources.Confirm_Vote;
            this.CancelCommandLabel = AppResources.Cancel;

            //Read candidates from model
            LoadCandidates();
        }

        public IMvxCommand ConfirmCommand
        {
            // Created on first read and reused after that, so bindings always get the same command
            // instance.
            get { return confirmCommand ?? (confirmCommand = new MvxCommand(ExecuteConfirmCommand)); }
        }

        public String ConfirmCommandLabel
        {
            get { return confirmCommandLabel; }
            set { this.RaiseAndSetIfChanged(ref confirmCommandLabel, value, () => ConfirmCommandLabel); }
        }

        public IMvxCommand CancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = new MvxCommand(ExecuteCancelCommand)); }
        }

        public String CancelCommandLabel
        {
            get { return cancelCommandLabel; }
            set { this.RaiseAndSetIfChanged(ref cancelCommandLabel, value, () => CancelCommandLabel); }
        }

        public ObservableCollection<ElectionCandidateEditDto> Candidates
        {
            get { return candidates; }
            set { this.RaiseAndSetIfChanged(ref candidates, value, () => Candidates); }
        }

        private void LoadCandidates()
        {
            var position = 0;
            // The counter is pre-incremented, so numbering starts at 1: three candidates get
            // positions 1, 2 and 3. These match the preference numbers that ExecuteConfirmCommand
            // sends.
            this.Candidates = new ObservableCollection<ElectionCandidateEditDto>(Election.Instance.Candidates.Select(
                x => new ElectionCandidateEditDto
                {
                    Id = x.Id,
                    Name = x.Name,
                    ImageUrl = x.ImageUrl,
                    Position = ++position,
                    ShowReorderButton = false,
                }
             ));
        }

        private void ExecuteCancelCommand()
        {
            Close(this);
        }

        /// <summary>
        /// Because this method is async void, callers cannot await it, so every failure has to be
        /// caught by the handler inside it.
        /// </summary>
        private async void ExecuteConfirmCommand()
        {
            var position = 0;
            try
            {
                var electionId = Election.Instance.CurrentElectionItem.Id;
                var postId     = Election.Instance.CurrentElectionPost.Id;
                // ToArray fixes the preferences before the await, and the first candidate in the
                // list gets preference 1.
                var voteCard   = new ElectionVoteCard { Preferences = Election.Instance.Candidates.Select(
                    candidate => new ElectionSelectedCandidate
                    {
                       CandidateId = candidate.Id,
                       Preference  = ++position
                    }).ToArray()
                };

                // ConfigureAwait(true) resumes on the captured context, so the ShowViewModel calls
                // that follow run where the command was invoked.
                var responseMessage = await this.electionModel.VoteForElectionPost(electionId, postId, voteCard).ConfigureAwait(true);
                if(responseMessage.NextId.HasValue)
                {
                    // If no post in the current election item has the returned id, nothing is
                    // shown and this pop-up stays open.
                    var nextPost = Election.Instance.CurrentElectionItem.Posts.FirstOrDefault(p => p.Id == responseMessage.NextId);
                    if (nextPost != null)
                    {
                        Election.Instance.CurrentElectionPost = nextPost;
                        ShowViewModel<ElectionBallotViewModel>();
                    }
                }
                else
                {
                    //NavigationMode = BackOrInPlace
                    var navigationMode = new MvxBundle(
                        new Dictionary<string, string> {
                    { "NavigationMode", "BackOrInPlace" }
                });
                    ShowViewModel<ElectionPostViewModel>(null, navigationMode);
                }
            }
            catch (Exception exception)
            {
                // The message reaches the pop-up as a navigation parameter named message.
                this.ShowViewModel<PopUpViewModel>(new { message = exception.Message});
            }
        }
    }
}
