/*
 * A named group of MenuItemDto entries held in an array.
 */
namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class MenuSectionDto
    {
        public MenuItemDto[] Items { get; set; }
        public string Name { get; set; }
    }
}
