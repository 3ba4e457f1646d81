/*
 * Loads one candidate's manifesto and exposes its parts as bindable text for display. Init fetches
 * the manifesto and the app settings through the injected models. It then turns a relative image
 * path into a full one using the settings' base URL and fills the properties. ShowSlateSeparator
 * is computed from Slate and Slogan, and their setters raise its change notice.
 */
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class ElectionManifestoViewModel : ViewModelBase
    {
        private readonly IElectionModel electionModel;
        private readonly IApplicationModel applicationModel;

        #region Constructors

        public ElectionManifestoViewModel(ILog log, IAppSettings appSettings, ICache cache,
            IElectionModel electionModel, IApplicationModel applicationModel)
            : base(log, appSettings, cache)
        {
            this.electionModel = electionModel;
            this.applicationModel = applicationModel;
        }

        #endregion

        #region Properties

        private string imageUrl;
        public string ImageUrl
        {
            get { return imageUrl; }
            set { this.RaiseAndSetIfChanged(ref imageUrl, value); }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { this.RaiseAndSetIfChanged(ref name, value); }
        }

        /// <summary>
        /// True only when both texts are non-empty; for example, Slate "A" with Slogan "" gives
        /// false. It has no backing field, which is why the Slate and Slogan setters raise its
        /// change.
        /// </summary>
        public bool ShowSlateSeparator => !string.IsNullOrEmpty(Slate) && !string.IsNullOrEmpty(Slogan);

        private string slogan;
        public string Slogan
        {
            get { return slogan; }
            set { this.RaiseAndSetIfChanged(ref slogan, value); RaisePropertyChanged(() => ShowSlateSeparator); }
        }

        private string slate;

        public string Slate
        {
            get { return slate; }
            set { this.RaiseAndSetIfChanged(ref slate, value); RaisePropertyChanged(() => ShowSlateSeparator); }
        }

        private string postTitle;

        public string PostTitle
        {
            get { return postTitle; }
            set { this.RaiseAndSetIfChanged(ref postTitle, value); }
        }

        private string manifestoContent;
        public string ManifestoContent
        {
            get { return manifestoContent; }
            set { this.RaiseAndSetIfChanged(ref manifestoContent, value); }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Settings are fetched even when no manifesto comes back. A null manifesto leaves every
        /// property, including Title, as it was, and only clears IsBusy.
        /// </summary>
        public async void Init(int candidateId)
        {
            IsBusy = true;
            var candidateManifesto = await electionModel.GetElectionCandidateManifesto(candidateId);
            var settings = await applicationModel.Settings(false);
            if (candidateManifesto != null)
            {
                if (!string.IsNullOrEmpty(candidateManifesto.Manifesto?.Image))
                {
                    var imageUrl = candidateManifesto.Manifesto.Image;
                    // A leading slash marks a server-relative path, so "/media/1.png" becomes
                    // settings.BaseUrl followed by "/media/1.png". Any other value is used as
                    // given. A missing or empty image leaves ImageUrl unchanged.
                    if (imageUrl.StartsWith("/"))
                    {
                        imageUrl = settings.BaseUrl + imageUrl;
                    }
                    ImageUrl = imageUrl;
                }
                Title = candidateManifesto.Name;
                Name = candidateManifesto.Name;
                Slate = candidateManifesto.Slate?.Name;
                Slogan = candidateManifesto.Manifesto?.Slogan;
                // A missing post still yields this text, with an empty name after "Candidate for
                // ".
                PostTitle = string.Format("Candidate for {0}", candidateManifesto.Post?.Name);
                ManifestoContent = candidateManifesto.Manifesto?.Text;
            }


            IsBusy = false;
        }
        #endregion
    }
}
