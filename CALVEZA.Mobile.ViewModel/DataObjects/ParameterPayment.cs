/*
 * Parameter object holding a PaymentId and a PaymentUrl string.
 */
namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class ParameterPayment
    {
        public string PaymentId { get; set; }
        public string PaymentUrl { get; set; }
    }
}
