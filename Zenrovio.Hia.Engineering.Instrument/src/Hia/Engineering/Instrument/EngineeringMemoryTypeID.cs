using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// Memory blocks of the engineering instrument, as memory type identifiers.
    /// ENGINEERING_INSTRUMENT_ID is the block that holds the engineering identity.
    /// </summary>
    public enum EngineeringMemoryTypeID
    {
        ENGINEERING_INSTRUMENT_ID = MemoryTypeID.EngineeringIdentity
    }
}
