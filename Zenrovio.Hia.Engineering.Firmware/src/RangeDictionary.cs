using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Maps ranges of keys to values. A key belongs to a range when it lies between the range's
    /// minimum and maximum, both included; where ranges overlap, the one added first wins.
    /// </summary>
    /// <typeparam name="TKey">The comparable type of the range bounds.</typeparam>
    /// <typeparam name="TValue">The type of the values.</typeparam>
    public class RangeDictionary<TKey, TValue> where TKey : IComparable<TKey>
    {
        private readonly List<KeyValuePair<KeyValuePair<TKey, TKey>, TValue>> _ranges = new List<KeyValuePair<KeyValuePair<TKey, TKey>, TValue>>();

        /// <summary>
        /// Adds the value for all keys from minValue to maxValue.
        /// </summary>
        public void Add(TKey minValue, TKey maxValue, TValue value)
        {
            _ranges.Add(new KeyValuePair<KeyValuePair<TKey, TKey>, TValue>(new KeyValuePair<TKey, TKey>(minValue, maxValue), value));
        }

        /// <summary>
        /// Returns the value of the first range that contains the key, or the default value
        /// (null for a class) when no range does.
        /// </summary>
        public TValue GetValueFor(TKey key)
        {
            foreach (KeyValuePair<KeyValuePair<TKey, TKey>, TValue> range in _ranges)
            {
                if (key.CompareTo(range.Key.Key) >= 0 && key.CompareTo(range.Key.Value) <= 0)
                {
                    return range.Value;
                }
            }
            return default(TValue);
        }
    }
}
