namespace CALVEZA.Mobile.ViewModel.Core
{
    using System.Collections.Generic;
    using DataObjects;

    /// <summary>
    /// The vote in progress: the election, the post being voted on and the candidates chosen in order of preference.
    /// </summary>
    public class Election
    {
        /// <summary>
        /// This single shared instance carries the vote across screens. It keeps its state until a
        /// screen resets it; ElectionBallotViewModel.Init resets Candidates.
        /// </summary>
        public static Election Instance { get; } = new Election();

        public List<ElectionCandidateDto> Candidates { get; set; } = new List<ElectionCandidateDto>();

        public ElectionItemDto CurrentElectionItem { get; set; }

        public ElectionPostDto CurrentElectionPost { get; set; }
    }
}
