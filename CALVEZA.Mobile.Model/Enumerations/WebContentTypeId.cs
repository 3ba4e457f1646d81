namespace CALVEZA.Mobile.Model.Enumerations
{
    /// <summary>
    /// The content type ids the api gives the content items.
    /// </summary>
    public enum WebContentTypeId
    {
        ExternalArticle = 1,
        Event = 2,
        Organisation = 3,
        /// <summary>
        /// The numbers match the ids the api assigns and are not contiguous. Election is 18.
        /// </summary>
        Election = 18,
    }
}
