/*
 * Lists the posts of one election item and sends the voter to the right screen when a post is
 * picked. Init records the item id and turns on hiding of posts the voter cannot vote in. LoadData
 * fetches and maps the item, restores the cached reviewed-profile flag, publishes the item to
 * Election.Instance.CurrentElectionItem and then fills ElectionItemPosts through LoadPosts. The
 * hidePosts flag is shared by LoadPosts and the section header, which toggles it through
 * HideInEligiblePosts. PostSelected stores the chosen post in
 * Election.Instance.CurrentElectionPost before navigating.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.Model.Enumerations;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Extensions;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class ElectionPostViewModel : ViewModelBase
    {
        private readonly IApplicationModel applicationModel;
        private readonly IElectionModel electionModel;

        #region Constructors

        public ElectionPostViewModel(ILog log, IAppSettings appSettings, ICache cache, IApplicationModel applicationModel,
            IElectionModel electionModel)
            : base(log, appSettings, cache)
        {
            this.applicationModel = applicationModel;
            this.electionModel = electionModel;
        }

        #endregion

        #region Properties

        public int ParameterId { get; set; }

        private ElectionItemDto electionItem;
        public ElectionItemDto ElectionItem
        {
            get { return electionItem; }
            set { this.RaiseAndSetIfChanged(ref electionItem, value); }
        }

        private ObservableCollection<ElectionPostDto> electionItemPosts;

        public ObservableCollection<ElectionPostDto> ElectionItemPosts
        {
            get { return electionItemPosts; }
            set { this.RaiseAndSetIfChanged(ref electionItemPosts, value); }
        }

        private IMvxCommand postSelectedCommand;

        public IMvxCommand PostSelectedCommand
        {
            get
            {
                return postSelectedCommand
                       ?? (postSelectedCommand = new MvxCommand<ElectionPostDto>(PostSelected));
            }
        }

        private SectionHeaderViewModel sectionViewModel;

        public SectionHeaderViewModel SectionViewModel
        {
            get { return sectionViewModel; }
            set { this.RaiseAndSetIfChanged(ref sectionViewModel, value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// An Id of 0 leaves ParameterId and hidePosts untouched, so posts stay unfiltered and
        /// LoadData would request ParameterId 0.
        /// </summary>
        public void Init(ParameterId parameter)
        {
            if (parameter.Id == 0)
            {
                return;
            }
            ParameterId = parameter.Id;
            hidePosts = true;
        }

        /// <summary>
        /// Filters all posts of ElectionItem, regardless of hidePosts, by a case-insensitive
        /// substring match on Title. An empty string matches every post, since IndexOf returns 0
        /// for it. ElectionItem has to be loaded already.
        /// </summary>
        public void SearchByText(string text)
        {
            ElectionItemPosts =
                new ObservableCollection<ElectionPostDto>(ElectionItem.Posts.Where(
                    x => x.Title.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0));
        }

        public void ReloadPosts()
        {
            LoadPosts();
        }

        public void ReloadData()
        {
            LoadData(true);
        }

        /// <summary>
        /// A forced refresh sets IsRefreshing, and any other load sets IsBusy; both flags are
        /// cleared at the end. Settings are read first because the mapping needs BaseUrl.
        /// </summary>
        internal async void LoadData(bool forceRefresh)
        {
            BusyMessage = AppResources.Waiting_General;
            if (forceRefresh)
            {
                IsRefreshing = true;
            }
            else
            {
                IsBusy = true;
            }
            var settings = await applicationModel.Settings(false);

            var electionItemResponse = await electionModel.ElectionItem(ParameterId, forceRefresh);
            var electionItemResponseDto = electionItemResponse.MapToElectionPostDto(settings.BaseUrl);
            Title = electionItemResponseDto.Title;
            // The header receives HideInEligiblePosts as its callback and the current hidePosts
            // value. It also gets the first post whose status is Eligible, or null if there is
            // none.
            SectionViewModel = new SectionHeaderViewModel(electionItemResponseDto, HideInEligiblePosts, hidePosts)
            {
                FirstEligiblePost =
                    electionItemResponseDto.Posts.FirstOrDefault(p => p.Status == VoterStatusType.Eligible)
            };
            try
            {
                // The flag is stored locally under the reviewed-profile key followed by the item
                // Id. Any failure is swallowed and leaves ReviewedProfile as the mapping set it.
                var reviewed = await
                    Cache.GetObjectLocal<bool>(AppResources.CacheReviewedProfileKey +
                                                 electionItemResponseDto.Id);
                electionItemResponseDto.ReviewedProfile = reviewed;
            }
            catch (Exception)
            {
            }

            // The item is published to the shared election before the posts are listed.
            // PostSelected later reads ElectionItem for its status, terms and reviewed flag.
            Election.Instance.CurrentElectionItem = electionItemResponseDto;
            ElectionItem = electionItemResponseDto;
            LoadPosts();
            IsBusy = false;
            IsRefreshing = false;
        }

        internal void LoadPosts()
        {
            // Hiding keeps only posts with status Eligible or AssistedStaff; otherwise every post
            // is listed.
            if (hidePosts)
            {
                ElectionItemPosts =
                    new ObservableCollection<ElectionPostDto>(ElectionItem.Posts.Where(
                        p =>
                            p.Status == VoterStatusType.Eligible ||
                            p.Status == VoterStatusType.AssistedStaff));
            }
            else
            {
                ElectionItemPosts = new ObservableCollection<ElectionPostDto>(ElectionItem.Posts);
            }
        }

        private bool hidePosts;

        internal void HideInEligiblePosts(bool hide)
        {
            hidePosts = hide;
            LoadPosts();
        }

        #endregion

        #region Private Methods

        internal void PostSelected(ElectionPostDto electionPost)
        {
            Election.Instance.CurrentElectionPost = electionPost;

            // Only an Eligible post in an election with polling open leads toward voting. Terms
            // come first when they need acceptance, then the profile screen with continueToBallot
            // set if the profile has not been reviewed, and then the ballot. Example: polling
            // open, status Eligible, no terms and ReviewedProfile false gives
            // ElectionProfileViewModel. Any other status or election state shows the candidates
            // list.
            if (ElectionItem.StatusValue == ElectionStatusValue.PollingOpen && electionPost.Status == VoterStatusType.Eligible)
            {
                if (ElectionItem.TermsRequireAcceptance)
                {
                    ShowViewModel<ElectionTermsViewModel>();
                }
                else if (!ElectionItem.ReviewedProfile)
                {
                    ShowViewModel<ElectionProfileViewModel>(new { continueToBallot = true });
                }
                else
                {
                    ShowViewModel<ElectionBallotViewModel>();
                }
            }

            else
            {
                ShowViewModel<ElectionCandidatesViewModel>();
            }
        }
        #endregion
    }
}
