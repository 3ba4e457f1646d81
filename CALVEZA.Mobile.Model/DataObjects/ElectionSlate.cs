/*
 * Id and name of a slate, which ElectionCandidateManifesto links to each candidate.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ElectionSlate
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
