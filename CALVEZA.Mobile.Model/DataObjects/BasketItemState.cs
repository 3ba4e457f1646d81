namespace CALVEZA.Mobile.Model.DataObjects
{
    /// <summary>
    /// The values of BasketItem.Status.
    /// </summary>
    public static class BasketItemState
    {
        public const int Added = 1;
        public const int RequiresFurtherProducts = 2;
    }

    /// <summary>
    /// NotProcessed is defined as Added, so both always hold 1.
    /// </summary>
    public static class MemberBasketItemStatus
    {
        public const int NotProcessed = BasketItemState.Added; // in the basket, not yet bought
    }
}
