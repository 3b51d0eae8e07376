using System;
using System.Linq;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    /// <summary>
    /// Adds the memory name, so that rows from several memories can share one list.
    /// </summary>
    public class DisplayParametersFromMultiMemorys : DisplayParameter
    {
        /// <summary>
        /// Memory location as a string converted from the MemoryTypeID
        /// </summary>
        public string MemoryLocation
        {
            get;
            set;
        }

    }
}
