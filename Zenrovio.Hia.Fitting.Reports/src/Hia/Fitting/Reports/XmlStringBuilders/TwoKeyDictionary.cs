/*
 * Keeps values under a pair of keys by packing both into a KeyValuePair that serves as the key of
 * one inner Dictionary, so pairs match by the default equality of both parts. Add and the
 * enumerator let a collection initializer of three-item entries fill it, and adding the same pair
 * twice throws ArgumentException.
 */
using System.Collections;
using System.Collections.Generic;

namespace Zenrovio.Hia.Fitting.Reports.XmlStringBuilders
{
    /// <summary>
    /// A dictionary whose entries are found by a pair of keys, filled with a collection initializer
    /// of { key1, key2, value } entries.
    /// </summary>
    internal class TwoKeyDictionary<TKey1, TKey2, TValue> : IEnumerable<KeyValuePair<KeyValuePair<TKey1, TKey2>, TValue>>
    {
        private readonly Dictionary<KeyValuePair<TKey1, TKey2>, TValue> _entries = new Dictionary<KeyValuePair<TKey1, TKey2>, TValue>();

        public TValue this[TKey1 key1, TKey2 key2]
        {
            // A pair that was never added throws KeyNotFoundException.
            get { return _entries[new KeyValuePair<TKey1, TKey2>(key1, key2)]; }
        }

        public void Add(TKey1 key1, TKey2 key2, TValue value)
        {
            _entries.Add(new KeyValuePair<TKey1, TKey2>(key1, key2), value);
        }

        public bool ContainsKey(TKey1 key1, TKey2 key2)
        {
            return _entries.ContainsKey(new KeyValuePair<TKey1, TKey2>(key1, key2));
        }

        public IEnumerator<KeyValuePair<KeyValuePair<TKey1, TKey2>, TValue>> GetEnumerator()
        {
            return _entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
