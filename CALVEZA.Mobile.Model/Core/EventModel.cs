/*
 * Reads event lists, searches, nearby events and single events from the content api, each through
 * the cache with GetOrFetch. The api wraps results in response objects, so each method unwraps
 * Items or Item. On a failure, GetOrFetch returns a new empty response object, and the method
 * returns whatever that object's Items or Item holds.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.Model.Enumerations;
using CALVEZA.Mobile.Model.WebServices;

namespace CALVEZA.Mobile.Model.Core
{
    public class EventModel : ModelBase, IEventModel
    {
        public EventModel(ILog log, IAppSettings appSettings, IWebService webService, ICache cache)
            : base(log, appSettings, webService, cache)
        {
        }

        public async Task<IEnumerable<ContentListItem>> Events(Dictionary<string, string> parameters = null, bool forceRefresh = false)
        {
            var contentApi = GetApi<IContentApi>();
            var query = GetDynamicQuerystring(parameters);
            // Keyed by CacheKeys.EventsListItem plus the query, so each parameter set has its own
            // entry.
            var response = await Cache.GetOrFetch(Log, CacheKeys.EventsListItem + "?" + query, () => contentApi.Events(query), ContentItemCacheTime, forceRefresh, new EventListItemsResponse());
            return response.Items;
        }

        public async Task<IEnumerable<ContentListItem>> EventsSearch(string searchKey, bool forceRefresh = false)
        {
            var contentApi = GetApi<IContentApi>();
            // Each search text has its own entry under "?containsText=", with the text appended as
            // given.
            var response = await Cache.GetOrFetch(Log, CacheKeys.EventsListItem + "?containsText=" + searchKey, () => contentApi.EventsSearch(searchKey), ContentItemCacheTime, forceRefresh, new EventListItemsResponse());
            return response.Items;
        }

        public async Task<IEnumerable<ContentListItem>> EventsLocation(double latitude, double longitude, bool forceRefresh = false)
        {
            var contentApi = GetApi<IContentApi>();
            // Invariant culture keeps "." as the decimal point, so lat 51.5 and lng -0.12 always
            // key as "?lat=51.5&lng=-0.12" whatever the device language; any change in position
            // makes a new entry.
            var key = string.Format(CultureInfo.InvariantCulture, "{0}?lat={1}&lng={2}", CacheKeys.GeoLocationEvents, latitude, longitude);
            var response = await Cache.GetOrFetch(Log, key, () => contentApi.EventsLocation(latitude, longitude), ContentItemCacheTime, forceRefresh, new EventListItemsResponse());
            return response.Items;
        }

        public async Task<ContentItem> EventDetails(int id, bool forceRefresh = false)
        {
            var contentApi = GetApi<IContentApi>();
            var response = await Cache.GetOrFetch(Log, CacheKeys.EventsListItem + "/" + id, () => contentApi.EventDetail(id), ContentItemCacheTime, forceRefresh, new EventDetailResponse());
            return response.Item;
        }
    }
}
