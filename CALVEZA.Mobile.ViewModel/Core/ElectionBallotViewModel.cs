/*
 * Drives voting on one post, using the election and post held in Election.Instance. Init empties
 * the shared candidate list, loads the ballot for that election and post, and maps it with the
 * server base url. Each chosen candidate is appended to Election.Instance.Candidates in preference
 * order, and SelectedCandidates is rebuilt from that list. Casting then goes to the confirm
 * screen, or to the abstain confirmation when nothing is chosen. Other screens, such as the
 * clear-ballot pop-up, change the same shared list.
 */
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.Model.Enumerations;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Extensions;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class ElectionBallotViewModel : ViewModelBase
    {
        private readonly IApplicationModel applicationModel;
        private readonly IElectionModel electionModel;
        private IMvxCommand abstainCommand;
        private ElectionBallotDto ballot;
        private IMvxCommand candidateSelectedCommand;
        private IMvxCommand castVoteCommand;
        private IMvxCommand editBallotCommand;
        private IList<SelectedCandidateViewModel> selectedCandidates;

        public ElectionBallotViewModel(ILog log, IAppSettings appSettings, ICache cache, IElectionModel electionModel, IApplicationModel applicationModel)
            : base(log, appSettings, cache)
        {
            this.electionModel = electionModel;
            this.applicationModel = applicationModel;
        }

        /// <summary>
        /// Ballot?. gives a null message if the ballot has not loaded yet; the edit command passes
        /// the same text.
        /// </summary>
        public IMvxCommand AbstainCommand => abstainCommand ?? (abstainCommand = new MvxCommand(
            () => ShowViewModel<ElectionAbstainConfirmViewModel>(new { message = Ballot?.AbstentionConfirmationText })));

        public ElectionBallotDto Ballot
        {
            get { return ballot; }
            set { this.RaiseAndSetIfChanged(ref ballot, value); }
        }

        public IMvxCommand CandidateSelectedCommand => candidateSelectedCommand ?? (candidateSelectedCommand = new MvxCommand<ElectionCandidateDto>(SelectCandidate));

        public IMvxCommand CastVoteCommand => castVoteCommand ?? (castVoteCommand = new MvxCommand(CastVote));

        public IMvxCommand EditBallotCommand => editBallotCommand ?? (editBallotCommand = new MvxCommand(
            () => ShowViewModel<ElectionEditBallotViewModel>(new { message = Ballot?.AbstentionConfirmationText })));

        public IList<SelectedCandidateViewModel> SelectedCandidates
        {
            get { return selectedCandidates; }
            set { this.RaiseAndSetIfChanged(ref selectedCandidates, value); }
        }

        public async void Init()
        {
            BusyMessage = AppResources.Waiting_General;
            IsBusy = true;
            Title = Election.Instance.CurrentElectionPost?.Title;
            // Each visit starts with no choices, and that empty list is shown before the ballot
            // arrives.
            Election.Instance.Candidates = new List<ElectionCandidateDto>();
            ShowSelectedCandidates();
            var settings = await applicationModel.Settings(false);
            // true asks for the ballot rather than the candidate list; a failed call comes back as
            // a ballot with no candidates.
            var electionBallot = await electionModel.GetElectionBallot(Election.Instance.CurrentElectionItem.Id, Election.Instance.CurrentElectionPost.Id, true);
            Ballot = electionBallot.MapToBallotDto(settings.BaseUrl);
            IsBusy = false;
        }

        internal void SelectCandidate(ElectionCandidateDto candidate)
        {
            var candidates = Election.Instance.Candidates;
            // Ignores a repeat pick, and on an Fptp ballot ignores any pick once Places are
            // filled: with Places 1 and one pick made, the next tap does nothing. Other ballot
            // types get no cap here.
            if (candidates.Any(c => c.Id == candidate.Id) || (Ballot.BallotType == ElectionBallotType.Fptp && candidates.Count >= Ballot.Places))
            {
                return;
            }
            // Positions are 1-based and follow tap order, so the third pick gets 3.
            candidate.Position = candidates.Count + 1;
            candidates.Add(candidate);
            ShowSelectedCandidates();
        }

        private void CastVote()
        {
            if (Election.Instance.Candidates.Count > 0)
            {
                ShowViewModel<ElectionConfirmVoteViewModel>();
            }
            else
            {
                // Casting with no choice counts as abstaining.
                AbstainCommand.Execute(null);
            }
        }

        public void ShowSelectedCandidates()
        {
            // A new list is built each time, so the setter gets a different reference even when
            // the entries match.
            SelectedCandidates = Election.Instance.Candidates.Select(c => new SelectedCandidateViewModel
            {
                ImageUrl = c.ImageUrl,
                Name = c.Name,
                PositionString = c.Position.ToString()
            }).ToList();
        }
    }
}
