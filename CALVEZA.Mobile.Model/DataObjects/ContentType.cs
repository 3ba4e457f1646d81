/*
 * Numeric id and display name that identify a kind of content.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ContentType
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
