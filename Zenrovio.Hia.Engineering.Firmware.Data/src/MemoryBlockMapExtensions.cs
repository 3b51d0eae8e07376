using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Data
{
    /// <summary>
    /// Conversions between the memory-type maps by name (older firmware definitions) and by
    /// MemoryTypeID.
    /// </summary>
    public static class MemoryBlockMapExtensions
    {
        /// <summary>
        /// The name map as a map by memory type, as the memory part's transactions convert it.
        /// </summary>
        public static IMemoryBlockMap ConvertToMemoryBlockMap(this Dictionary<string, string> nameMap)
        {
            return MemoryBlockReadTransaction.ToMemoryBlockMap(nameMap);
        }

        internal static string[] ToNames(MemoryTypeID[] ids)
        {
            string[] names = new string[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                names[i] = MemoryBlockDefinition.GetMemoryTypeName(ids[i]);
            }
            return names;
        }

        /// <summary>
        /// The map by memory type as a name map; memory types without a name are left out.
        /// </summary>
        internal static Dictionary<string, string> ToNameMap(IMemoryBlockMap map)
        {
            Dictionary<string, string> names = new Dictionary<string, string>();
            if (map != null)
            {
                foreach (KeyValuePair<MemoryTypeID, MemoryTypeID> pair in map)
                {
                    string key = MemoryBlockDefinition.GetMemoryTypeName(pair.Key);
                    string value = MemoryBlockDefinition.GetMemoryTypeName(pair.Value);
                    if (key != null && value != null)
                    {
                        names[key] = value;
                    }
                }
            }
            return names;
        }
    }
}
