/*
 * The ballot for one election post: its type, candidates, number of places and the texts shown
 * with it.
 */
using CALVEZA.Mobile.Model.Enumerations;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ElectionBallot
    {
        public ElectionBallot()
        {
            // Starts empty rather than null, so the fallback ballot from ElectionModel has zero
            // candidates.
            this.Candidates = new ElectionCandidate[0];
        }

        public string AbstentionConfirmationText { get; set; }
        public ElectionBallotType BallotType { get; set; }
        public ElectionCandidate[] Candidates { get; set; }
        public string Description { get; set; }
        public int Id { get; set; }
        public ElectionManifesto ManifestoOptions { get; set; }
        public int Places { get; set; }
        public string Rubric { get; set; }
        public string Title { get; set; }
    }
}
