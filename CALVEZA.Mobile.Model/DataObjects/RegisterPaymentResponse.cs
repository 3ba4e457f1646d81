/*
 * Payment registration result made up of a payment id and a payment URL.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class RegisterPaymentResponse
    {
        public string PaymentId { get; set; }
        public string PaymentUrl { get; set; }
    }
}
