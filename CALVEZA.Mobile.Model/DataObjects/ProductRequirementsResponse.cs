/*
 * Qualifying products, the requirements to meet and a status message; neither list is initialised,
 * so both start null.
 */
using System.Collections.Generic;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ProductRequirementsResponse
    {
        public IList<Product> QualifyingProducts { get; set; }
        public IList<RequirementResponse> Requirements { get; set; }
        public string StatusMessage { get; set; }
    }
}
