/*
 * Shows the current post's candidates as an editable ballot that the voter can trim before voting.
 * Init copies Election.Instance.Candidates into Candidates, and the view calls RemoveCandidate as
 * entries are dropped. The cast-vote command has two outcomes. If candidates remain, it writes
 * them back to Election.Instance.Candidates and opens the confirm screen. If none remain, it opens
 * the abstain confirmation with the message Init received. The shared Election.Instance singleton
 * is both the source and the destination of the list, and the commands read Candidates, so Init
 * has to run before they are used.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class ElectionEditBallotViewModel : ViewModelBase
    {
        #region Constructors
        public ElectionEditBallotViewModel(ILog log, IAppSettings appSettings, ICache cache)
            : base(log, appSettings, cache)
        {
            // The title comes from the post chosen earlier and stored on the shared election. If
            // there is no election or no current post, the title stays null.
            Title = Election.Instance?.CurrentElectionPost?.Title;
            ResetCommandLabel = AppResources.Reset_Ballot;
            CastVoteCommandLabel = AppResources.Cast_Vote;
            IntroText = AppResources.Reorder_or_Remove;
        }
        #endregion

        #region Properties

        private string introText;
        public string IntroText
        {
            get { return introText; }
            set { this.RaiseAndSetIfChanged(ref introText, value); }
        }

        private ObservableCollection<ElectionCandidateEditDto> candidates;
        public ObservableCollection<ElectionCandidateEditDto> Candidates
        {
            get { return candidates; }
            set { this.RaiseAndSetIfChanged(ref candidates, value); }
        }

        private string resetCommandLabel;
        public string ResetCommandLabel
        {
            get { return resetCommandLabel; }
            set { this.RaiseAndSetIfChanged(ref resetCommandLabel, value); }
        }

        private IMvxCommand resetCommand;
        public IMvxCommand ResetCommand
        {
            get { return resetCommand ?? (resetCommand = new MvxCommand(ResetCommandExecuted)); }
        }

        private string castVoteCommandLabel;
        public string CastVoteCommandLabel
        {
            get { return castVoteCommandLabel; }
            set { this.RaiseAndSetIfChanged(ref castVoteCommandLabel, value); }
        }

        private IMvxCommand castVoteCommand;
        public IMvxCommand CastVoteCommand
        {
            get { return castVoteCommand ?? (castVoteCommand = new MvxCommand(CastVoteCommandExecuted)); }
        }

        private IMvxCommand showInfoCommand;
        public IMvxCommand ShowInfoCommand
        {
            get { return showInfoCommand ?? (showInfoCommand = new MvxCommand(ShowPostInfo)); }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Builds the list first, then keeps message so that CastVoteCommandExecuted can pass it on
        /// when the ballot ends up empty.
        /// </summary>
        public void Init(string message)
        {
            IsBusy = true;
            BuildCandidateListFromSource();
            abstainMessage = message;
            IsBusy = false;
        }

        /// <summary>
        /// Removes by index in the current list, not by candidate Id. An index outside the list
        /// throws inside the try, is logged and is otherwise ignored, which leaves the list and the
        /// label unchanged. Example: with one candidate left, RemoveAt(0) leaves Count at 0, so the
        /// label switches to Abstain and the cast-vote command then leads to the abstain screen.
        /// </summary>
        public void RemoveCandidate(int position)
        {
            try
            {
                Candidates.RemoveAt(position);
                CastVoteCommandLabel = Candidates.Count > 0 ? AppResources.Cast_Vote : AppResources.Abstain;
            }
            catch (System.Exception ex)
            {
                Log.AppendException(ex, "RemoveCandidate");
            }
        }
        #endregion
        #region Private methods

        private string abstainMessage;

        /// <summary>
        ///     Navigates to the clear ballot view screen when the user decides to reset their ballot
        /// </summary>
        private void ResetCommandExecuted()
        {
            ShowViewModel<ElectionClearBallotViewModel>(new { message = AppResources.Election_Clear_Ballot });
        }

        /// <summary>
        /// Writes the ballot as it now stands back to the shared election before closing, so
        /// whatever reads Election.Instance.Candidates next sees this list.
        /// </summary>
        public void ResetCandidatesAndClose()
        {
            SetCandidates();
            Close(this);
        }

        /// <summary>
        ///     Constructs an observable list of candidates from the available candidates in the source list
        /// </summary>
        private void BuildCandidateListFromSource()
        {
            // Stays empty when there is no election or no candidate list, which gives an empty
            // ballot and the Abstain label.
            var candidateList = new List<ElectionCandidateEditDto>();
            if (Election.Instance?.Candidates != null)
            {
                // AddRange enumerates the Select at once, so counter numbers the candidates 0, 1,
                // 2 and so on in source order. SourceId keeps the source Id alongside Id.
                var counter = 0;
                candidateList.AddRange(
                    Election.Instance.Candidates.Select(
                        electionCandidateDto =>
                            new ElectionCandidateEditDto
                            {
                                Id = electionCandidateDto.Id,
                                Position = counter++,
                                Name = electionCandidateDto.Name,
                                ImageUrl = electionCandidateDto.ImageUrl,
                                SourceId = electionCandidateDto.Id
                            }));
            }

            CastVoteCommandLabel = candidateList.Count > 0 ? AppResources.Cast_Vote : AppResources.Abstain;
            Candidates = new ObservableCollection<ElectionCandidateEditDto>(candidateList);
        }

        private void ShowPostInfo()
        {
            ShowViewModel<ElectionPostInfoViewModel>();
        }

        /// <summary>
        ///     Navigate to the confirm vote screen when the user wants to vote
        /// </summary>
        private void CastVoteCommandExecuted()
        {
            // Count decides between voting and abstaining. With candidates left, the shared list
            // is overwritten first so the confirm screen works from the edited ballot. With none
            // left, the shared list is not touched.
            if (Candidates.Count > 0)
            {
                SetCandidates();
                ShowViewModel<ElectionConfirmVoteViewModel>();
            }
            else
            {
                ShowViewModel<ElectionAbstainConfirmViewModel>(new { message = abstainMessage });
            }
        }

        /// <summary>
        /// Rebuilds ElectionCandidateDto items in the current order of Candidates and replaces
        /// Election.Instance.Candidates with them. Position is copied from each entry as it stands
        /// rather than recomputed from its index. Election.Instance is dereferenced without a
        /// check, so it has to be set here.
        /// </summary>
        private void SetCandidates()
        {
            var candidateList = Candidates.Select(
                candidate =>
                    new ElectionCandidateDto
                    {
                        Id = candidate.Id,
                        Name = candidate.Name,
                        ImageUrl = candidate.ImageUrl,
                        Position = candidate.Position
                    }).ToList();
            Election.Instance.Candidates = candidateList;
        }
        #endregion
    }
}
