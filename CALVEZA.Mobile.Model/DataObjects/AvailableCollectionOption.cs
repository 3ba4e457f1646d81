/*
 * One collection option offered for a basket's fulfilment, identified by Id.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class AvailableCollectionOption
    {
        public string Description { get; set; }

        public int Id { get; set; }

        public string Name { get; set; }
    }
}
