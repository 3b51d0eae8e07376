using System.Collections.Generic;

namespace Zenrovio.Framework
{
    /// <summary>
    /// A dictionary that keeps at most a fixed number of entries. When an entry is added to a full
    /// dictionary, the least recently used entry is dropped. Adding a key counts as a use, and so
    /// does <see cref="MarkKeyAsMostRecent"/>.
    /// </summary>
    public class RecentlyUsedDictionary<TKey, TValue>
    {
        private readonly int _capacity;
        private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> _entries;
        /// <summary>
        /// Most recent first, least recent last.
        /// </summary>
        private readonly LinkedList<KeyValuePair<TKey, TValue>> _order = new LinkedList<KeyValuePair<TKey, TValue>>();

        public RecentlyUsedDictionary(int capacity)
        {
            _capacity = capacity;
            _entries = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>(capacity);
        }

        public TValue this[TKey key]
        {
            get { return _entries[key].Value.Value; }
        }

        public bool ContainsKey(TKey key)
        {
            return _entries.ContainsKey(key);
        }

        /// <summary>
        /// Adds the entry as the most recent one; a key already present gets the new value.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            LinkedListNode<KeyValuePair<TKey, TValue>> node;
            if (_entries.TryGetValue(key, out node))
            {
                _order.Remove(node);
                _entries.Remove(key);
            }
            else if (_entries.Count >= _capacity && _order.Last != null)
            {
                _entries.Remove(_order.Last.Value.Key);
                _order.RemoveLast();
            }

            _entries[key] = _order.AddFirst(new KeyValuePair<TKey, TValue>(key, value));
        }

        public void MarkKeyAsMostRecent(TKey key)
        {
            LinkedListNode<KeyValuePair<TKey, TValue>> node;
            if (_entries.TryGetValue(key, out node))
            {
                _order.Remove(node);
                _order.AddFirst(node);
            }
        }
    }
}
