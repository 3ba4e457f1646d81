/*
 * Shows the candidates for the post held in Election.Instance, for browsing rather than voting.
 * Init marks the screen busy and loads through GetElectionBallot with isBallot false, which picks
 * the candidate endpoint in ElectionModel. It then maps the result with the server base url and
 * keeps only its Candidates. Choosing a candidate opens its manifesto.
 */
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Extensions;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class ElectionCandidatesViewModel : ViewModelBase
    {
        private readonly IApplicationModel applicationModel;
        private readonly IElectionModel electionModel;
        private IMvxCommand candidateSelectedCommand;
        private ElectionCandidateDto[] candidates;

        public ElectionCandidatesViewModel(ILog log, IAppSettings appSettings, ICache cache, IElectionModel electionModel, IApplicationModel applicationModel)
            : base(log, appSettings, cache)
        {
            this.electionModel = electionModel;
            this.applicationModel = applicationModel;
        }

        /// <summary>
        /// Built on first read and then reused, so bindings always get the same command.
        /// </summary>
        public IMvxCommand CandidateSelectedCommand => candidateSelectedCommand ?? (candidateSelectedCommand = new MvxCommand<ElectionCandidateDto>(ShowManifesto));

        public ElectionCandidateDto[] Candidates
        {
            get { return candidates; }
            set { this.RaiseAndSetIfChanged(ref candidates, value); }
        }

        public async void Init()
        {
            BusyMessage = AppResources.Waiting_General;
            IsBusy = true;
            // Title uses ?. but the ids below do not, so a current election and post must be set
            // before this screen opens.
            Title = Election.Instance.CurrentElectionPost?.Title;
            var settings = await applicationModel.Settings(false);
            var electionBallot = await electionModel.GetElectionBallot(Election.Instance.CurrentElectionItem.Id, Election.Instance.CurrentElectionPost.Id, false);
            Candidates = electionBallot.MapToBallotDto(settings.BaseUrl).Candidates;
            IsBusy = false;
        }

        internal void ShowManifesto(ElectionCandidateDto candidate)
        {
            // Candidates without a manifesto are ignored; otherwise the manifesto screen gets the
            // candidate's id as candidateId.
            if (candidate.HasManifesto)
            {
                ShowViewModel<ElectionManifestoViewModel>(new { candidateId = candidate.Id });
            }
        }
    }
}
