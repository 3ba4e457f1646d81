/*
 * Settable data for one delivery option. Selected alone raises a property-change notification, so
 * changes to the other fields are not announced to bound views.
 */
using Cirrious.MvvmCross.ViewModels;

namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class DeliveryOptionDto : MvxNotifyPropertyChanged
    {
        private bool selected;

        public string Description { get; set; }
        public int ProductId { get; set; }
        public bool Selected
        {
            get { return selected; }
            set { selected = value; RaisePropertyChanged(() => Selected); }
        }
        public double UnitPrice { get; set; }
    }
}
