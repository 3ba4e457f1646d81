/*
 * Contract for loading the app's menu, settings, home content and country list; each method takes
 * a forceRefresh flag that defaults to false.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALVEZA.Mobile.Model.DataObjects;

namespace CALVEZA.Mobile.Model
{
    public interface IApplicationModel : IModelBase
    {
        Task<IEnumerable<MenuSection>> Menu(bool forceRefresh = false);

        Task<ApiSettings> Settings(bool forceRefresh = false);

        Task<HomeContent> Home(bool forceRefresh = false);

        Task<List<Country>> Countries(bool forceRefresh = false);
    }
}
