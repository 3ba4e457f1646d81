/*
 * Groups form fields under a name and help text, holding each field both in a list and in a
 * dictionary keyed by its typed name.
 */
using System.Collections.Generic;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ApiFormFieldGroupItem
    {
        /// <summary>
        /// Both collections start empty, so fields can be added at once without null checks.
        /// </summary>
        public ApiFormFieldGroupItem()
        {
            Fields = new List<ApiFormFieldItem>();
            FieldsDictionary = new Dictionary<ApiSettings.FormFields, ApiFormFieldItem>();
        }

        /// <summary>
        /// Member field group name
        /// </summary>
        public string Name { get; set; }

        public List<ApiFormFieldItem> Fields { get; set; }

        /// <summary>
        /// Nothing here keeps this dictionary in step with Fields; code that fills one must fill
        /// the other.
        /// </summary>
        public Dictionary<ApiSettings.FormFields, ApiFormFieldItem> FieldsDictionary { get; set; }

        /// <summary>
        /// Member field group help text
        /// </summary>
        public string HelpText { get; set; }

        public ApiSettings.FormFieldGroups TypedName { get; set; }
    }
}
