/*
 * Numeric id and name of an organisation, used by the content and membership records.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class Organisation
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
