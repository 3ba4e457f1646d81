/*
 * Contract implemented by ViewModelBase. It exposes validation errors keyed by property name, busy
 * state with its message, an initialisation hook, and lookups over form-configuration dictionaries
 * keyed by the FormFields and FormFieldGroups enums, whose optional key argument defaults to
 * Unknown.
 */
namespace CALVEZA.Mobile.ViewModel
{
    using System.Collections.Generic;
    using CALVEZA.Mobile.Model.DataObjects;
    using static CALVEZA.Mobile.Model.DataObjects.ApiSettings;

    public interface IViewModelBase
    {
        /// <summary>
        /// Maps each property name to its error messages; AddError replaces a property's entry as a
        /// whole.
        /// </summary>
        IDictionary<string, string[]> ErrorMessages { get; }

        bool IsBusy { get; set; }

        string BusyMessage { get; set; }

        //abstract routines
        void InitialiseViewModel();

        //Api
        string GetFieldLabel(Dictionary<FormFields, ApiFormFieldItem> fields, FormFields field = FormFields.Unknown);
        string GetFieldHint(Dictionary<FormFields, ApiFormFieldItem> fields, FormFields field = FormFields.Unknown);
        bool GetFieldVisibility(Dictionary<FormFields, ApiFormFieldItem> fields, FormFields field = FormFields.Unknown);
        string GetFieldGroupHelpText(Dictionary<FormFieldGroups, ApiFormFieldGroupItem> formFieldGroupItems, FormFieldGroups fieldGroup = FormFieldGroups.Unknown);
        Dictionary<FormFields, ApiFormFieldItem> GetFields(Dictionary<FormFieldGroups, ApiFormFieldGroupItem> formFieldGroupItems, FormFieldGroups fieldGroup = FormFieldGroups.Unknown);
    }
}
