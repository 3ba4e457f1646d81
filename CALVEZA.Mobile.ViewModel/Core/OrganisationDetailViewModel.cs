/*
 * Shows one organisation's details and turns them into commands the view can bind to. Init takes
 * the organisation id and starts ExecuteLoadCommand. That method fetches the app settings for
 * their BaseUrl, loads and maps the organisation, and then derives the contact-row flags and the
 * separator from the mapped Content. The share, email, website, Facebook and Twitter commands read
 * that Content afterwards, so they have something to act on only once a load has finished. Buy-now
 * hands the membership list to the next screen through the local cache instead of through the
 * navigation bundle.
 */
using System;
using System.Linq;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Extensions;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class OrganisationDetailViewModel : ViewModelBase
    {
        private readonly IApplicationModel applicationModel;
        private readonly IOrganisationModel organisationModel;
        private readonly IShareTask shareTask;
        private IMvxCommand buyNowCommand;
        private string buyNowLabel;
        private OrganisationDetailDto content;
        private bool hasMemberships;
        private bool hasWebContactDetails;
        private string separatorText;
        private IMvxCommand shareCommand;
        private IMvxCommand showEmailCommand;
        private IMvxCommand showFacebookCommand;
        private IMvxCommand showTwitterCommand;
        private IMvxCommand showWebsiteCommand;
        private IMvxCommand loadCommand;

        public OrganisationDetailViewModel(ILog log, IAppSettings appSettings, Common.Cache.ICache cache,
            IOrganisationModel organisationModel, IApplicationModel applicationModel, IShareTask shareTask)
            : base(log, appSettings, cache)
        {
            this.organisationModel = organisationModel;
            this.applicationModel = applicationModel;
            this.shareTask = shareTask;
        }

        /// <summary>
        /// Id of the organisation being shown; Init sets it, and ExecuteLoadCommand reads it on
        /// every load, including refreshes started through LoadCommand.
        /// </summary>
        public int ParameterId { get; set; }

        /// <summary>
        /// Each command is created on first access and kept in its field, so bindings get the same
        /// instance each time; the can-execute check returns true, so the guard clauses inside the
        /// Execute methods decide whether anything happens.
        /// </summary>
        public IMvxCommand BuyNowCommand
        {
            get
            {
                return buyNowCommand ?? (buyNowCommand = new MvxCommand(ExecuteBuyNowCommand, () => true));
            }
        }

        public string BuyNowLabel
        {
            get { return buyNowLabel; }
            set { this.RaiseAndSetIfChanged(ref buyNowLabel, value, () => BuyNowLabel); }
        }

        public OrganisationDetailDto Content
        {
            get { return content; }
            set { this.RaiseAndSetIfChanged(ref content, value, () => Content); }
        }

        public bool HasMemberships
        {
            get { return hasMemberships; }
            set { this.RaiseAndSetIfChanged(ref hasMemberships, value, () => HasMemberships); }
        }

        public bool HasWebContactDetails
        {
            get { return hasWebContactDetails; }
            set { this.RaiseAndSetIfChanged(ref hasWebContactDetails, value, () => HasWebContactDetails); }
        }

        /// <summary>
        /// The bool parameter picks the load style: true raises IsRefreshing and passes true on to
        /// OrganisationDetails, while false raises IsBusy and passes false.
        /// </summary>
        public IMvxCommand LoadCommand
        {
            get { return loadCommand ?? (loadCommand = new MvxCommand<bool>(ExecuteLoadCommand)); }
        }

        public string SeparatorText
        {
            get { return separatorText; }
            set { this.RaiseAndSetIfChanged(ref separatorText, value, () => SeparatorText); }
        }

        public IMvxCommand ShareCommand
        {
            get
            {
                return shareCommand ?? (shareCommand = new MvxCommand(ExecuteShareCommand, () => true));
            }
        }

        public IMvxCommand ShowEmailCommand
        {
            get
            {
                return showEmailCommand ?? (showEmailCommand = new MvxCommand(ExecuteShowEmailCommand, () => true));
            }
        }

        public IMvxCommand ShowFacebookCommand
        {
            get
            {
                return showFacebookCommand ?? (showFacebookCommand = new MvxCommand(ExecuteShowFacebookCommand, () => true));
            }
        }

        public IMvxCommand ShowTwitterCommand
        {
            get
            {
                return showTwitterCommand ?? (showTwitterCommand = new MvxCommand(ExecuteShowTwitterCommand, () => true));
            }
        }

        public IMvxCommand ShowWebsiteCommand
        {
            get
            {
                return showWebsiteCommand ?? (showWebsiteCommand = new MvxCommand(ExecuteShowWebsiteCommand, () => true));
            }
        }

        /// <summary>
        /// An id of 0 is treated as no organisation: nothing is loaded and ParameterId keeps its
        /// previous value, which is 0 on a fresh instance.
        /// </summary>
        public void Init(ParameterId parameter)
        {
            if (parameter.Id == 0)
            {
                return;
            }

            ParameterId = parameter.Id;

            ExecuteLoadCommand(false);
        }

        /// <summary>
        /// Either IsRefreshing or IsBusy is raised depending on refresh, but both are cleared at
        /// the end, so whichever indicator was raised is lowered once the load completes.
        /// </summary>
        internal async void ExecuteLoadCommand(bool refresh)
        {
            BusyMessage = AppResources.Waiting_General;

            if (refresh)
            {
                IsRefreshing = true;
            }
            else
            {
                IsBusy = true;
            }

            BuyNowLabel = AppResources.Organistion_BuyNow;

            // Settings are fetched first because their BaseUrl is needed to map the organisation;
            // they are requested with false whatever refresh is, and refresh only reaches
            // OrganisationDetails.
            var settings = await applicationModel.Settings(false);

            var content = (await organisationModel.OrganisationDetails(ParameterId, refresh)).MapToOrganisationDetailDto(settings.BaseUrl);

            Content = content;

            // Example: with both a web address and an email address the separator is " | "; with
            // only one of them it is empty while HasWebContactDetails below is still true; with
            // neither, the separator is empty and the flag is false.
            SeparatorText = (!string.IsNullOrEmpty(content.WebAddress) && !string.IsNullOrEmpty(content.EmailAddress))
                ? " | "
                : string.Empty;

            HasWebContactDetails = !string.IsNullOrEmpty(content.WebAddress) || !string.IsNullOrEmpty(content.EmailAddress);

            HasMemberships = content.HasMemberships;

            IsBusy = false;
            IsRefreshing = false;
        }

        internal async void ExecuteBuyNowCommand()
        {
            if (Content == null || !Content.Memberships.Any())
            {
                return;
            }

            // The membership list reaches the next screen indirectly: it is stored in the local
            // cache under a fresh GUID for 60 minutes, and only that GUID string travels in the
            // ParameterKey bundle.
            var bundle = new ParameterKey();

            // setup a guid
            var guid = Guid.NewGuid().ToString("D");

            // insert the object into the local cache
            await Cache.InsertObjectLocal(guid, Content.Memberships, DateTimeOffset.Now.AddMinutes(60));

            // The key is set and navigation starts only after the cache insert has been awaited.
            bundle.Key = guid;

            ShowViewModel<MembershipSelectionViewModel>(bundle);
        }

        internal void ExecuteShareCommand()
        {
            if (Content == null) return;
            // The organisation's web address is the shared link, with its name and a fixed
            // resource text alongside.
            shareTask.ShareLink(Content.Name, AppResources.Share_Text, Content.WebAddress);
        }

        /// <summary>
        /// Reads the field content rather than the Content property; the property setter passes
        /// this same field by ref. The email composer is resolved from the Mvx container at call
        /// time rather than injected through the constructor.
        /// </summary>
        internal void ExecuteShowEmailCommand()
        {
            if (string.IsNullOrEmpty(content.EmailAddress))
            {
                return;
            }

            Mvx.Resolve<IComposeEmailTask>().ComposeEmail(content.EmailAddress);
        }

        internal void ExecuteShowFacebookCommand()
        {
            if (string.IsNullOrEmpty(Content.FacebookUrl))
            {
                return;
            }

            // The Facebook URL is opened in a modal web view as stored, unlike the Twitter handle
            // below, which is turned into a URL first.
            var bundle = new ParameterString
            {
                ParameterValue = Content.FacebookUrl
            };

            ShowViewModel<ModalWebviewViewModel>(bundle);
        }

        internal void ExecuteShowTwitterCommand()
        {
            if (string.IsNullOrEmpty(Content.TwitterName))
            {
                return;
            }

            var bundle = new ParameterString();

            if (Content.TwitterName.StartsWith("/"))
            {
                bundle.ParameterValue = "https://twitter.com" + Content.TwitterName;
            }
            else
            {
                bundle.ParameterValue = "https://twitter.com/" + Content.TwitterName;
            }

            ShowViewModel<ModalWebviewViewModel>(bundle);
        }

        /// <summary>
        /// Opens the stored web address in the same modal web view used for the social links; an
        /// empty address does nothing.
        /// </summary>
        internal void ExecuteShowWebsiteCommand()
        {
            if (string.IsNullOrEmpty(content.WebAddress))
            {
                return;
            }

            var bundle = new ParameterString
            {
                ParameterValue = content.WebAddress
            };

            ShowViewModel<ModalWebviewViewModel>(bundle);
        }
    }
}
