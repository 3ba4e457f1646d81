/*
 * A vote card that holds an array of candidate and preference pairs.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ElectionVoteCard
    {
        public ElectionSelectedCandidate[] Preferences { get; set; }
    }
}
