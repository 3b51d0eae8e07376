using System;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Linq;

namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    /// <summary>
    /// Container class for a collection of memory in which a value is allowed to exist.
    /// </summary>
    public sealed class MemoryTypeIDSet : IEnumerable<MemoryTypeID>
    {
        /// <summary>
        /// Kept as a list so the order of insertion is the order used when iterating memories.
        /// </summary>
        private readonly List<MemoryTypeID> _values = new List<MemoryTypeID>();

        public MemoryTypeIDSet()
        {

        }

        private MemoryTypeIDSet(MemoryTypeID value)
        {
            _values.Add(value);
        }

        /// <summary>
        /// Allow implicit casting of a <see cref="MemoryTypeID"/> to a <see cref="MemoryTypeIDSet"/>.
        /// </summary>
        /// <param name="value">The value to convert to a <see cref="MemoryTypeIDSet"/></param>
        /// <returns>A new <see cref="MemoryTypeIDSet"/></returns>
        public static implicit operator MemoryTypeIDSet(MemoryTypeID value)
        {
            // Lets a single memory be passed where a set is expected, and makes a chain like A & B
            // & C possible.
            return new MemoryTypeIDSet(value);
        }

        /// <summary>
        /// Join a <see cref="MemoryTypeIDSet"/> and a <see cref="MemoryTypeID"/>.
        /// Exceptions are thrown when the <see cref="MemoryTypeIDSet"/> already contains the 
        /// <see cref="MemoryTypeID"/>.
        /// </summary>
        /// <param name="set">Left hand side</param>
        /// <param name="value">Right hand side</param>
        /// <returns>The updated <see cref="MemoryTypeIDSet"/>.</returns>
        public static MemoryTypeIDSet operator &(MemoryTypeIDSet set, MemoryTypeID value)
        {
            // The set is mutated and returned, not copied, so a set stored in a variable is
            // changed by every join made with it.
            if (set._values.Contains(value))
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Set already contains {0}", value));
            }
            set._values.Add(value);
            return set;
        }
        
        /// <summary>
        /// Join a <see cref="MemoryTypeIDSet"/> and a <see cref="MemoryTypeID"/>.
        /// Exceptions are thrown when the <see cref="MemoryTypeIDSet"/> already contains the 
        /// <see cref="MemoryTypeID"/>.
        /// </summary>
        /// <param name="value">Left hand side</param>
        /// <param name="set">Right hand side</param>
        /// <returns>The updated <see cref="MemoryTypeIDSet"/>.</returns>
        public static MemoryTypeIDSet operator &(MemoryTypeID value, MemoryTypeIDSet set)
        {
            if (set._values.Contains(value))
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Set already contains {0}", value));
            }
            // With the memory on the left, it is placed at the front, so the written order of a
            // chain is kept during iteration.
            set._values.Insert(0, value);
            return set;
        }

        /// <summary>
        /// Simple query to return whether or not the <see cref="MemoryTypeIDSet"/> contains a given 
        /// <see cref="MemoryTypeID"/>.
        /// </summary>
        /// <param name="value">A given <see cref="MemoryTypeID"/></param>
        /// <returns>A boolean determining whether the value is contained within this set.</returns>
        public bool Contains(MemoryTypeID value)
        {
            return _values.Contains(value);
        }


        #region IEnumerable<MemoryTypeID> Members

        public IEnumerator<MemoryTypeID> GetEnumerator()
        {
            foreach (var v in _values)
            {
                yield return v;
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
