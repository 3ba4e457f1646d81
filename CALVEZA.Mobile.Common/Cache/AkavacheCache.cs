/*
 * Implements ICache by forwarding each call to Akavache's BlobCache.LocalMachine store and
 * awaiting the observable it returns. The constructor writes the static BlobCache.ApplicationName,
 * which Akavache uses to name its storage, so it affects every BlobCache user in the process.
 */
using Akavache;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;

namespace CALVEZA.Mobile.Common.Cache
{
    public class AkavacheCache : ICache
    {
        /// <summary>
        /// Every new instance rewrites the same static name, so creating more than one is harmless.
        /// </summary>
        public AkavacheCache ()
        {
            BlobCache.ApplicationName = "MSLAPP";
        }

        public async Task<IEnumerable<string>> GetAllKeysLocal() 
        {
            return await BlobCache.LocalMachine.GetAllKeys();
        }

        /// <summary>
        /// Awaiting an Rx observable yields its last value, so a cached item is skipped when
        /// fetchPredicate, given the stored entry's timestamp, triggers a reload.
        /// </summary>
        public async Task<T> GetAndFetchLatestLocal<T>(string key, Func<Task<T>> dataLoader, 
                                Func<DateTimeOffset, bool> fetchPredicate, DateTimeOffset? absoluteExpiration)
        {
            return await BlobCache.LocalMachine.GetAndFetchLatest(key, dataLoader, fetchPredicate, absoluteExpiration);
        }

        public async Task<T> GetObjectLocal<T>(string key)
        {
            return await BlobCache.LocalMachine.GetObject<T>(key);
        }

        /// <summary>
        /// Returns the stored object when present; otherwise it runs dataLoader once and stores its
        /// result.
        /// </summary>
        public async Task<T> GetOrFetchObjectLocal<T>(string key, Func<Task<T>> dataLoader, DateTimeOffset? absoluteExpiration = null)
        {
            return await BlobCache.LocalMachine.GetOrFetchObject(key, dataLoader, absoluteExpiration);
        }

        public async Task<Unit> InsertObjectLocal<T>(string key, T data, DateTimeOffset? absoluteExpiration = null)
        {
            return await BlobCache.LocalMachine.InsertObject(key, data, absoluteExpiration);
        }
        
        public async Task<Unit> InvalidateAllLocal()
        {
            return await BlobCache.LocalMachine.InvalidateAll();
        }


        public async Task<Unit> InvalidateLocal(string key) 
        {
            return await BlobCache.LocalMachine.Invalidate(key);
        }

        public async Task<Unit> InvalidateLocal(IEnumerable<string> keys)
        {
            return await BlobCache.LocalMachine.Invalidate(keys);
        }

        /// <summary>
        /// Vacuum purges entries whose absolute expiration has passed.
        /// </summary>
        public async Task<Unit> RemoveExpiredObjects()
        {
            return await BlobCache.LocalMachine.Vacuum();
        }
    }
}
