/*
 * Full description of one election, with its text, links, posts, polling window, status and terms,
 * plus a flag saying whether the terms must be accepted.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ElectionItem
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string HowToStandUrl { get; set; }

        public string VotingCompletionMessage { get; set; }

        /// <summary>
        /// Posts, Polling, Status and Terms are not initialised, so each starts null until it is
        /// set.
        /// </summary>
        public ElectionPost[] Posts { get; set; }

        public string ImageUrl { get; set; }
        public Polling Polling { get; set; }

        public ElectionStatus Status { get; set; }

        public bool TermsRequireAcceptance { get; set; }

        public ElectionTerms Terms { get; set; }
    }
}
