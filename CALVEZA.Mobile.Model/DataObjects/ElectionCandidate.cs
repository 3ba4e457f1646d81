/*
 * One candidate on a ballot: id, name, slogan, image, slate, and a manifesto url alongside the
 * HasManifesto flag and IsRon.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ElectionCandidate
    {
        public bool HasManifesto { get; set; }
        public int Id { get; set; }
        public string ImageUrl { get; set; }
        public bool IsRon { get; set; }
        public string ManifestoUrl { get; set; }
        public string Name { get; set; }
        public ElectionSlate Slate { get; set; }
        public string Slogan { get; set; }
    }
}
