/*
 * Holds the text of an election's terms, which ElectionItem can require the voter to accept.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ElectionTerms
    {
        public string Text { get; set; }
    }
}
