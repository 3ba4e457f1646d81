/*
 * A screen model that shows the self-definition profile for the election held in
 * Election.Instance.CurrentElectionItem and lets the user send it back. Init loads the title, help
 * text and definitions from the election model and marks the profile as reviewed in the local
 * cache. UpdateCommand maps the edited items back to model objects and posts them. The reply then
 * picks the next screen: a popup, the ballot or closing this view. The continueToBallot flag
 * passed to Init makes that choice.
 */
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model.DataObjects;

using System;
using System.Collections.ObjectModel;

using Cirrious.MvvmCross.ViewModels;

namespace CALVEZA.Mobile.ViewModel.Core
{
    using System.Linq;

    using CALVEZA.Mobile.Model;
    using CALVEZA.Mobile.ViewModel.DataObjects;
    using CALVEZA.Mobile.ViewModel.Extensions;

    public class ElectionProfileViewModel : ViewModelBase
    {
        private readonly IElectionModel electionModel;

        private string electionTitle;
        private string description;
        private ObservableCollection<ElectionSelfDefinitionDto> electionDefinitions;
                
        private IMvxCommand updateCommand;
        private string updateCommandLabel;
        
        /// <summary>
        /// Set from Init; after a post that returns no message it picks the ballot screen over
        /// closing this view.
        /// </summary>
        private bool continueToBallotView;

        #region Constructor, Properties and Initializers

        public ElectionProfileViewModel(ILog log, IAppSettings appSettings, ICache cache, IElectionModel electionModel)
            : base(log, appSettings, cache)
        {
            this.electionModel = electionModel;
        }

        public string ElectionTitle
        {
            get { return this.electionTitle; }
            set { this.RaiseAndSetIfChanged(ref this.electionTitle, value, () => this.ElectionTitle); }
        }

        public string Description
        {
            get { return this.description; }
            set { this.RaiseAndSetIfChanged(ref this.description, value, () => this.Description); }
        }

        public ObservableCollection<ElectionSelfDefinitionDto> ElectionSelfDefinitionItems
        {
            get { return this.electionDefinitions; }
            set { this.RaiseAndSetIfChanged(ref this.electionDefinitions, value, () => this.ElectionSelfDefinitionItems); }
        }

        public string UpdateCommandLabel
        {
            get { return this.updateCommandLabel; }
            set { this.RaiseAndSetIfChanged(ref this.updateCommandLabel, value, () => this.UpdateCommandLabel); }
        }

        /// <summary>
        /// The command is built on first read and cached, so every binding gets the same instance.
        /// </summary>
        public IMvxCommand UpdateCommand
        {
            get
            {
                this.updateCommand = this.updateCommand ?? new MvxCommand(this.UpdateCommandExecuted);
                return this.updateCommand;
            }
        }

        
        /// <summary>
        /// The defaulted parameter lets navigation omit it; ElectionTermsViewModel passes true when
        /// the profile has not yet been reviewed.
        /// </summary>
        public async void Init(bool continueToBallot = false)
        {
            this.IsBusy = true;
            this.Title = AppResources.ElectionProfile_Title;
            this.UpdateCommandLabel = AppResources.ElectionProfile_UpdateCommandText;

            this.continueToBallotView = continueToBallot;

            // With no current election nothing is loaded and only the busy flag is cleared again.
            if (Election.Instance.CurrentElectionItem != null)
            {
                var electionItem = Election.Instance.CurrentElectionItem;
                this.ElectionTitle = electionItem.Title;
                
                var electionProfile = await this.electionModel.GetElectionProfile(Election.Instance.CurrentElectionItem.Id);
                // The reviewed flag is cached even when the profile comes back null. The key is
                // the resource prefix with the election id appended, for example the prefix
                // followed by "42" for id 42, and it expires two days after this call.
                await this.Cache.InsertObjectLocal<bool>(AppResources.CacheReviewedProfileKey + electionItem.Id, true, DateTimeOffset.Now.AddDays(2));
                
                // Description and items keep their previous values when no profile is returned.
                if (electionProfile != null)
                {
                    this.Description = electionProfile.HelpText;
                    // The mapped array is copied into a new ObservableCollection and assigned
                    // through the property, so bindings see a collection change notification.
                    this.ElectionSelfDefinitionItems = new ObservableCollection<ElectionSelfDefinitionDto>(electionProfile.SelfDefinitions.Select(s => s.MapToDto()).ToArray());
                }
            }
            
            this.IsBusy = false;
        }

        internal async void UpdateCommandExecuted()
        {
            this.IsBusy = true;

            // Starts empty so that, when no election is current and nothing is posted, the flow
            // falls through to the ballot or close branch.
            var popupMessage = string.Empty;
            if (Election.Instance.CurrentElectionItem != null)
            {
                // Each DTO is mapped back to a model object; the user's edits are read from the
                // bound items collection.
                var definitions = this.ElectionSelfDefinitionItems.MapToModel();
                popupMessage = await this.electionModel.PostElectionProfile(Election.Instance.CurrentElectionItem.Id, definitions);
            }
            
            // Busy is cleared before navigating, so the indicator is gone when the next view
            // appears.
            this.IsBusy = false;

            // A non-empty reply from the post is treated as a message to show, and the user stays
            // on this flow.
            if (!string.IsNullOrEmpty(popupMessage))
            {
                this.ShowViewModel<PopUpViewModel>(new { message = popupMessage });
            }
            else if(continueToBallotView)
            {
                this.ShowViewModel<ElectionBallotViewModel>();
            }
            else
            {
                this.Close(this);
            }
        }
        #endregion
    }

}
