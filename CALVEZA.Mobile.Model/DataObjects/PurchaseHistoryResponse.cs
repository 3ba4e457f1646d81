/*
 * Purchase history as an array of transactions, which starts as an empty array rather than null.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class PurchaseHistoryResponse
    {
        public PurchaseHistoryResponse()
        {
            this.Transactions = new Transaction[0];
        }

        public Transaction[] Transactions { get; set; }
    }
}
