/*
 * Local key/object cache contract with optional absolute expiry, letting callers stay independent
 * of the concrete store, such as AkavacheCache.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;

namespace CALVEZA.Mobile.Common.Cache
{
    /// <summary>
    /// Methods return Unit to signal completion, not a value.
    /// </summary>
    public interface ICache
    {
        Task<IEnumerable<string>> GetAllKeysLocal();

        /// <summary>
        /// The fetchPredicate decides from a cached item's timestamp whether dataLoader should
        /// refresh it.
        /// </summary>
        Task<T> GetAndFetchLatestLocal<T>(string key, Func<Task<T>> dataLoader, Func<DateTimeOffset, bool> fetchPredicate, DateTimeOffset? absoluteExpiration);

        Task<T> GetObjectLocal<T>(string key);

        Task<T> GetOrFetchObjectLocal<T>(string key, Func<Task<T>> dataLoader, DateTimeOffset? absoluteExpiration = null);

        Task<Unit> InsertObjectLocal<T>(string key, T data, DateTimeOffset? absoluteExpiration = null);

        Task<Unit> InvalidateAllLocal();

        Task<Unit> InvalidateLocal(string key);

        Task<Unit> InvalidateLocal(IEnumerable<string> keys);

        Task<Unit> RemoveExpiredObjects();
    }
}
