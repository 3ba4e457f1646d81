/*
 * One customisation option for a product item, with its label, ordering, rules such as required,
 * maximum length and limit to list, a single Value and a list of Values.
 */
using System.Collections.Generic;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class Customisation
    {
        public int CustomisationId { get; set; }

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
	    /// <summary>
	    /// Not initialised here, so Values is null until it is set.
	    /// </summary>
	    public IList<string> Values { get; set; }
    }
}
