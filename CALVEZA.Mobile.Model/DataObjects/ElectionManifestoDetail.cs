/*
 * Manifesto content for a candidate, made up of an image string, a slogan and body text.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ElectionManifestoDetail
    {
        public string Image { get; set; }
        public string Slogan { get; set; }
        public string Text { get; set; }
    }
}
