using System;
using System.Collections;
using System.Runtime.Serialization;

namespace Zenrovio.Framework.Collections
{
    /// <summary>
    /// A simple dictionary built on top of an array. Array indexes are used to store values, providing very
    /// fast lookup times.
    /// </summary>
    [Serializable]
    public class ArrayDictionary : IDictionary
    {
        /// <summary>
        /// The key range is fixed at construction; a key's hash code is its slot offset from
        /// _minHashcode.
        /// </summary>
        private int _minHashcode;
        private int _maxHashcode;
        private object[] _array;

        /// <summary>
        /// Creates an array dictionary that can contain keys between the specified minimum and maximum values.
        /// The hashcode of the keys must not be outside this range.
        /// </summary>
        /// <param name="minimumHashcode">The minimum hashcode value that will need to be stored in the dictionary.</param>
        /// <param name="maximumHashcode">The maximum hashcode value that will need to be stored in the dictionary.</param>
        public ArrayDictionary(int minimumHashcode, int maximumHashcode)
        {
            if (maximumHashcode < minimumHashcode)
            {
                throw new ArgumentException("The maximum hashcode value specified is less than the minumum value specified.");
            }

            _minHashcode = minimumHashcode;
            _maxHashcode = maximumHashcode;
            // One slot for each value in the inclusive range. For example, min -2 and max 3 give 6
            // slots, and key hash 0 goes to slot 2. A very wide range can overflow int or exhaust
            // memory.
            _array = new object[_maxHashcode - _minHashcode + 1];
            // Filling with the sentinel marks every slot empty, so stored nulls can be told apart
            // from absent keys.
            Clear();
        }

        /// <summary>
        /// Creates an array dictionary that can contain keys that will be Enumerations of the specified type.
        /// </summary>
        /// <param name="enumType"></param>
        public ArrayDictionary(Type enumType)
        {
            int minValue;
            int maxValue;
            // The enum's smallest and largest Int32 values set the range; this relies on enum keys
            // hashing to their underlying value.
            TypeUtl.GetMinAndMaxInt32EnumValues(enumType, out minValue, out maxValue);

            _minHashcode = minValue;
            _maxHashcode = maxValue;
            _array = new object[_maxHashcode - _minHashcode + 1];
            Clear();
        }

        #region IDictionary Members

        /// <summary>
        /// Always returns false.
        /// </summary>
        public virtual bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Retrieve enumerator for array dictionary.
        /// </summary>
        /// <returns></returns>
        public virtual IDictionaryEnumerator GetEnumerator()
        {
            return new ArrayDictionaryEnumerator(this);
        }

        /// <summary>
        /// Retrieves the value out of the array dictionary specified by the given key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public virtual object this[object key]
        {
            get
            {
                // The getter returns null both for an absent key and for a stored null, and throws
                // if the key is out of range.
                object returnValue = _array[GetAndValidateHashCode(key) - _minHashcode];
                return returnValue == NoValueObject.Value ? null : returnValue;
            }
            // The setter adds or overwrites without checking for duplicates; only Add rejects an
            // existing key.
            set { _array[GetAndValidateHashCode(key) - _minHashcode] = value; }
        }

        /// <summary>
        /// Remove the key and associated value. No exception is thrown if the key is not found.
        /// </summary>
        /// <param name="key"></param>
        public virtual void Remove(object key)
        {
            // Removing an absent key just rewrites the sentinel, but a key outside the range still
            // throws.
            _array[GetAndValidateHashCode(key) - _minHashcode] = NoValueObject.Value;
        }

        /// <summary>
        /// Return true if the dictionary contains the given key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public virtual bool Contains(object key)
        {
            return _array[GetAndValidateHashCode(key) - _minHashcode] != NoValueObject.Value;
        }

        /// <summary>
        /// Removes all the key/value pairs from the hash table.
        /// </summary>
        public virtual void Clear()
        {
            // Clear does not shrink the array; its cost is proportional to the whole range, not to
            // the number of entries.
            for (int i = 0; i <= _maxHashcode - _minHashcode; i++)
            {
                _array[i] = NoValueObject.Value;
            }
        }

        /// <summary>
        /// A list of values contains all the values in the Hashtable in an ICollection.
        /// </summary>
        public virtual ICollection Values
        {
            get
            {
                // Values come back in ascending key order, and stored nulls are included.
                ArrayList values = new ArrayList();
                foreach (object value in _array)
                {
                    if (value != NoValueObject.Value)
                    {
                        values.Add(value);
                    }
                }
                return values;
            }
        }

        /// <summary>
        /// Add an element to the hashtable with the given key/value pair.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public virtual void Add(object key, object value)
        {
            if (Contains(key))
            {
                throw new ArgumentException("An element with the same key already exists.");
            }
            this[key] = value;
        }

