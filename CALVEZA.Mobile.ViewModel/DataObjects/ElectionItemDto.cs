/*
 * Plain data for one election in full: text and URLs, poll and status values from the Model
 * enumerations, and its posts as an ElectionPostDto array. It also has flags for a reviewed
 * profile and for terms that need acceptance, beside the terms text.
 */
using CALVEZA.Mobile.Model.Enumerations;

namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class ElectionItemDto
    {
        public string Description { get; set; }
        public string HowToStandUrl { get; set; }
        public int Id { get; set; }
        public string ImageUrl { get; set; }
        public PollingStatus PollStatus { get; set; }
        public ElectionPostDto[] Posts { get; set; }
        public bool ReviewedProfile { get; set; }
        public string StatusMessage { get; set; }
        public ElectionStatusValue StatusValue { get; set; }
        public bool TermsRequireAcceptance { get; set; }
        public string TermsText { get; set; }
        public string Title { get; set; }
        public string VotingCompletionMessage { get; set; }
    }
}
