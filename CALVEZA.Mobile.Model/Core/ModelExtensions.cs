using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;

namespace CALVEZA.Mobile.Model.Core
{
    /// <summary>
    /// CallerMemberName fills caller with the calling method's name, so log entries carry names
    /// like "LoadBasket" without passing them in.
    /// </summary>
    internal static class ModelExtensions
    {
        /// <summary>
        /// Reads through the cache (forceRefresh invalidates the key first); a failure is logged and gives the empty response.
        /// </summary>
        internal static async Task<T> GetOrFetch<T>(this ICache cache, ILog log, string key, Func<Task<T>> dataLoader, DateTimeOffset absoluteExpiration, bool forceRefresh, T empty, [CallerMemberName] string caller = null) where T : class
        {
            try
            {
                if (forceRefresh)
                {
                    await cache.InvalidateLocal(key);
                }
                // A null from the cache or the loader also gives empty, so callers see null only
                // when empty is null.
                return await cache.GetOrFetchObjectLocal(key, dataLoader, absoluteExpiration) ?? empty;
            }
            catch (Exception ex)
            {
                log.AppendException(ex, caller);
            }
            return empty;
        }

        /// <summary>
        /// Calls the api; a failure is logged and gives the empty response.
        /// </summary>
        internal static async Task<T> Call<T>(this ILog log, Func<Task<T>> apiCall, T empty, [CallerMemberName] string caller = null) where T : class
        {
            try
            {
                // A null reply also gives empty, so callers see null only when empty is null.
                return await apiCall() ?? empty;
            }
            catch (Exception ex)
            {
                log.AppendException(ex, caller);
            }
            return empty;
        }
    }
}
