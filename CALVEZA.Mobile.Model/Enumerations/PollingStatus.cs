namespace CALVEZA.Mobile.Model.Enumerations
{
    /// <summary>The polling status.</summary>
    public enum PollingStatus
    {
        /// <summary>
        /// The open voting status.
        /// </summary>
        Open = 0,

        /// <summary>
        /// The pending voting status.
        /// </summary>
        Pending = 1,

        /// <summary>
        /// The closed voting status.
        /// </summary>
        Closed = 2,
    }
}
