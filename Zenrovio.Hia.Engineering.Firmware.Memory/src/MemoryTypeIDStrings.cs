using System;
using Zenrovio.Hia;

namespace Zenrovio.Hia.Engineering.Firmware.Memory
{
    /// <summary> 
    /// Singleton which holds the MemoryTypeID string that match the MemoryTypeID enum.
    /// </summary>
    public sealed class MemoryTypeIDStrings
    {
        public static IntStringTranslater Instance
        {
            // Every call returns the one translator built when the class is first used, so all
            // callers share the same MemoryTypeID name mapping.
            get{ return _instance; }
        }

        /// <summary>
        /// Built once from the MemoryTypeID enum, so its names change only when that enum changes.
        /// </summary>
        private static IntStringTranslater _instance = new IntStringTranslater(typeof(MemoryTypeID));
    }
}
