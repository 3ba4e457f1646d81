/*
 * One choice on a ballot, made up of a candidate id and the preference number given to that
 * candidate.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ElectionSelectedCandidate
    {
        public int CandidateId { get; set; }
        public int Preference { get; set; }
    }
}
