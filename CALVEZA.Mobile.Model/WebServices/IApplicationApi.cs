/*
 * Refit interface for the application endpoints. Every request sends Accept: application/json, and
 * each GET maps to a relative path under the client's base address.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALVEZA.Mobile.Model.DataObjects;
using Refit;

namespace CALVEZA.Mobile.Model.WebServices
{
    [Headers("Accept: application/json")]
    public interface IApplicationApi
    {
        [Get("/application/settings")]
        Task<SettingsResponse> Settings();

        [Get("/application/home")]
        Task<HomeResponse> Home();

        [Get("/application/menu")]
        Task<MenuResponse> Menu();

        [Get("/application/settings/countries")]
        Task<List<Country>> Countries();
    }
}
