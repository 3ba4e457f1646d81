/*
 * A featured content item and an array of further items; neither is initialised, so both start
 * null.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class HomeContent
    {
        public ContentListItem[] Content { get; set; }
        public ContentListItem FeaturedContent { get; set; }
    }
}
