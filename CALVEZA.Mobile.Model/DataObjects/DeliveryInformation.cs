/*
 * Delivery details made up of an address, an addressee and instructions, plus a delivery area
 * typed as object, so any value can be put there.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class DeliveryInformation
    {
        public Address Address { get; set; }
        public string Addressee { get; set; }
        public object DeliveryArea { get; set; }
        public string Instructions { get; set; }
    }
}
