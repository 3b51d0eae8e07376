using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// The platform's list of <see cref="ParamMap"/> entries, each pairing a memory block with the
    /// parameter set laid out in it.
    /// </summary>
    public class PlatformMap : List<ParamMap>
    {
        private bool m_DefinitionModified = false;

        /// <summary>
        /// Adds a map entry and marks the map as modified.
        /// </summary>
        public new void Add(ParamMap value)
        {
            base.Add(value);
            this.DefinitionModified = true;
        }

        /// <summary>
        /// Removes a map entry; the map is marked as modified when the entry was present.
        /// </summary>
        public new bool Remove(ParamMap value)
        {
            bool removed = base.Remove(value);
            if (removed)
            {
                this.DefinitionModified = true;
            }
            return removed;
        }

        /// <summary>
        /// The entry for the memory type, or null.
        /// </summary>
        public ParamMap Find(MemoryTypeID memoryType)
        {
            foreach (ParamMap paramMap in this)
            {
                if (paramMap.MemoryType == memoryType)
                {
                    return paramMap;
                }
            }
            return null;
        }

        /// <summary>
        /// The entry for the memory name, or null.
        /// </summary>
        public ParamMap Find(string memoryName)
        {
            foreach (ParamMap paramMap in this)
            {
                if (paramMap.MemoryName == memoryName)
                {
                    return paramMap;
                }
            }
            return null;
        }

        /// <summary>
        /// True when the map itself or any of its entries has been modified.
        /// </summary>
        public bool DefinitionModified
        {
            get
            {
                if (m_DefinitionModified)
                    return true;

                foreach (ParamMap paramMap in this)
                {
                    if (paramMap.DefinitionModified)
                    {
                        return true;
                    }
                }
                return false;
            }
            set
            {
                m_DefinitionModified = value;
            }
        }

        /// <summary>
        /// Clears the modified flag of the map and of all its entries.
        /// </summary>
        public void ClearDefinitionModifiedFlags()
        {
            this.DefinitionModified = false;
            foreach (ParamMap paramMap in this)
            {
                paramMap.DefinitionModified = false;
            }
        }
    }
}
