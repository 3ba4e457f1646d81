/*
 * Contract for news content: a list filtered by optional query parameters, a search by key, and
 * one article by id, each with an optional forceRefresh flag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALVEZA.Mobile.Model.DataObjects;

namespace CALVEZA.Mobile.Model
{
    public interface INewsModel : IModelBase
    {
        Task<IEnumerable<ContentListItem>> News(
            Dictionary<string, string> parameters = null,
            bool forceRefresh = false);

        Task<IEnumerable<ContentListItem>> NewsSearch(
            string searchKey,
            bool forceRefresh = false);

        Task<ContentItem> NewsArticle(int id, bool forceRefresh = false);
    }
}
