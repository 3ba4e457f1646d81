// Stand-in for Akavache: BlobCache.LocalMachine keeps objects as JSON, with their absolute expiry, in a file
// under CALVEZA_DEVICE_DIR; expired objects are not returned and are dropped by Vacuum.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Akavache
{
    public static class BlobCache
    {
        private static JsonFileBlobCache localMachine;

        public static string ApplicationName { get; set; }

        public static JsonFileBlobCache LocalMachine
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("CALVEZA_DEVICE_DIR") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".calveza-device");
                var path = Path.Combine(dir, (ApplicationName ?? "Akavache") + ".cache.json");
                if (localMachine == null || localMachine.Path != path) localMachine = new JsonFileBlobCache(path);
                return localMachine;
            }
        }
    }

    public class JsonFileBlobCache
    {
        public class Entry
        {
            public string Json { get; set; }
            public DateTimeOffset Created { get; set; }
            public DateTimeOffset? Expires { get; set; }
        }

        private readonly Dictionary<string, Entry> entries;

        public JsonFileBlobCache(string path)
        {
            Path = path;
            entries = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(path)) : new Dictionary<string, Entry>();
        }

        public string Path { get; private set; }

        public Task<IEnumerable<string>> GetAllKeys()
        {
            lock (entries) return Task.FromResult<IEnumerable<string>>(entries.Where(e => Live(e.Value)).Select(e => e.Key).ToList());
        }

        /// <summary>
        /// A missing or expired key throws KeyNotFoundException at the call in this stub.
        /// Akavache's GetObject instead returns an IObservable that ends with that exception.
        /// </summary>
        public Task<T> GetObject<T>(string key)
        {
            Entry entry;
            lock (entries)
            {
                if (!entries.TryGetValue(key, out entry) || !Live(entry)) throw new KeyNotFoundException(key);
            }
            return Task.FromResult(JsonConvert.DeserializeObject<T>(entry.Json));
        }

        public async Task<T> GetOrFetchObject<T>(string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null)
        {
            lock (entries)
            {
                if (entries.TryGetValue(key, out var entry) && Live(entry)) return JsonConvert.DeserializeObject<T>(entry.Json);
            }
            var value = await fetchFunc();
            await InsertObject(key, value, absoluteExpiration);
            return value;
        }

        /// <summary>
        /// This stub returns a single value. It gives the cached one only when fetchPredicate is
        /// given and returns false for the entry's creation time, and otherwise the fetched one.
        /// Akavache's observable first yields any cached value and then the fetched one.
        /// </summary>
        public async Task<T> GetAndFetchLatest<T>(string key, Func<Task<T>> fetchFunc, Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? absoluteExpiration = null)
        {
            lock (entries)
            {
                if (entries.TryGetValue(key, out var entry) && Live(entry) && fetchPredicate != null && !fetchPredicate(entry.Created)) return JsonConvert.DeserializeObject<T>(entry.Json);
            }
            var value = await fetchFunc();
            await InsertObject(key, value, absoluteExpiration);
            return value;
        }

        public Task<Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            return Change(() => entries[key] = new Entry { Json = JsonConvert.SerializeObject(value), Created = DateTimeOffset.Now, Expires = absoluteExpiration });
        }

        public Task<Unit> Invalidate(string key)
        {
            return Change(() => entries.Remove(key));
        }

        public Task<Unit> Invalidate(IEnumerable<string> keys)
        {
            return Change(() => { foreach (var key in keys.ToList()) entries.Remove(key); });
        }

        public Task<Unit> InvalidateAll()
        {
            return Change(entries.Clear);
        }

        public Task<Unit> Vacuum()
        {
            return Change(() => { foreach (var key in entries.Where(e => !Live(e.Value)).Select(e => e.Key).ToList()) entries.Remove(key); });
        }

        private static bool Live(Entry entry)
        {
            return entry.Expires == null || entry.Expires > DateTimeOffset.Now;
        }

        private Task<Unit> Change(Action change)
        {
            lock (entries)
            {
                change();
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
                File.WriteAllText(Path, JsonConvert.SerializeObject(entries));
            }
            return Task.FromResult(Unit.Default);
        }
    }
}

namespace Akavache.Sqlite3
{
    // Stand-in for Akavache.Sqlite3's SQLitePersistentBlobCache: only named by LinkerPreserve to keep the type.
    public class SQLitePersistentBlobCache : JsonFileBlobCache
    {
        public SQLitePersistentBlobCache(string path) : base(path)
        {
        }
    }
}
