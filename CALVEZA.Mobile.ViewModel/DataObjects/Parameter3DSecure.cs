/*
 * AcsUrl, InvoiceNumber, MdData and PaAuthData strings grouped in one parameter object.
 */
namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class Parameter3DSecure
    {
        public string AcsUrl { get; set; }
        public string InvoiceNumber { get; set; }
        public string MdData { get; set; }
        public string PaAuthData { get; set; }
    }
}
