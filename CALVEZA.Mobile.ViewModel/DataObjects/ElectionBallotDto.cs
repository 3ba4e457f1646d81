/*
 * Plain data for one ballot: text fields, its ballot type and manifesto view type from the Model
 * enumerations, a place count and an ElectionCandidateDto array. The array is null unless filled.
 */
using CALVEZA.Mobile.Model.Enumerations;

namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class ElectionBallotDto
    {
        public string AbstentionConfirmationText { get; set; }
        public ElectionBallotType BallotType { get; set; }
        public ElectionCandidateDto[] Candidates { get; set; }
        public string Description { get; set; }
        public bool HasManifesto { get; set; }
        public int Id { get; set; }
        public ElectionManifestoViewType ManifestoViewType { get; set; }
        public int Places { get; set; }
        public string Rubric { get; set; }
        public string Title { get; set; }
    }
}
