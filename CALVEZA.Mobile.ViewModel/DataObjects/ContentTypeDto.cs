/*
 * Plain data pair of a content-type id and its name.
 */
namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class ContentTypeDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
