/*
 * A basket's customisation answers, sent and received with its transaction id.
 */
using System.Collections.Generic;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class BasketCustomisations
    {
        public IList<Customisation> Customisations { get; set; }

        public string TransactionId { get; set; }
    }
}
