/*
 * Shared base for the models. It holds the log, app settings, web service and cache, and it builds
 * typed API clients that read the session id from Settings. It also supplies cache expiry times,
 * the device guid and cache-clearing helpers. Subclasses call GetApi for each request and pass the
 * expiry properties to the cache, while CleanCache and GetDeviceGuid read and write the shared
 * Settings values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Helpers;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.Model.Enumerations;

namespace CALVEZA.Mobile.Model.Core
{
    public abstract class ModelBase : IModelBase
    {
        private readonly IWebService webService;
        private readonly int contentItemCacheTimeInMinutes;

        protected ICache Cache { get; private set; }
        protected IAppSettings AppSettings { get; private set; }
        protected ILog Log { get; private set; }

        protected int ContentItemCacheTimeInMinutes
        {
            get { return this.contentItemCacheTimeInMinutes; }
        }

        /// <summary>
        /// Computed on every read, so each use gets the current time plus the five minutes set in
        /// the constructor.
        /// </summary>
        protected DateTimeOffset ContentItemCacheTime
        {
            get
            {
                return DateTimeOffset.Now.AddMinutes(
                    this.ContentItemCacheTimeInMinutes);
            }
        }

        protected DateTimeOffset OneDayCacheTime
        {
            // 1440 minutes is 24 hours, recomputed from the current time on each read.
            get { return DateTimeOffset.Now.AddMinutes(1440); }
        }

        protected DateTimeOffset TwelveHourCacheTime
        {
            get { return DateTimeOffset.Now.AddHours(12); }
        }

        protected ModelBase(
            ILog log,
            IAppSettings appSettings,
            IWebService webService,
            ICache cache)
        {
            Log = log;
            AppSettings = appSettings;
            this.webService = webService;
            Cache = cache;

            this.contentItemCacheTimeInMinutes = 5;
        }

        public async Task<System.Reactive.Unit> CleanCache()
        {
            var allKeys = await Cache.GetAllKeysLocal();
            Settings.SessionId = string.Empty;
            return await Cache.InvalidateLocal(allKeys);
        }

        /// <summary>
        /// A new guid is generated on every call but saved only when the stored one is Guid.Empty,
        /// so the first call fixes the device guid and later calls return it until something resets
        /// it to Empty.
        /// </summary>
        public async Task<Guid> GetDeviceGuid()
        {
            var deviceGuid = Guid.NewGuid();
            if (Settings.DeviceGuid == Guid.Empty)
            {
                Settings.DeviceGuid = deviceGuid;
            }
            return Settings.DeviceGuid;
        }

        /// <summary>
        /// Invalidates every local cache key that starts with any of the given prefixes; an
        /// exception stops the loop and is only logged.
        /// </summary>
        internal async Task ClearCacheForType(string[] startsWith)
        {
            try
            {
                var keys = await Cache.GetAllKeysLocal();

                foreach (var key in keys)
                {
                    foreach (var s in startsWith)
                    {
                        if (key.StartsWith(s))
                        {
                            await Cache.InvalidateLocal(key);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "ClearCacheForType");
            }
        }

        /// <summary>
        /// Joins the pairs as key=value with &amp; between them, escaping only the values. For
        /// example, page=2 and q="a b" give "page=2&amp;q=a%20b". A null or empty dictionary gives
        /// an empty string.
        /// </summary>
        internal string GetDynamicQuerystring(Dictionary<string, string> parameters)
        {
            var querystring = string.Empty;
            if (parameters != null && parameters.Any())
            {
                foreach (var parameter in parameters)
                {
                    querystring += string.Format("{0}={1}&", parameter.Key, Uri.EscapeDataString(parameter.Value));
                }
                querystring = querystring.Substring(0, querystring.Length - 1);
            }
            return querystring;
        }

        protected T GetApi<T>()
        {
            try
            {
                // Passes GetSessionId as a delegate rather than the current value, so the client's
                // handler can read Settings.SessionId when it needs it. On failure the exception
                // is logged and default(T), null for an interface, is returned.
                return webService.GenerateApi<T>(AppSettings.RestfulApiUri, GetSessionId);
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "GetApi");
            }
            return default(T);
        }

        private string GetSessionId()
        {
            return Settings.SessionId;
        }
    }
}
