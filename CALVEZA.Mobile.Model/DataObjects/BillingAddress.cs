/*
 * Billing address as plain strings: two address lines, town, postcode, country code and a status
 * code; Customer holds one.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class BillingAddress
    {
        public string CountryCode { get; set; }
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string Postcode { get; set; }
        public string StatusCode { get; set; }
        public string TownCity { get; set; }
    }
}
