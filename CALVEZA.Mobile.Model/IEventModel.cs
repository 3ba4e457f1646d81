/*
 * Contract for event listings: a parameterised list, a search by key, events near a latitude and
 * longitude, and one event's details by id; each method takes an optional forceRefresh flag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALVEZA.Mobile.Model.DataObjects;

namespace CALVEZA.Mobile.Model
{
    public interface IEventModel : IModelBase
    {
        Task<IEnumerable<ContentListItem>> Events(
            Dictionary<string, string> parameters = null,
            bool forceRefresh = false);

        Task<IEnumerable<ContentListItem>> EventsSearch(
            string searchKey,
            bool forceRefresh = false);

        Task<IEnumerable<ContentListItem>> EventsLocation(
            double latitude,
            double longitude,
            bool forceRefresh = false);

        Task<ContentItem> EventDetails(int id, bool forceRefresh = false);
    }
}
