/*
 * A basket line's product type, with flags for whether it can be deleted or updated.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class BasketItemType
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public bool IsDeletable { get; set; }
        public bool IsUpdateable { get; set; }
    }
}
