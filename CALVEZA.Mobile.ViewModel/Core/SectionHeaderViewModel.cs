namespace CALVEZA.Mobile.ViewModel.Core
{
    using System;
    using System.Linq;
    using Cirrious.MvvmCross.ViewModels;
    using CALVEZA.Mobile.Common.Resources;
    using CALVEZA.Mobile.Model.Enumerations;
    using CALVEZA.Mobile.ViewModel.DataObjects;

    /// <summary>
    /// SectionHeaderViewModel
    /// </summary>
    public class SectionHeaderViewModel : MvxViewModel
    {
        private readonly ElectionItemDto item;
        private readonly Action<bool> hideInEligiblePosts;
        private IMvxCommand voteCommand;
        private IMvxCommand selfDefinitionCommand;
        private bool hidePosts = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="SectionHeaderViewModel" /> class.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <param name="hideInEligiblePosts">
        /// The hide Ineligible Posts.
        /// </param>
        /// <param name="hidePosts">
        /// if set to <c>true</c> [hide posts].
        /// </param>
        public SectionHeaderViewModel(ElectionItemDto item, Action<bool> hideInEligiblePosts, bool hidePosts)
        {
            this.item = item;
            this.hidePosts = hidePosts;
            this.hideInEligiblePosts = hideInEligiblePosts;

            // Store the data
            this.Title = item.Title;
            this.Description = item.Description;

            this.HidePostsMessage = AppResources.Hide_Ineligible_Posts_Message;
            this.SelfDefinitionCommandTitle = AppResources.Voting_Self_Definition_Button;
            
            // When voting is complete, set message
            if (item.StatusValue == ElectionStatusValue.PollingOpen ||
                item.StatusValue == ElectionStatusValue.ResultsFinal ||
                item.StatusValue == ElectionStatusValue.Concede)
            {
                // The completion message is set only for these three statuses, and only when no
                // post remains eligible; otherwise it stays null. Posts must not be null here.
                if (item.Posts.Count(p => p.Status == VoterStatusType.Eligible) == 0)
                {
                    this.VotingCompleteMessage = item.VotingCompletionMessage;
                }
            }
        }

        /// <summary>
        /// The title of the link button.
        /// </summary>
        public string ButtonTitle
        {
            get
            {
                // The nominations label takes precedence. During polling the vote label needs at
                // least one eligible post, and every other case yields an empty title.
                if (this.item.StatusValue == ElectionStatusValue.NominationsOpen)
                {
                    return AppResources.How_To_Stand;
                }

                if (this.item.StatusValue == ElectionStatusValue.PollingOpen &&
                    this.item.Posts.Count(p => p.Status == VoterStatusType.Eligible) > 0)
                {
                    return AppResources.Vote_Now;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the vote command.
        /// </summary>
        public IMvxCommand VoteCommand => this.voteCommand ?? (this.voteCommand = new MvxCommand(this.VoteCommandExecuted));

        /// <summary>
        /// Gets the self definition command.
        /// </summary>
        public IMvxCommand SelfDefinitionCommand => this.selfDefinitionCommand ?? (this.selfDefinitionCommand = new MvxCommand(this.SelfDefinitionCommandExecuted));

        /// <summary>
        /// The election description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The election title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The hide ineligible posts label.
        /// </summary>
        public string HidePostsMessage { get; set; }

        /// <summary>
        /// Whether or not the ineligible posts are hidden or not.
        /// </summary>
        public bool HidePosts
        {
            get
            {
                return this.hidePosts;
            }

            set
            {
                // Every assignment is pushed to the callback, even when the value is unchanged,
                // and no property change is raised here.
                this.hidePosts = value;
                this.HidePostsChanged();
            }
        }

        /// <summary>
        /// The self definition title.
        /// </summary>
        public string SelfDefinitionCommandTitle { get; set; }

        /// <summary>
        /// The voting complete message.
        /// </summary>
        public string VotingCompleteMessage { get; set; }

        /// <summary>
        /// The first eligible post for this member.
        /// </summary>
        public ElectionPostDto FirstEligiblePost { get; set; }

        /// <summary>
        /// Whether or not the ineligible posts are update with hidden or showing.
        /// </summary>
        internal void HidePostsChanged()
        {
            // The callback comes from the constructor; a null callback throws when HidePosts is
            // set.
            this.hideInEligiblePosts(this.hidePosts);
        }

        /// <summary>
        /// Self definition command executed, trigger self definition view.
        /// </summary>
        internal void SelfDefinitionCommandExecuted()
        {
            this.ShowViewModel<ElectionProfileViewModel>();
        }

        /// <summary>
        /// Vote command executed, the voting flow begins here.
        /// </summary>
        internal void VoteCommandExecuted()
        {
            // FirstEligiblePost is set from outside this class, and whatever it holds, null
            // included, becomes the current post. Any status other than polling open goes to the
            // how-to-stand page instead.
            if (this.item.StatusValue == ElectionStatusValue.PollingOpen)
            {
                // Load the first ballot
                Election.Instance.CurrentElectionPost = this.FirstEligiblePost;

                // Terms acceptance comes before the profile review, and the ballot opens only when
                // neither is outstanding.
                if (this.item.TermsRequireAcceptance)
                {
                    this.ShowViewModel<ElectionTermsViewModel>();
                }
                else if (!this.item.ReviewedProfile)
                {
                    this.ShowViewModel<ElectionProfileViewModel>(new { continueToBallot = false });
                }
                else
                {
                    this.ShowViewModel<ElectionBallotViewModel>();
                }
            }
            else
            {
                // We need to trigger some nomination content
                var stringParam = new ParameterString
                {
                    ParameterValue = this.item.HowToStandUrl,
                };

                this.ShowViewModel<ModalWebviewViewModel>(stringParam);
            }
        }
    }
}
