/*
 * Shows a single news article. Init takes the article id from navigation, and the load command
 * fetches the article through the news model and maps it into Content using the settings base URL.
 * The share command then passes the article's title and URL to the share task.
 */
using CALVEZA.Mobile.Common;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Extensions;
using Cirrious.MvvmCross.ViewModels;

namespace CALVEZA.Mobile.ViewModel.Core
{    
    public class NewsArticleViewModel : ViewModelBase
    {
        private readonly INewsModel newsModel;
        private readonly IApplicationModel applicationModel;        
        private readonly IShareTask shareTask;

        private NewsArticleDto content;
        private IMvxCommand shareCommand;
        private IMvxCommand loadCommand;

        #region Constructor

        public NewsArticleViewModel(ILog log, IAppSettings appSettings, ICache cache, INewsModel newsModel, IApplicationModel applicationModel, IShareTask shareTask)
            : base(log, appSettings, cache)
        {
            this.newsModel = newsModel;
            this.applicationModel = applicationModel;            
            this.shareTask = shareTask;
        }

        #endregion

        #region Properties

		/// <summary>
		/// The article id that Init sets and every load reads; it stays 0 when navigation gave no
		/// id.
		/// </summary>
		public int ParameterId { get; set; }
		
		public NewsArticleDto Content
		{
			get { return content; }
			set { this.RaiseAndSetIfChanged(ref content, value); }
		}
        #endregion

        #region Commands

        public IMvxCommand LoadCommand
        {
            get
            {
                // Built once on first access; no can-execute predicate is supplied.
                return loadCommand ?? (loadCommand = new MvxCommand<bool>(ExecuteLoadCommand));
            }
        }

        public IMvxCommand ShareCommand
        {
            get
            {
                return shareCommand ??
                    (shareCommand = new MvxCommand(ExecuteShareCommand, () => true));
            }
        }
        #endregion

        #region Methods

		public void Init(ParameterId parameter)
		{
			// An id of 0 stops here, so nothing is loaded and Content stays null.
			if (parameter.Id == 0) return;
			
			ParameterId = parameter.Id;
			ExecuteLoadCommand(false);
		}

        internal async void ExecuteLoadCommand(bool refresh)
        {
            BusyMessage = AppResources.Waiting_General;
            // The refresh flag chooses which indicator is shown and is also passed to the model as
            // its refresh argument.
            if (refresh)
            {
                IsRefreshing = true;
            }
            else
            {
                IsBusy = true;
            }

            var settings = await applicationModel.Settings(false);
            var result = await newsModel.NewsArticle(ParameterId, refresh);
            // The mapped article replaces Content, which the share command reads for its title and
            // URL.
            Content = result.MapToNewsArticleDto(settings.BaseUrl);

            IsBusy = false;
            IsRefreshing = false;
        }

        internal void ExecuteShareCommand()
        {
            // With no article loaded there is nothing to share, so the call does nothing.
            if (Content == null) return;
            shareTask.ShareLink(Content.Title, AppResources.Share_Text, Content.Url);
        }
        #endregion
    }
}
