/*
 * Gives view models access to the election api and decides per call whether to cache, swallow or
 * pass on failures. Lists and single elections go through the cache with GetOrFetch, keyed on
 * CacheKeys.ElectionListItem plus the query or id. Ballots, profiles and manifestos are fetched
 * fresh on each call through Log.Call, which logs a failure and returns an empty object. Accepting
 * terms and voting are not wrapped, so their exceptions reach the caller, while posting a profile
 * turns a failure into the default error text.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.Model.Enumerations;
using CALVEZA.Mobile.Model.WebServices;

namespace CALVEZA.Mobile.Model.Core
{
    public class ElectionModel : ModelBase, IElectionModel
    {
        public ElectionModel(ILog log, IAppSettings appSettings, IWebService webService, ICache cache)
            : base(log, appSettings, webService, cache)
        {
        }

        public async Task<IEnumerable<ContentListItem>> Elections(Dictionary<string, string> parameters = null, bool forceRefresh = false)
        {
            var electionApi = GetApi<IElectionApi>();
            // The same query text goes into both the cache key and the api call, so each distinct
            // set of parameters is cached on its own.
            var query = GetDynamicQuerystring(parameters);
            return await Cache.GetOrFetch(Log, CacheKeys.ElectionListItem + "?" + query, () => electionApi.GetElections(query), ContentItemCacheTime, forceRefresh, new ContentListItem[0]);
        }

        public async Task<ElectionItem> ElectionItem(int id, bool forceRefresh = false)
        {
            var electionApi = GetApi<IElectionApi>();
            // A single election is keyed with "/" and its id, for example prefix + "/7" for id 7,
            // so it stays apart from the "?" keys of the lists.
            return await Cache.GetOrFetch(Log, CacheKeys.ElectionListItem + "/" + id, () => electionApi.GetElectionItem(id), ContentItemCacheTime, forceRefresh, new ElectionItem());
        }

        public async Task<string> AcceptElectionTerms(int id)
        {
            // a failure reaches the caller, which shows it
            var response = await GetApi<IElectionApi>().AcceptTerms(id);
            // The body is read as text whatever the response status.
            return await response.Content.ReadAsStringAsync();
        }

        public async Task<ElectionBallot> GetElectionBallot(int id, int postId, bool isBallot)
        {
            var electionApi = GetApi<IElectionApi>();
            // isBallot true asks for the ballot and false for the candidate list; both give an
            // ElectionBallot, and a failure yields one whose Candidates is an empty array.
            return await Log.Call(() => isBallot ? electionApi.GetElectionBallot(id, postId) : electionApi.GetElectionCandidates(id, postId), new ElectionBallot());
        }

        public async Task<ElectionProfile> GetElectionProfile(int id)
        {
            var electionApi = GetApi<IElectionApi>();
            return await Log.Call(() => electionApi.GetElectionProfile(id), new ElectionProfile());
        }

        public async Task<string> PostElectionProfile(int id, SelfDefinition[] definitions)
        {
            var electionApi = GetApi<IElectionApi>();
            // ReadText returns the body text, or AppResources.DefaultError if the call throws.
            return await ReadText(() => electionApi.PostElectionProfile(id, new ElectionProfile { SelfDefinitions = definitions }));
        }

        public async Task<ElectionCandidateManifesto> GetElectionCandidateManifesto(int id)
        {
            var electionApi = GetApi<IElectionApi>();
            return await Log.Call(() => electionApi.GetElectionCandidateManifesto(id), new ElectionCandidateManifesto());
        }

        public async Task<ElectionBallotResponse> VoteForElectionPost(int ballotId, int postId, ElectionVoteCard ballot)
        {
            // a refused vote reaches the caller, which shows it
            return await GetApi<IElectionApi>().VoteForElectionPost(ballotId, postId, ballot);
        }

        private async Task<string> ReadText(Func<Task<HttpResponseMessage>> apiCall)
        {
            var result = string.Empty;
            try
            {
                var response = await apiCall();
                result = await response.Content.ReadAsStringAsync();
            }
            catch (Exception ex)
            {
                // The log entry names ReadText, not the public method that called it.
                Log.AppendException(ex, "ReadText");
                result = AppResources.DefaultError;
            }
            return result;
        }
    }
}
