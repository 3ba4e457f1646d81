/*
 * Validity flags for a basket's fulfilment, together with the required option number and the
 * selected one.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class BasketFulfilmentStatus
    {
        public bool DeliveryInfoPresent { get; set; }

        public bool DeliveryOptionsValid { get; set; }
        public bool IsValid { get; set; }
        public int RequiredOption { get; set; }
        public int SelectedOption { get; set; }
    }
}
