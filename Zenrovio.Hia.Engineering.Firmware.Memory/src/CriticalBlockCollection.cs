/*
 * Stores memory block names as strings while letting callers work with MemoryTypeID values. Each
 * MemoryTypeID member turns its argument into a name with MemoryBlockDefinition.GetMemoryTypeName
 * and then calls the matching List<string> member. Each read turns a stored name back into an ID
 * with GetIdOfMemoryString. The same object also acts as an enumerator of MemoryTypeID through the
 * shared stringEnumerator field: GetEnumerator sets it, and Current, MoveNext, Reset and Dispose
 * use it, so GetEnumerator must run before those members.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Firmware.Memory
{
    /// <summary>
    /// Collection class defines the list of critical blocks
    /// </summary>
    /// <remarks>
    /// Warning!  Although this class will act as a MemoryTypeID collection, all
    /// association in the DB are by string names.  Thus, MemoryTypeID (enum)
    /// values are translated to ints, which are then translated to the
    /// string values that they represent.
    /// </remarks>
    public class CriticalBlockCollection : List<string>
                                         , IList<MemoryTypeID>
                                         , IEnumerator<MemoryTypeID>
    {
        /// <summary>
        /// String enumerator behind the collection's own enumerator members; it is null until
        /// GetEnumerator runs and again after Dispose.
        /// </summary>
        IEnumerator<string> stringEnumerator;

        #region IList<MemoryTypeID> Members

        public void Add(MemoryTypeID item)
        {
            string stringValue = MemoryBlockDefinition.GetMemoryTypeName(item);
            // The string argument selects the List<string> overload, so the list holds the name
            // rather than the ID; IndexOf, Insert, Contains and Remove below work the same way.
            this.Add(stringValue);
        }

        public int IndexOf(MemoryTypeID item)
        {
            string stringValue = MemoryBlockDefinition.GetMemoryTypeName(item);
            return this.IndexOf(stringValue);
        }

        public void Insert(int index, MemoryTypeID item)
        {
            string stringValue = MemoryBlockDefinition.GetMemoryTypeName(item);
            this.Insert(index, stringValue);
        }

        /// <summary>
        /// Hides the string indexer for callers typed as this class: reads turn the stored name
        /// back into an ID, and writes store the ID's name. Code holding the object as
        /// List&lt;string&gt; still sees the names.
        /// </summary>
        public new MemoryTypeID this[int index]
        {
            get
            {
                String rtnVal = base[index];
                MemoryTypeID memType = (MemoryTypeID)MemoryBlockDefinition.GetIdOfMemoryString(rtnVal);

                return memType;
            }
            set
            {
                String name = MemoryBlockDefinition.GetMemoryTypeName(value);
                base[index] = name;
            }
        }

        #endregion // IList<MemoryTypeID> Members

        #region ICollection<MemoryTypeID> Members

        public bool Contains(MemoryTypeID item)
        {
            string stringValue = MemoryBlockDefinition.GetMemoryTypeName(item);
            return this.Contains(stringValue);
        }

        public void CopyTo(MemoryTypeID[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException();
            }
            int destLength = array.Length;
            // An arrayIndex equal to the array length is rejected even when the collection is
            // empty.
            if (arrayIndex < 0 || arrayIndex >= destLength)
            {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }
            // Example: three names into an array of five fit from arrayIndex 2, filling slots 2 to
            // 4, but not from arrayIndex 3, since 3 + 3 > 5.
            if( (arrayIndex + this.Count) > destLength)
            {
                throw new ArgumentException("The destination array is not large enough for the number of values.");
            }

            // The names are first copied out through the string CopyTo, then turned into IDs one
            // by one and written to the destination from arrayIndex on.
            string[] sourceArray = new string[Count];
            this.CopyTo(sourceArray, 0);
            for (int index = 0; index < this.Count; ++index)
            {
                MemoryTypeID memType = (MemoryTypeID)MemoryBlockDefinition.GetIdOfMemoryString(sourceArray[index]);
                array[index+arrayIndex] = memType;
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(MemoryTypeID item)
        {
            string stringValue = MemoryBlockDefinition.GetMemoryTypeName(item);
            return this.Remove(stringValue);
        }

        #endregion // ICollection<MemoryTypeID> Members

        #region IEnumerable<MemoryTypeID> Members

        /// <summary>
        /// Each call returns its own enumerator, so enumerations running at the same time
        /// do not disturb each other.
        /// </summary>
        public new IEnumerator<MemoryTypeID> GetEnumerator()
        {
            // Also resets the shared stringEnumerator to the start of the list; the collection's
            // own MoveNext and Current then walk that enumerator.
            this.stringEnumerator = base.GetEnumerator();
            return EnumerateIds();
        }

        /// <summary>
        /// Iterator that turns each stored name into an ID as it is reached; it walks the list
        /// independently of stringEnumerator.
        /// </summary>
        private IEnumerator<MemoryTypeID> EnumerateIds()
        {
            // The cast to List<string> makes foreach use the string enumerator rather than this
            // class's MemoryTypeID GetEnumerator, so the loop receives names.
            foreach (string name in (List<string>)this)
            {
                yield return (MemoryTypeID)MemoryBlockDefinition.GetIdOfMemoryString(name);
            }
        }

        #endregion // IEnumerable<MemoryTypeID> Members

        #region IEnumerator<MemoryTypeID> Members

        public MemoryTypeID Current
        {
            get 
            {
                String rtnVal =  this.stringEnumerator.Current;
                MemoryTypeID memType = (MemoryTypeID)MemoryBlockDefinition.GetIdOfMemoryString(rtnVal);

                return memType;
            }
        }

        #endregion // IEnumerator<MemoryTypeID> Members

        #region IDisposable Members

        /// <summary>
        /// Only drops the shared enumerator; MoveNext, Reset and Current then fail with a null
        /// reference until GetEnumerator is called again.
        /// </summary>
        public void Dispose()
        {
            this.stringEnumerator = null;
        }

        #endregion

        #region IEnumerator Members

        /// <summary>
        /// Returns the result of GetIdOfMemoryString boxed as it is, without the cast to
        /// MemoryTypeID that the generic Current applies.
        /// </summary>
        object System.Collections.IEnumerator.Current
        {
            get 
            {
                String rtnVal = this.stringEnumerator.Current;
                Object memType = MemoryBlockDefinition.GetIdOfMemoryString(rtnVal);

                return memType;
            }
        }

        /// <summary>
        /// Advances the shared enumerator set by the last GetEnumerator call, not the iterator that
        /// call returned.
        /// </summary>
        public bool MoveNext()
        {
            return this.stringEnumerator.MoveNext();
        }

        public void Reset()
        {
            this.stringEnumerator.Reset();
        }

        #endregion
    }
}
