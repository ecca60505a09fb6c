/*
 * Wraps one in-memory cache held in a static field, so every CacheHelper instance reads and writes
 * the same entries. Values are stored with an absolute expiry and read back typed, with default(T)
 * when the key is absent or expired.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using System;

namespace belroRel.Helpers
{
    public class CacheHelper
    {
        public static IMemoryCache _cache = new MemoryCache(new MemoryCacheOptions());

        public void Set<T>(string key, T value, DateTimeOffset absoluteExpiry)
        {
            CacheExtensions.Set(_cache, key, value, absoluteExpiry);
        }

        public T Get<T>(string key)
        {
            if (_cache.TryGetValue(key, out T val))
            {
                return val;
            }
            else
            {
                return default(T);
            }
        }
    }
}
