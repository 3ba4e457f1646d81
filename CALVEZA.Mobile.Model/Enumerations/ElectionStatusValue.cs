namespace CALVEZA.Mobile.Model.Enumerations
{
    /// <summary>
    /// The value of an elections status.
    /// </summary>
    public enum ElectionStatusValue
    {
        /// <summary>
        /// None value returned from api.
        /// </summary>
        None = 0,

        /// <summary>
        /// Nominations for the election posts will open soon.
        /// </summary>
        NominationsPending = 1,

        /// <summary>
        /// Election posts are open for nominations.
        /// </summary>
        NominationsOpen = 2,

        /// <summary>
        /// The nominations are not approved.
        /// </summary>
        NominationsNotApproved = 3,

        /// <summary>
        /// The nominations are still provisional.
        /// </summary>
        NominationsProvisional = 4,

        /// <summary>
        /// Polling will open for elections soon.
        /// </summary>
        PollingPending = 5,

        /// <summary>
        /// Polling for the election is unable to open.
        /// </summary>
        PollingCannotOpen = 6,

        /// <summary>
        /// Polling for the election is opened.
        /// </summary>
        PollingOpen = 7,

        /// <summary>
        /// Results for the election are pending.
        /// </summary>
        ResultsPending = 8,

        /// <summary>
        /// Results for the election have been finalised.
        /// </summary>
        ResultsFinal = 9,

        /// <summary>
        /// Election is now locked.
        /// </summary>
        Locked = 10,

        /// <summary>
        /// The explicit numbers mirror the values the api sends, so members must not be renumbered.
        /// Concede follows Locked as 11.
        /// </summary>
        Concede = 11,
    }
}
