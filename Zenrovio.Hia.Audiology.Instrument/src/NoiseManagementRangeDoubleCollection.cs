using System;
using Zenrovio.Framework.Collections;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// A collection of double variables with with the look and feel of the NoiseManagementRange enumeratation.
    /// </summary>
    public class NoiseManagementRangeDoubleCollection : ArrayDictionary
    {
        /// <summary>
        /// Constructor to provide base type of underling ArrayDictionary.
        /// </summary>
        public NoiseManagementRangeDoubleCollection() : base(typeof(NoiseManagementRange))
        {
            // Every enum member gets an entry up front, so the typed indexer below has a stored
            // double for each NoiseManagementRange key before any caller writes one.
            foreach (NoiseManagementRange key in Enum.GetValues(typeof(NoiseManagementRange)))
            {
                Add(key, 0.0); // initialize to 0.0
            }
        }

        #region Overrides

        private Type BaseIndexType
        {
            get { return typeof(NoiseManagementRange); }
        }

        /// <summary>
        /// Indexer for the NoiseManagementCollection. This collection uses the NoiseManagementRange enum as a type safe key index.
        /// </summary>
        /// <param name="index">The NoiseManagementRange enum that is the 'key'</param>
        /// <returns>The value stored for that 'key'</returns>
        public double this[NoiseManagementRange index]
        {
            // The stored object is unboxed as double. A value placed in the base dictionary as
            // another type, such as a boxed int, makes this cast throw InvalidCastException.
            get { return (double)base[index]; }
            set { base[index] = value; }
        }

        #endregion Overrides
    }
}
