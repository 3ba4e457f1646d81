/*
 * A customer's first and last name, billing address and a SaveDetails flag.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class Customer
    {
        public BillingAddress BillingAddress { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool SaveDetails { get; set; }
    }
}
