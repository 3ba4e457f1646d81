/*
 * Result of a ballot submission, made up of a status string and an optional next id that is null
 * when none is given.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ElectionBallotResponse
    {
        public string Status { get; set; }
        public int? NextId { get; set; }
    }
}
