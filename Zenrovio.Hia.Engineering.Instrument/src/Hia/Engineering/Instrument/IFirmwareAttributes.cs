using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// Interface for Attribute IDs, ala QuTE.
    /// </summary>
    public interface IFirmwareAttributes
    {
        /// <summary>
        /// Reads one attribute for a memory and channel. The value is returned as a double whatever
        /// its storage type.
        /// </summary>
        double GetAttributeValue(MemoryTypeID memType, AttributeIdentifier attributeID, int channel);
    }
}
