/*
 * Plain data for one purchase line. ItemPrice and LineTotal are separately stored decimals;
 * nothing here derives the total from Qty.
 */
using System;

namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class PurchaseListItemDto
    {
        public string Description { get; set; }
        public int Id { get; set; }
        public decimal ItemPrice { get; set; }
        public decimal LineTotal { get; set; }
        public DateTime PurchaseDate { get; set; }
        public int Qty { get; set; }
        public string Shop { get; set; }
    }
}
