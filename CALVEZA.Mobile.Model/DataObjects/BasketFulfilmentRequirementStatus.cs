/*
 * Fulfilment choices: RequiredOption, nested in the class, allows Neither or Both (3, the sum of
 * Collection 1 and Delivery 2), while FulfilmentSelectedOption offers only Collection or Delivery.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    /// <summary>
    /// The values of BasketFulfilmentStatus.RequiredOption and SelectedOption.
    /// </summary>
    public class BasketFulfilmentRequirementStatus
    {
        public enum RequiredOption
        {
            Neither = 0,
            Collection = 1,
            Delivery = 2,
            Both = 3,
        }
    }

    public enum FulfilmentSelectedOption
    {
        Collection = 1,
        Delivery = 2,
    }
}
