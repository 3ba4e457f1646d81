/*
 * Loads the app's menu, settings, home content and country list from the application API through
 * the cache, each under its own cache key and cache time, with forceRefresh passed through. Each
 * call hands GetOrFetch an empty response as its last argument and then maps the result. The menu
 * maps to its sections, the home response to a HomeContent, and the settings through ToApiSettings
 * into typed values.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.Model.Enumerations;
using CALVEZA.Mobile.Model.WebServices;

namespace CALVEZA.Mobile.Model.Core
{
    public class ApplicationModel : ModelBase, IApplicationModel
    {
        public ApplicationModel(ILog log, IAppSettings appSettings, IWebService webService, ICache cache)
            : base(log, appSettings, webService, cache)
        {
        }

        public async Task<IEnumerable<MenuSection>> Menu(bool forceRefresh = false)
        {
            var applicationApi = GetApi<IApplicationApi>();
            var response = await Cache.GetOrFetch(Log, CacheKeys.Menu.ToString(), () => applicationApi.Menu(), TwelveHourCacheTime, forceRefresh, new MenuResponse());
            return response.Sections;
        }

        public async Task<ApiSettings> Settings(bool forceRefresh = false)
        {
            var applicationApi = GetApi<IApplicationApi>();
            var response = await Cache.GetOrFetch(Log, CacheKeys.Settings.ToString(), () => applicationApi.Settings(), TwelveHourCacheTime, forceRefresh, new SettingsResponse());
            // The settings pass through ToApiSettings on each call, whether cached or fresh, so a
            // new ApiSettings is built every time.
            return ToApiSettings(response);
        }

        public async Task<HomeContent> Home(bool forceRefresh = false)
        {
            var applicationApi = GetApi<IApplicationApi>();
            var response = await Cache.GetOrFetch(Log, CacheKeys.HomeContent.ToString(), () => applicationApi.Home(), ContentItemCacheTime, forceRefresh, new HomeResponse());
            return new HomeContent { Content = response.Items, FeaturedContent = response.Featured };
        }

        public async Task<List<Country>> Countries(bool forceRefresh = false)
        {
            var applicationApi = GetApi<IApplicationApi>();
            return await Cache.GetOrFetch(Log, CacheKeys.Countries.ToString(), () => applicationApi.Countries(), OneDayCacheTime, forceRefresh, new List<Country>());
        }

        /// <summary>
        /// Turns the name/value lists of a settings response into an ApiSettings. Names are matched
        /// to enum members ignoring case, unknown names are skipped, and a repeated name overwrites
        /// the earlier value. Both Settings and FormFields must be non-null, since foreach over
        /// null throws.
        /// </summary>
        internal static ApiSettings ToApiSettings(SettingsResponse response)
        {
            var settings = new ApiSettings();
            foreach (var item in response.Settings)
            {
                ApiSettingKeys key;
                if (!Enum.TryParse(item.Name, true, out key))
                {
                    continue;
                }
                switch (key)
                {
                    case ApiSettingKeys.ApiVersion:
                        settings.ApiVersion = item.Setting;
                        break;
                    case ApiSettingKeys.BaseUrl:
                        settings.BaseUrl = item.Setting;
                        break;
                    case ApiSettingKeys.DefaultPageSize:
                        int pageSize;
                        // A value that isn't an integer becomes 0: "25" gives 25, while "25a" or
                        // an empty value gives 0.
                        settings.DefaultPageSize = int.TryParse(item.Setting, out pageSize) ? pageSize : 0;
                        break;
                    case ApiSettingKeys.TermsAndConditionsUrl:
                        settings.TermsAndConditionsUrl = item.Setting;
                        break;
                    case ApiSettingKeys.SagePayVendorName:
                        // This key's value lands in MerchantVendorName, a property named
                        // differently from its key.
                        settings.MerchantVendorName = item.Setting;
                        break;
                    case ApiSettingKeys.SagePayGatewayUrl:
                        settings.SagePayGatewayUrl = item.Setting;
                        break;
                    case ApiSettingKeys.RegistrationScheme:
                        settings.RegistrationScheme = item.Setting;
                        break;
                }
            }

            foreach (var group in response.FormFields)
            {
                ApiSettings.FormFieldGroups groupName;
                if (!Enum.TryParse(group.Name, true, out groupName))
                {
                    continue;
                }
                // This changes the response's own group and field objects: they get their typed
                // names and go into the dictionaries by reference.
                group.TypedName = groupName;
                foreach (var field in group.Fields)
                {
                    ApiSettings.FormFields fieldName;
                    // Fields with unknown names stay in Fields but get no TypedName and no
                    // FieldsDictionary entry.
                    if (Enum.TryParse(field.Name, true, out fieldName))
                    {
                        field.TypedName = fieldName;
                        group.FieldsDictionary[fieldName] = field;
                    }
                }
                // A group whose name repeats replaces the earlier one under the same key.
                settings.FormFieldGroupItems[groupName] = group;
            }
            return settings;
        }
    }
}
