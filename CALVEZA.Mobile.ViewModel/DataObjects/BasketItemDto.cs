/*
 * A basket line for display whose add, minus and delete commands change the line and then call the
 * updateParent callback passed to the constructor, so the owner hears of each change.
 */
using System;
using Cirrious.MvvmCross.ViewModels;

namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class BasketItemDto
    {
        private readonly Action updateParent;
        private IMvxCommand addQuantityCommand;
        private IMvxCommand deleteCommand;
        private IMvxCommand minusQuantityCommand;

        public BasketItemDto(Action updateParent)
        {
            this.updateParent = updateParent;
        }

        public IMvxCommand AddQuantityCommand => addQuantityCommand ?? (addQuantityCommand = new MvxCommand(() => UpdateQuantity(Quantity + 1)));
        /// <summary>
        /// Only sets the Delete flag; the line stays where it is until the parent acts on it.
        /// </summary>
        public IMvxCommand DeleteCommand => deleteCommand ?? (deleteCommand = new MvxCommand(() => { Delete = true; updateParent(); }));
        /// <summary>
        /// Minus stops at 1: at quantity 1 nothing changes and updateParent is not called, so
        /// DeleteCommand is the way to drop a line.
        /// </summary>
        public IMvxCommand MinusQuantityCommand => minusQuantityCommand ?? (minusQuantityCommand = new MvxCommand(() => { if (Quantity > 1) UpdateQuantity(Quantity - 1); }));
        public bool Delete { get; set; }
        public bool IsDeletable { get; set; }
        public bool IsUpdateable { get; set; }
        public decimal LineTotal { get; set; }
        public int ProductId { get; set; }
        public string ProductName { get; set; }
        public int Quantity { get; set; }
        public int Status { get; set; }
        public string StatusMessage { get; set; }
        public decimal UnitPrice { get; set; }

        /// <summary>
        /// Changes Quantity alone; LineTotal is left as it was.
        /// </summary>
        private void UpdateQuantity(int quantity)
        {
            Quantity = quantity;
            updateParent();
        }
    }
}
