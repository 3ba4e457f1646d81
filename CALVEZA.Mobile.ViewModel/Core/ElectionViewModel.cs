/*
 * Loads the election list for a navigation key and opens an election post when an item is chosen.
 * Init stores the key and performs the first load. LoadCommand reloads with that stored key,
 * taking only a force-refresh flag. Each load reads cached navigation parameters and the app
 * settings, then requests elections from the election model. Only VoterPost elections are kept,
 * and each is mapped to a list DTO using the settings' base URL.
 */
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Extensions;

using System.Collections.Generic;
using System.Linq;

using Cirrious.MvvmCross.ViewModels;

namespace CALVEZA.Mobile.ViewModel.Core
{
    using CALVEZA.Mobile.Model.Enumerations;

    public class ElectionViewModel : ViewModelBase
    {
        private readonly IApplicationModel applicationModel;
        private readonly IElectionModel electionModel;

        private IMvxCommand loadCommand;
        private List<ElectionListItemDto> electionItems;
        /// <summary>
        /// Kept from Init so the bool-only overload used by LoadCommand can reload the same list.
        /// </summary>
        private ParameterKey viewKey;

        private IMvxCommand itemSelectedCommand;

        private string noContentLabel;
        
        public ElectionViewModel(ILog log, IAppSettings appSettings, ICache cache, IApplicationModel applicationModel, IElectionModel electionModel)
            : base(log, appSettings, cache)
        {
            this.applicationModel = applicationModel;
            this.electionModel = electionModel;
        }

        public List<ElectionListItemDto> ElectionItems
        {
            get { return this.electionItems; }
            set { this.RaiseAndSetIfChanged(ref this.electionItems, value, () => this.ElectionItems); }
        }

        public IMvxCommand LoadCommand
        {
            get
            {
                // Bound to the overload taking only a bool, which reuses viewKey.
                this.loadCommand = this.loadCommand ?? new MvxCommand<bool>(this.LoadElectionItems);
                return this.loadCommand;
            }
        }

        public IMvxCommand ItemSelectedCommand
        {
            get
            {
                this.itemSelectedCommand = this.itemSelectedCommand ?? new MvxCommand<ElectionListItemDto>(this.ElectionItemSelected);
                return this.itemSelectedCommand;
            }
        }

        public string NoContentLabel
        {
            get { return this.noContentLabel; }
            set { this.RaiseAndSetIfChanged(ref this.noContentLabel, value, () => this.NoContentLabel); }
        }

        public void Init(ParameterKey key)
        {
            this.viewKey = key;
            this.LoadElectionItems(key, false);
        }

        internal void LoadElectionItems(bool forceRefresh)
        {
            this.LoadElectionItems(this.viewKey, forceRefresh);
        }

        /// <summary>
        /// A forced refresh drives IsRefreshing, for example a pull-to-refresh indicator, while a
        /// normal load drives IsBusy. Both flags are cleared at the end whichever was set.
        /// </summary>
        internal async void LoadElectionItems(ParameterKey key, bool forceRefresh)
        {
            if (forceRefresh)
            {
                this.IsRefreshing = true;
            }
            else
            {
                this.IsBusy = true;
            }

            try
            {
                var paramDictionary = await this.GetNavigationItemFromCache(key);

                var settings = await this.applicationModel.Settings(false);
                var electionResult = await this.electionModel.Elections(paramDictionary, forceRefresh);

                if (electionResult != null)
                {
                    // With three elections of which two are VoterPost, the list gets two items. A
                    // non-null but empty result yields an empty list and leaves NoContentLabel
                    // untouched.
                    this.ElectionItems = electionResult.Where(x => x.Type == ElectionType.VoterPost).Select(e => e.MapToElectionListItemDto(settings.BaseUrl)).ToList();
                }
                else
                {
                    // On a null result ElectionItems keeps its previous value and only the
                    // empty-state text is set.
                    this.NoContentLabel = AppResources.NoElectionsText;
                }
            }
            catch (System.Exception ex)
            {
                // Failures are logged under this method name and not rethrown; the flags below are
                // still cleared.
                this.Log.AppendException(ex, "LoadElectionItems");
            }

            this.IsRefreshing = false;
            this.IsBusy = false;
        }

        internal void ElectionItemSelected(ElectionListItemDto item)
        {
            // Only the item's id is passed on to the post view, wrapped in a ParameterId.
            var electionParam = new ParameterId { Id = item.Id };
            this.ShowViewModel<ElectionPostViewModel>(electionParam);
        }
    }
}
