using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// Encapsulates a parameter attrinutes setup interface for a IFirmwareAttributes class.
    /// </summary>
    public interface IFirmwareAttributesInitialization
    {
        /// <summary>
        /// Must be called with firmware data before any GetAttributeValue call.
        /// </summary>
        void SetFirmwareData(IFirmwareData firmwareDefinition);
    }
}
