/*
 * A selectable collection option: its id, name and description.
 */
namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class CollectionOptionDto
    {
        public string Description { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
