using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CALVEZA.Mobile.Common.Cache;
using Xunit;

// CALVEZA_DEVICE_DIR (the phone's storage) is one per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CALVEZA.Mobile.Tests.Common
{
    public class AkavacheCacheTests
    {
        public AkavacheCacheTests()
        {
            // Each test gets a new storage directory, so a cache file written by an earlier test
            // is never read here.
            Environment.SetEnvironmentVariable("CALVEZA_DEVICE_DIR", Path.Combine(Path.GetTempPath(), "calveza-test-" + Guid.NewGuid()));
        }

        [Fact]
        public async Task ExpiredObjectIsGoneAndGetOrFetchCallsTheLoader()
        {
            var cache = new AkavacheCache();
            // The expiry is a second in the past, so the entry is already expired when it is
            // written.
            await cache.InsertObjectLocal("news", "old", DateTimeOffset.Now.AddSeconds(-1));
            await cache.InsertObjectLocal("menu", "kept", DateTimeOffset.Now.AddMinutes(5));

            await Assert.ThrowsAsync<KeyNotFoundException>(() => cache.GetObjectLocal<string>("news"));
            Assert.Equal(new[] { "menu" }, await cache.GetAllKeysLocal());

            var loads = 0;
            Func<Task<string>> loader = () => { loads++; return Task.FromResult("fresh"); };
            Assert.Equal("fresh", await cache.GetOrFetchObjectLocal("news", loader, DateTimeOffset.Now.AddMinutes(5)));
            Assert.Equal("kept", await cache.GetOrFetchObjectLocal("menu", loader));
            // Only the expired "news" key reached the loader; "menu" was still cached, so it cost
            // no load.
            Assert.Equal(1, loads);

            // what was kept is still there for the next start of the app (a new cache reads the file)
            Assert.Equal("fresh", await new AkavacheCache().GetObjectLocal<string>("news"));
        }
    }
}
