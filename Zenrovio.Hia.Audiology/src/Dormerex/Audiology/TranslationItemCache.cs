using System;
using System.Collections.Concurrent;
using Zenrovio.Translation;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// Cache class to store the translation item. This will make sure that the TranslationItem is initialized again when the properties like locale is changed.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class TranslationItemCache<T>
    {
        private Func<T> _factory;
        private ConcurrentDictionary<string, T> _cache = new ConcurrentDictionary<string, T>();
        public TranslationItemCache(Func<T> factory)
        {
            _factory = factory;
        }
        private TranslationItemCache() { }
        public T GetItem()
        {
            // The key joins target audience and locale as strings, so changing either one builds
            // and caches a new item; older entries are kept and never removed. A different pair
            // whose joined text is identical would share an entry.
            string key = TranslationManager.TargetAudience + TranslationManager.Locale;
            // GetOrAdd can call the factory more than once under contention, but only one result
            // is stored and returned for the key.
            return _cache.GetOrAdd(key, x => _factory());
        }
    }
}
