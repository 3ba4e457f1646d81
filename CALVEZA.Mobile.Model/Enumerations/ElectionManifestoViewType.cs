namespace CALVEZA.Mobile.Model.Enumerations
{
    /// <summary>
    /// The view type for candidate manifestos.
    /// </summary>
    public enum ElectionManifestoViewType
    {
        /// <summary>
        /// The app view for election manifestos.
        /// </summary>
        AppView,

        /// <summary>
        /// The webview view for election manifestos.
        /// </summary>
        WebView
    }
}
