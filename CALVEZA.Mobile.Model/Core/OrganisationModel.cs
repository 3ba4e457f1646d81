/*
 * Reads organisation lists, searches and details from the content api through the cache, in the
 * same pattern as the event and news models. Each method builds a key from
 * CacheKeys.OrganisationsListItem and lets GetOrFetch return the cached or freshly fetched
 * response, or a new empty one after a logged failure. It then returns that response's Items or
 * Item.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.Model.Enumerations;
using CALVEZA.Mobile.Model.WebServices;

namespace CALVEZA.Mobile.Model.Core
{
    public class OrganisationModel : ModelBase, IOrganisationModel
    {
        public OrganisationModel(ILog log, IAppSettings appSettings, IWebService webService, ICache cache)
            : base(log, appSettings, webService, cache)
        {
        }

        public async Task<IEnumerable<ContentListItem>> Organisations(Dictionary<string, string> parameters = null, bool forceRefresh = false)
        {
            var contentApi = GetApi<IContentApi>();
            var query = GetDynamicQuerystring(parameters);
            // A null parameters dictionary is passed to GetDynamicQuerystring as it is, and
            // whatever query it builds becomes part of the key.
            var response = await Cache.GetOrFetch(Log, CacheKeys.OrganisationsListItem + "?" + query, () => contentApi.Organisations(query), ContentItemCacheTime, forceRefresh, new OrganisationsListItemsResponse());
            return response.Items;
        }

        public async Task<IEnumerable<ContentListItem>> OrganisationsSearch(string searchKey, bool forceRefresh = false)
        {
            var contentApi = GetApi<IContentApi>();
            // A search shares the list prefix but not its keys, because of the "containsText="
            // part.
            var response = await Cache.GetOrFetch(Log, CacheKeys.OrganisationsListItem + "?containsText=" + searchKey, () => contentApi.OrganisationsSearch(searchKey), ContentItemCacheTime, forceRefresh, new OrganisationsListItemsResponse());
            return response.Items;
        }

        public async Task<ContentItem> OrganisationDetails(int id, bool forceRefresh = false)
        {
            var contentApi = GetApi<IContentApi>();
            var response = await Cache.GetOrFetch(Log, CacheKeys.OrganisationsListItem + "/" + id, () => contentApi.OrganisationDetail(id), ContentItemCacheTime, forceRefresh, new OrganisationsDetailResponse());
            return response.Item;
        }
    }
}
