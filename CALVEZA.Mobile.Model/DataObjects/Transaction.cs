/*
 * A purchase transaction with its shop, total, date, id and line items; each TransactionItem holds
 * a product, a quantity and a line total. Both constructors create their nested values, so Items
 * starts as an empty array and Product starts as an empty Product.
 */
using System;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class Transaction
    {
        public Transaction()
        {
            this.Items = new TransactionItem[0];
        }
        public TransactionItem[] Items { get; set; }
        public string ShopName { get; set; }
        /// <summary>
        /// Total is stored as given; it is not worked out from Items here.
        /// </summary>
        public decimal Total { get; set; }
        public DateTime TransactionDate { get; set; }
        public string TransactionId { get; set; }
    }

    public class TransactionItem
    {
        public TransactionItem()
        {
            this.Product = new Product();
        }
        public decimal LineTotal { get; set; }
        public Product Product { get; set; }
        public int Qty { get; set; }
    }
}
