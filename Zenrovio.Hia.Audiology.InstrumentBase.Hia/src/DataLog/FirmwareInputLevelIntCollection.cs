/*
 * Wraps ArrayDictionary, keyed by the FirmwareInputLevel type, with a typed Int32 indexer. Reads
 * cast the stored value and writes go through base.Add.
 */
using System;
using Zenrovio.Framework.Collections;

using Zenrovio.Hia.Audiology.Instrument;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    /// <summary>
    /// Helper class to provide an indexable collection of Firmware:Int32 pairs;
    /// </summary>
    internal class FirmwareInputLevelIntCollection : ArrayDictionary
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public FirmwareInputLevelIntCollection() : base(typeof(FirmwareInputLevel))
        {}

        #endregion

        private Type BaseIndexType
        {
            get
            {
                return typeof(FirmwareInputLevel);
            }
        }

        public Int32 this[FirmwareInputLevel index]
        {
            get
            {
                return (Int32)base[index];
            }

            set
            {
                // Assignment is forwarded to Add rather than a setter, so behaviour on an existing
                // key is whatever ArrayDictionary.Add does.
                base.Add(index,value);
            }
        }

    }
}
