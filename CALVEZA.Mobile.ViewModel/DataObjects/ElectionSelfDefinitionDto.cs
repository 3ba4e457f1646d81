/*
 * Plain data: an id, a name and an IsMember flag.
 */
namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class ElectionSelfDefinitionDto
    {
        public int Id { get; set; }
        public bool IsMember { get; set; }
        public string Name { get; set; }
    }
}
