/*
 * The basket that the basket API returns, with its line items, total, transaction id and status.
 */
using System;
using System.Collections.Generic;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class Basket
    {
        /// <summary>
        /// Items starts empty, so a new basket can be enumerated without a null check.
        /// </summary>
        public Basket()
        {
            Items = new List<BasketItem>();
        }

        public IList<BasketItem> Items { get; set; }

        public DateTime LastUpdated { get; set; }

        public decimal Total { get; set; }

        public string TransactionId { get; set; }

        public string StatusMessage { get; set; }

        public BasketStatus Status { get; set; }
    }
}
