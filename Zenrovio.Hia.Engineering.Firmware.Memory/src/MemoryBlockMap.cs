/*
 * Stores a map from one memory type to another as a pair of type names in the base string
 * dictionary. The MemoryTypeID members turn ids into names with GetMemoryTypeName before each
 * lookup, and turn stored names back into ids with GetIdOfMemoryString. The indexer getter is the
 * exception: it uses MemoryTypeIDStrings. Keys and Values return side lists that the MemoryTypeID
 * Add and Remove overloads keep alongside the base dictionary. Enumeration and CopyTo instead
 * rebuild id pairs from the base dictionary's own keys.
 */
using System;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using System.Collections.Generic;
namespace Zenrovio.Hia.Engineering.Firmware.Memory
{

    /// <summary>
    /// Stores name-to-name pairs in the base dictionary. _keys and _values keep the MemoryTypeID
    /// forms in insertion order for Keys and Values.
    /// </summary>
    public class MemoryBlockMap : Dictionary<string, string>
                                , IDictionary<MemoryTypeID, MemoryTypeID>
                                , IMemoryBlockMap
    {

        /// <summary>
        /// Holds key ids in the order they were passed to Add. Keys returns this list itself, so a
        /// caller holding it sees later adds and removes.
        /// </summary>
        private List<MemoryTypeID> _keys = new List<MemoryTypeID>();
        /// <summary>
        /// Holds value ids in the same order as _keys. A value repeats when several keys map to it,
        /// and List.Remove drops the first equal entry.
        /// </summary>
        private List<MemoryTypeID> _values = new List<MemoryTypeID>();

        #region IDictionary<MemoryTypeID, MemoryTypeID> Members

        /// <summary>
        /// The lists are added to before base.Add, so a duplicate key still reaches the lists
        /// before base.Add throws.
        /// </summary>
        public void Add(MemoryTypeID key, MemoryTypeID value)
        {
			// Both ids are converted to names before either list or the base dictionary is
			// changed.
			String sKey = MemoryBlockDefinition.GetMemoryTypeName(key);
			String sVal = MemoryBlockDefinition.GetMemoryTypeName(value);

            this._keys.Add(key);
            this._values.Add(value);

            base.Add(sKey, sVal);
        }

        public new MemoryTypeID this[MemoryTypeID key]
        {
            get
            {
                String sKey = MemoryBlockDefinition.GetMemoryTypeName(key);
                // The base indexer throws KeyNotFoundException when no entry has this key name.
                String valString = base[sKey];
                // Looks up the value through the MemoryTypeIDStrings map, not GetIdOfMemoryString,
                // and throws if the key is absent.
                MemoryTypeID valType = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[valString];
                return valType;
            }
            set
            {
                String sKey = MemoryBlockDefinition.GetMemoryTypeName(key);
                String sVal = MemoryBlockDefinition.GetMemoryTypeName(value);

                // Adds or replaces the name pair in the base dictionary only, and _keys and
                // _values are left as they are.
                base[sKey] = sVal;
            }
        }

        public bool ContainsKey(MemoryTypeID key)
        {
            String sKey = MemoryBlockDefinition.GetMemoryTypeName(key);
            // Compares by name, so two ids that share a name count as the same key.
            return base.ContainsKey(sKey);
        }

        public bool ContainsValue(MemoryTypeID value)
        {
            String sVal = MemoryBlockDefinition.GetMemoryTypeName(value);
            // Dictionary.ContainsValue scans every entry, so this check takes time in proportion
            // to Count.
            return base.ContainsValue(sVal);
        }

        public new ICollection<MemoryTypeID> Keys
        {
            get { return this._keys; }
        }

        public new bool Remove(MemoryTypeID key)
        {
            String sKey = MemoryBlockDefinition.GetMemoryTypeName(key);

            // An absent key returns false before _keys or _values are touched.
            if (!base.ContainsKey(sKey))
            {
                return false;
            }
            this._keys.Remove(key);
            // The stored value name is read before base.Remove, because it is needed to find the
            // value id to drop from _values.
            String valString = base[sKey];
            MemoryTypeID valType = (MemoryTypeID)MemoryBlockDefinition.GetIdOfMemoryString(valString);
            this._values.Remove(valType);

            return base.Remove(sKey);
        }

        public new bool TryGetValue(MemoryTypeID key, out MemoryTypeID value)
        {
            bool success = false;
            // When the key is missing, value is (MemoryTypeID)(-1) and false is returned.
            value = (MemoryTypeID)(-1);
            if (this.ContainsKey(key))
            {
                String sKey = MemoryBlockDefinition.GetMemoryTypeName(key);
                String valString = base[sKey];
                // Converts with GetIdOfMemoryString, while the indexer getter goes through
                // MemoryTypeIDStrings.
                value = (MemoryTypeID)MemoryBlockDefinition.GetIdOfMemoryString(valString);
                success = true;
            }

            return success;
        }

        public new ICollection<MemoryTypeID> Values
        {
            get { return this._values; }
        }

        #endregion // IDictionary<MemoryTypeID, MemoryTypeID> Members

        #region ICollection<KeyValuePair<MemoryTypeID, MemoryTypeID>> Members

        /// <summary>
        /// The lists are filled before the names are looked up. As in Add(key, value), a duplicate
        /// key reaches both lists before base.Add throws.
        /// </summary>
        public void Add(KeyValuePair<MemoryTypeID, MemoryTypeID> item)
        {
            this._keys.Add(item.Key);
            this._values.Add(item.Value);

            String sKey = MemoryBlockDefinition.GetMemoryTypeName(item.Key);
            String sVal = MemoryBlockDefinition.GetMemoryTypeName(item.Value);

            base.Add(sKey, sVal);
        }

        public bool Contains(KeyValuePair<MemoryTypeID, MemoryTypeID> item)
        {
            bool found = false;
            String sKey = MemoryBlockDefinition.GetMemoryTypeName(item.Key);
            // The pair is found only when the key name is present and its stored value name
            // converts back to item.Value.
            if (base.ContainsKey(sKey))
            {
                String valString = base[sKey];
                MemoryTypeID valType = (MemoryTypeID)MemoryBlockDefinition.GetIdOfMemoryString(valString);
                if (valType == item.Value)
                {
                    found = true;
                }
            }

            return found;
        }

        public void CopyTo(KeyValuePair<MemoryTypeID, MemoryTypeID>[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException();
            }
            int destLength = array.Length;
            // The start index must lie inside the array even when the map is empty, so an empty
            // destination array always throws here.
            if (arrayIndex < 0 || arrayIndex >= destLength)
            {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }
            // For example, with Count 3 and an array of length 5, arrayIndex 2 passes because 2 +
            // 3 = 5. With arrayIndex 3 the check fails because 3 + 3 = 6 > 5.
            if ((arrayIndex + this.Count) > destLength)
            {
                throw new ArgumentException("The destination array is not large enough for the number of values.");
            }

            string[] sourceArray = new string[Count];
            // Pairs are written in the base dictionary's key order, which need not match the order
            // of _keys.
            base.Keys.CopyTo(sourceArray, 0);
            for(int index = 0; index < this.Count; ++index)
            {
                MemoryTypeID memKeyType = (MemoryTypeID)MemoryBlockDefinition.GetIdOfMemoryString(sourceArray[index]);
                // Indexing with a string uses the base dictionary, which returns the stored value
                // name.
                MemoryTypeID memValueType = (MemoryTypeID)MemoryBlockDefinition.GetIdOfMemoryString(this[sourceArray[index]]);
                KeyValuePair<MemoryTypeID, MemoryTypeID> kvp = new KeyValuePair<MemoryTypeID, MemoryTypeID>(memKeyType, memValueType);
                array[index + arrayIndex] = kvp;
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(KeyValuePair<MemoryTypeID, MemoryTypeID> item)
        {
            bool removed = false;
            // Only removes the entry when both key and value match.
            if (this.Contains(item))
            {
                String sKey = MemoryBlockDefinition.GetMemoryTypeName(item.Key);
                this._keys.Remove(item.Key);
                // Removes the first equal value id. With repeated values, this can be an entry
                // that was added with another key.
                this._values.Remove(item.Value);
                removed = base.Remove(sKey);
            }
            return removed;
        }

        #endregion // ICollection<KeyValuePair<MemoryTypeID, MemoryTypeID>> Members

        #region IEnumerable<KeyValuePair<MemoryTypeID, MemoryTypeID>> Members

        /// <summary>
        /// Enumerates a snapshot list built at call time, so later changes to the map do not affect
        /// a running enumeration.
        /// </summary>
        public new IEnumerator<KeyValuePair<MemoryTypeID, MemoryTypeID>> GetEnumerator()
        {
            // The snapshot holds one pair per base entry, in base key order.
            List<KeyValuePair<MemoryTypeID, MemoryTypeID>> pairs = this.BuildEnumerator();
            return pairs.GetEnumerator();
        }

        private List<KeyValuePair<MemoryTypeID, MemoryTypeID>> BuildEnumerator()
        {
            // The list capacity is set to Count, since the snapshot holds exactly one pair for
            // each entry.
            List<KeyValuePair<MemoryTypeID, MemoryTypeID>> pairs = new List<KeyValuePair<MemoryTypeID, MemoryTypeID>>(this.Count);
            string[] sourceArray = new string[Count];
            base.Keys.CopyTo(sourceArray, 0);
            for (int index = 0; index < this.Count; ++index)
            {
                MemoryTypeID memKeyType = (MemoryTypeID)MemoryBlockDefinition.GetIdOfMemoryString(sourceArray[index]);
                // Indexing with the string key returns the stored value name from the base
                // dictionary, which is then converted to an id.
                MemoryTypeID memValueType = (MemoryTypeID)MemoryBlockDefinition.GetIdOfMemoryString(this[sourceArray[index]]);
                KeyValuePair<MemoryTypeID, MemoryTypeID> kvp = new KeyValuePair<MemoryTypeID, MemoryTypeID>(memKeyType, memValueType);
                pairs.Add(kvp);
            }
            return pairs;
        }

        #endregion
    }
}
