/*
 * Fills a pop-up with details of the post held in Election.Instance.CurrentElectionPost. That post
 * is read once in the constructor, so it has to be set before this view model is created. Later
 * changes to the shared post are not reflected here.
 */
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.Extensions;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class ElectionPostInfoViewModel : PopUpViewModel
    {
        private string postDescription;
        private string placesText;
        private string postTitle;

        public ElectionPostInfoViewModel(ILog log, IAppSettings appSettings, ICache cache)
            : base(log, appSettings, cache)
        {
            var currentPost = Election.Instance.CurrentElectionPost;
            PostTitle = currentPost.Title;
            // Shows the count inside parentheses, with the word "place" passed through Pluralize
            // using that same count.
            PlacesText = string.Format("({0} {1} available)", currentPost.Places,"place".Pluralize(currentPost.Places));
            PostDescription = currentPost.Description;
            OkCommandLabel = AppResources.Close;
        }

        public string PostDescription
        {
            get { return postDescription; }
            set { this.RaiseAndSetIfChanged(ref postDescription, value); }
        }

        public string PlacesText
        {
            get { return placesText; }
            set { this.RaiseAndSetIfChanged(ref placesText, value); }
        }

        public string PostTitle
        {
            get { return postTitle; }
            set { this.RaiseAndSetIfChanged(ref postTitle, value); }
        }
    }
}
