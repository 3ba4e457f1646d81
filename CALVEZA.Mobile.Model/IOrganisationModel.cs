/*
 * Contract for organisation content: a list filtered by optional query parameters, a search by
 * key, and one organisation's details by id, each with an optional forceRefresh flag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALVEZA.Mobile.Model.DataObjects;

namespace CALVEZA.Mobile.Model
{
    public interface IOrganisationModel : IModelBase
    {
        Task<IEnumerable<ContentListItem>> Organisations(
            Dictionary<string, string> parameters = null,
            bool forceRefresh = false);

        Task<IEnumerable<ContentListItem>> OrganisationsSearch(
            string searchKey,
            bool forceRefresh = false);

        Task<ContentItem> OrganisationDetails(int id, bool forceRefresh = false);
    }
}
