/*
 * One menu entry with its text, its image URL and the content it opens.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class MenuItem
    {

        public MenuContent Content { get; set; }

        public string ImageUrl { get; set; }

        public string Text { get; set; }
    }
}
