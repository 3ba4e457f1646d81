/*
 * Plain data for a candidate: id, image URL, name, position, a ShowReorderButton flag and a
 * SourceId.
 */
namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class ElectionCandidateEditDto
    {
        public int Id { get; set; }
        public string ImageUrl { get; set; }
        public string Name { get; set; }
        public int Position { get; set; }
        public bool ShowReorderButton { get; set; }
        public int SourceId { get; set; }
    }
}
