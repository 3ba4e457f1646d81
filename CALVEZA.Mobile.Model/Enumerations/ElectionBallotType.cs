namespace CALVEZA.Mobile.Model.Enumerations
{
    /// <summary>
    /// The possible ballot types
    /// </summary>
    public enum ElectionBallotType
    {
        /// <summary>
        /// Single Transferable Vote Ballot
        /// </summary>
        Stv,

        /// <summary>
        /// First Past The Post Ballot
        /// </summary>
        Fptp,
    }
}
