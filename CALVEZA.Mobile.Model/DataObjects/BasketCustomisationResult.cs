/*
 * Result of posting basket customisations: a message, a result, a numeric status and a transaction
 * id.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class BasketCustomisationResult
    {
        public string Message { get; set; }

        public Result Result { get; set; }
        public int Status { get; set; }
        public int TransactionId { get; set; }
    }
}
