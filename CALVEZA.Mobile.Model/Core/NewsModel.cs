/*
 * Reads news lists, news searches and single articles from the content api, each through the cache
 * with GetOrFetch, and unwraps the Items or Item of the returned response. Keys start with
 * CacheKeys.NewsListItem, followed by "?" and the query, "?containsText=" and the search text, or
 * "/" and the article id, so lists, searches and articles are cached apart.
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
    public class NewsModel : ModelBase, INewsModel
    {
        public NewsModel(ILog log, IAppSettings appSettings, IWebService webService, ICache cache)
            : base(log, appSettings, webService, cache)
        {
        }

        public async Task<IEnumerable<ContentListItem>> News(Dictionary<string, string> parameters = null, bool forceRefresh = false)
        {
            var contentApi = GetApi<IContentApi>();
            var query = GetDynamicQuerystring(parameters);
            var response = await Cache.GetOrFetch(Log, CacheKeys.NewsListItem + "?" + query, () => contentApi.News(query), ContentItemCacheTime, forceRefresh, new NewsListItemsResponse());
            return response.Items;
        }

        public async Task<IEnumerable<ContentListItem>> NewsSearch(string searchKey, bool forceRefresh = false)
        {
            var contentApi = GetApi<IContentApi>();
            var response = await Cache.GetOrFetch(Log, CacheKeys.NewsListItem + "?containsText=" + searchKey, () => contentApi.NewsSearch(searchKey), ContentItemCacheTime, forceRefresh, new NewsListItemsResponse());
            return response.Items;
        }

        public async Task<ContentItem> NewsArticle(int id, bool forceRefresh = false)
        {
            var contentApi = GetApi<IContentApi>();
            // forceRefresh invalidates prefix + "/" + id, for example "/12" for id 12, before
            // reading, so the api is called again.
            var response = await Cache.GetOrFetch(Log, CacheKeys.NewsListItem + "/" + id, () => contentApi.NewsArticle(id), ContentItemCacheTime, forceRefresh, new NewsArticleResponse());
            return response.Item;
        }
    }
}
