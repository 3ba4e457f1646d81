/*
 * Sorts customisations into updated, with-issues and non-matching lists; none of the lists is
 * initialised, so each starts null.
 */
using System.Collections.Generic;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class Result
    {
        public IList<Customisation> ItemsUpdated { get; set; }
        public IList<Customisation> ItemsWithIssues { get; set; }
        public IList<Customisation> NonMatchingItems { get; set; }
    }
}
