/*
 * Result of completing a payment: payment and transaction ids, a success flag and status text.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class CompletePaymentResponse
    {
        public string PaymentId { get; set; }

        public string Status { get; set; }

        public string StatusDescription { get; set; }

        public bool Successful { get; set; }

        public string TransactionId { get; set; }
    }

}
