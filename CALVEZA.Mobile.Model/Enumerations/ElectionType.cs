namespace CALVEZA.Mobile.Model.Enumerations
{
    /// <summary>The election type.</summary>
    public enum ElectionType
    {
        /// <summary>
        /// Election content type
        /// </summary>
        Election,

        /// <summary>
        /// Referendum content type
        /// </summary>
        Referendum,

        /// <summary>
        /// Values are implicit: Election 0, Referendum 1, VoterPost 2. Reordering the members
        /// changes them.
        /// </summary>
        VoterPost,
    }
}
