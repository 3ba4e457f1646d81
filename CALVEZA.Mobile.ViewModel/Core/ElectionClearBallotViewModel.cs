/*
 * Pop-up that confirms clearing the ballot. Cancel closes only the pop-up, while Confirm swaps
 * Election.Instance.Candidates for a new empty list and returns to the ballot screen. Both button
 * labels come from AppResources.
 */
using System.Collections.Generic;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class ElectionClearBallotViewModel : PopUpViewModel
    {
        private IMvxCommand cancelCommand;
        private IMvxCommand confirmCommand;

        public ElectionClearBallotViewModel(ILog log, IAppSettings appSettings, ICache cache)
            : base(log, appSettings, cache)
        {
        }

        /// <summary>
        /// Closing leaves the chosen candidates as they were.
        /// </summary>
        public IMvxCommand CancelCommand => cancelCommand ?? (cancelCommand = new MvxCommand(() => Close(this)));

        public string CancelCommandLabel => AppResources.Cancel;

        public IMvxCommand ConfirmCommand => confirmCommand ?? (confirmCommand = new MvxCommand(ExecuteConfirmCommand));

        public string ConfirmCommandLabel => AppResources.Reset_Ballot;

        private void ExecuteConfirmCommand()
        {
            // ElectionBallotViewModel reads Election.Instance.Candidates afresh each time, so it
            // sees the new empty list.
            Election.Instance.Candidates = new List<ElectionCandidateDto>();
            // back to the ballot: the edit screen and this one are gone
            ShowViewModel<ElectionBallotViewModel>(null, new MvxBundle(new Dictionary<string, string> { { "NavigationMode", "BackOrInPlace" } }));
        }
    }
}
