/*
 * Holds a postal address as a country code, up to four free-text lines and a postcode.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class Address
    {
        public string CountryCode { get; set; }
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string Line3 { get; set; }
        public string Line4 { get; set; }
        public string Postcode { get; set; }
    }
}
