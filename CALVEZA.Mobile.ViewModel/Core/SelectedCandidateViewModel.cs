namespace CALVEZA.Mobile.ViewModel.Core
{
    using Cirrious.MvvmCross.ViewModels;

    /// <summary>
    /// SelectedCandidateViewModel
    /// </summary>
    public class SelectedCandidateViewModel : MvxViewModel
    {
        #region Public Properties

        /// <summary>
        /// The URL for the profile image.
        /// </summary>
        public string ImageUrl { get; set; }

        /// <summary>
        /// The name of the candidate.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The string position.
        /// </summary>
        public string PositionString { get; set; }

        /// <summary>
        /// The no candidate text.
        /// </summary>
        public string NoCandidateText { get; set; }

        /// <summary>
        /// Whether or not to show the reorder button.
        /// </summary>
        public bool ShowReorderButton => false;

        #endregion
    }
}
