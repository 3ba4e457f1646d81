/*
 * One post in an election; unlike ElectionBallot, Candidates here is a count, beside Places,
 * title, description and VoterStatus.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ElectionPost
    {
        public int Candidates { get; set; }
        public string Description { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public int Places { get; set; }
        public string Title { get; set; }
        public VoterStatus VoterStatus { get; set; }
    }
}
