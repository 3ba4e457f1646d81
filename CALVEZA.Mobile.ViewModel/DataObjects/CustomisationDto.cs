/*
 * Holds one customisation field of a product and is one of the ICustomisationListItem kinds. Only
 * HasError raises a property-change notification when set, so a bound view follows its changes.
 * Changes to every other property go unannounced after binding.
 */
using System.Collections.Generic;
using Cirrious.MvvmCross.ViewModels;

namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class CustomisationDto : MvxNotifyPropertyChanged, ICustomisationListItem
    {
        private bool hasError;

        public int CustomisationId { get; set; }
        public bool HasError
        {
            get { return hasError; }
            // The notification is raised on every set, even when the value does not change.
            set { hasError = value; RaisePropertyChanged(() => HasError); }
        }
        public bool HasOther { get; set; }
        public bool IsPerItem { get; set; }
        public bool IsRequired { get; set; }
        public int ItemNumber { get; set; }
        public string Label { get; set; }
        public bool LimitToList { get; set; }
        public int MaxLength { get; set; }
        public int ProductId { get; set; }
        public string ProductName { get; set; }
        public int SortOrder { get; set; }
        public string Value { get; set; }
        public string ValueForOther { get; set; }
        public IList<string> Values { get; set; }
    }
}
