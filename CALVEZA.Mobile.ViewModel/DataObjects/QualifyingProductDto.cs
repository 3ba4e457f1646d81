/*
 * Product row whose AddToBasketCommand calls the action given at construction, passing this row's
 * ProductId.
 */
using System;
using Cirrious.MvvmCross.ViewModels;

namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class QualifyingProductDto
    {
        private readonly Action<int> addToBasket;
        private IMvxCommand addToBasketCommand;

        public QualifyingProductDto(Action<int> addToBasket)
        {
            this.addToBasket = addToBasket;
        }

        /// <summary>
        /// Built on first read and cached. ProductId is read when the command runs, not when it is
        /// built, so a later change to ProductId is honoured.
        /// </summary>
        public IMvxCommand AddToBasketCommand => addToBasketCommand ?? (addToBasketCommand = new MvxCommand(() => addToBasket(ProductId)));
        public string Name { get; set; }
        public decimal Price { get; set; }
        public int ProductId { get; set; }
    }
}
