using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Interfaces
{
    /// <summary>
    /// Looks up which parameter map belongs to a given memory type.
    /// </summary>
    public interface IMemoryParameterSetMapCollection
    {
        /// <summary>
        /// Finds a parameter mapping for the specified <see cref="MemoryTypeID"/>
        /// </summary>
        /// <param name="memType">The type of memory</param>
        /// <returns>The parameter map</returns>
        IParamMap FindParameterMap(MemoryTypeID memType);
    }
}
