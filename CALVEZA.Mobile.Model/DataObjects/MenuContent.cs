/*
 * What a menu item leads to, made up of a content type and its parameters; the constructor starts
 * these as an empty ContentType and a zero-length array.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class MenuContent
    {
        public MenuContent()
        {
            this.ContentType = new ContentType();
            this.Parameters = new MenuParameter[0];
        }

        public ContentType ContentType { get; set; }

        public MenuParameter[] Parameters { get; set; }
    }
}
