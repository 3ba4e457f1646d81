/*
 * Describes how a basket will be fulfilled: the delivery and collection options on offer, the
 * delivery information, the chosen option and a validity status. The basket API both fetches this
 * shape and accepts it back when delivery information is posted.
 */
using System.Collections.Generic;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class BasketFulfilment
    {
        public IList<AvailableCollectionOption> AvailableCollectionOptions { get; set; }

        public IList<AvailableDeliveryOption> AvailableDeliveryOptions { get; set; }

        public DeliveryInformation DeliveryInformation { get; set; }

        public BasketFulfilmentStatus Status { get; set; }

        public string TransactionId { get; set; }

        public int SelectedOption { get; set; }

        public AvailableDeliveryOption SelectedDeliveryOption { get; set; }

        public AvailableCollectionOption SelectedCollectionOption { get; set; }

        public string StatusMessage { get; set; }
    }
}
