/*
 * Plain data for one candidate: id, name, image and manifesto URLs, position, slate, slogan, a
 * HasManifesto flag and an IsRon flag.
 */
namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class ElectionCandidateDto
    {
        public bool HasManifesto { get; set; }
        public int Id { get; set; }
        public string ImageUrl { get; set; }
        public bool IsRon { get; set; }
        public string ManifestoUrl { get; set; }
        public string Name { get; set; }
        public int Position { get; set; }
        public string Slate { get; set; }
        public string Slogan { get; set; }
    }
}
