using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware.Interfaces
{
    /// <summary>Interface to manage sine-gen settings - in particular, ones that are normally read-only to a user.</summary>
    public interface ISetSineGenParameters
    {
        /// <summary>Set a sine generator parameter that is read-only to the user.</summary>
        void SetSineGenReadOnlyParams(MemoryTypeID memType, ParamIdentifier paramId, int channel, uint dspValue);
    }
}
