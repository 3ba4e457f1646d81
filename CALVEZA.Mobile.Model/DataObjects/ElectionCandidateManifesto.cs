/*
 * One election candidate with id, name, slate, post and manifesto detail; the property
 * initialisers create the three nested objects, so they start non-null with empty fields.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ElectionCandidateManifesto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public ElectionSlate Slate { get; set; } = new ElectionSlate();
        public ElectionPost Post { get; set; } = new ElectionPost();
        public ElectionManifestoDetail Manifesto { get; set; } = new ElectionManifestoDetail();
    }
}
