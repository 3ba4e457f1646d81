/*
 * Carries a basket's agreements and emergency contact details, tied to its transaction id.
 */
using System.Collections.Generic;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class BasketAgreement
    {
        public IList<Agreement> Agreements { get; set; }

        public EmergencyContactInfo EmergencyContactInfo { get; set; }

        public string TransactionId { get; set; }
    }
}