        /// <summary>
        /// A list of keys contains all the keys in the Hashtable in an ICollection.
        /// </summary>
        public virtual ICollection Keys
        {
            get
            {
                ArrayList keys = new ArrayList();
                for (int i = 0; i <= _maxHashcode - _minHashcode; i++)
                {
                    if (_array[i] != NoValueObject.Value)
                    {
                        // Keys are rebuilt as boxed ints from their slot position, not as the key
                        // objects that were originally stored. An enum key therefore comes back as
                        // its int value.
                        keys.Add(i + _minHashcode);
                    }
                }
                return keys;
            }
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        public virtual bool IsFixedSize
        {
            get { return false; }
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// Useful in applications that modify the collection from multiple threads.
        /// </summary>
        public virtual bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Count of the number of entries in dictionary (excludes null entries).
        /// </summary>
        public virtual int Count
        {
            get
            {
                int count = 0;
                // Count scans every slot, so it costs O(range) each time it is read.
                foreach (object entry in _array)
                {
                    if (entry != NoValueObject.Value)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Copies the elements of the Hashtable to an Array, starting at a particular Array index.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        public virtual void CopyTo(Array array, int index)
        {
            // No bounds check is made; a target array that is too small throws from SetValue part
            // way through the copy.
            foreach (DictionaryEntry entry in this)
            {
                array.SetValue(entry, index++);
            }
        }

        /// <summary>
        /// Always returns null. Not needed by this application.
        /// </summary>
        public virtual object SyncRoot
        {
            // Returns null, so code that locks on SyncRoot throws ArgumentNullException.
            get { return null; }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new ArrayDictionaryEnumerator(this);
        }
        #endregion

        /// <summary>
        /// Fetches hashcode for a key and throws an exception if its out of range.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected virtual int GetAndValidateHashCode(object key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key is a null reference");
            }

            // Any key type is accepted whose GetHashCode falls in the range, so two different keys
            // with the same hash share a slot.
            int hashcode = key.GetHashCode();
            if (hashcode < _minHashcode || hashcode > _maxHashcode)
            {
                throw new ArgumentException("The key hashcode is outside of the allowable range.");
            }
            return hashcode;
        }

        /// <summary>
        /// Used to enumerate over the keys/values of the array dictionary.
        /// </summary>
        protected class ArrayDictionaryEnumerator : IDictionaryEnumerator
        {
            private ArrayDictionary _arrayDictionary;
            private IEnumerator _keyEnumerator;
            private DictionaryEntry _currentEntry;

            /// <summary>
            /// Constructor. Used by the Array Dictionary class. Construct an enumerator over the Array Dictionary's
            /// keys.
            /// </summary>
            /// <param name="arrayDictionary"></param>
            public ArrayDictionaryEnumerator(ArrayDictionary arrayDictionary)
            {
                _arrayDictionary = arrayDictionary;
                // The key list is taken as a snapshot when the enumerator is built; later changes
                // do not show up in the keys visited.
                _keyEnumerator = _arrayDictionary.Keys.GetEnumerator();
            }

            #region IEnumerator Members

            /// <summary>
            /// Returns the entry at the current position of the enumerator.
            /// </summary>
            public object Current
            {
                get
                {
                    // Getting this property from the keyenumerator will fail if there is a concurrency
                    // conflict - previous to this there was no such access on a regular basis, but now
                    // we want to ensure that the enumerator has a current element before we access it's entry
                    // so we can throw concurrency exceptions when appropriate.
                    object dummy = _keyEnumerator.Current;
                    return _currentEntry;
                }
            }

            /// <summary>
            /// Advance the enumerator to the next position.
            /// </summary>
            /// <returns></returns>
            public bool MoveNext()
            {
                bool success = _keyEnumerator.MoveNext();
                if (success)
                {
                    _currentEntry.Key = _keyEnumerator.Current;
                    // The value is looked up again when the enumerator moves, so a value changed
                    // after the snapshot is seen, and a removed key yields null.
                    _currentEntry.Value = _arrayDictionary[_currentEntry.Key];
                }

                return success;
            }

            /// <summary>
            /// Resets the enumerator to the beginning of the collection.
            /// </summary>
            public void Reset()
            {
                _keyEnumerator.Reset();
                // After a reset, Key and Value return null until MoveNext is called, while Current
                // and Entry throw.
                _currentEntry = new DictionaryEntry();
            }

            #endregion

            #region IDictionaryEnumerator Members

            /// <summary>
            /// Retrieve entry at current position of the enumerator.
            /// </summary>
            public DictionaryEntry Entry
            {
                get
                {
                    // Getting this property from the keyenumerator will fail if there is a concurrency
                    // conflict - previous to this there was no such access on a regular basis, but now
                    // we want to ensure that the enumerator has a current element before we access it's entry
                    // so we can throw concurrency exceptions when appropriate.
                    object dummy = _keyEnumerator.Current;
                    return _currentEntry;
                }
            }

            /// <summary>
            /// Retrieve the key at the current position of the enumerator.
            /// </summary>
            public object Key
            {
                get { return _currentEntry.Key; }
            }

            /// <summary>
            /// Retrieve the value at the current position of the enumerator.
            /// </summary>
            public object Value
            {
                get { return _currentEntry.Value; }
            }
            #endregion

        }

    }

    /// <summary>
    /// An object of this type is used when a null reference needs to be explicitly stored as a value
    /// in an array dictionary.
    /// </summary>
    [Serializable]
    internal class NoValueObject : IObjectReference
    {
        /// <summary>
        /// Resolves a deserialized instance to the single sentinel so reference comparisons hold.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public object GetRealObject(StreamingContext context)
        {
            return Value;
        }
        /// <summary>
        /// The private constructor keeps Value as the single sentinel, which the dictionary
        /// compares by reference.
        /// </summary>
        private NoValueObject()
        {
        }

        /// <summary>
        /// The only instance of this class. Returned to clients that request it, and can be compared
        /// against in order to check for value presence.
        /// </summary>
        public static readonly NoValueObject Value = new NoValueObject();
    }
}
