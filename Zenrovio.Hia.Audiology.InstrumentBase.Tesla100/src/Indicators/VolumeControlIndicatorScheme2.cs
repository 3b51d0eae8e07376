using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Indicators
{
    /// <summary>
    /// Reads the HIA style adjustment's scheme 2 (volume level) configuration of an indicator
    /// (the indicator that sounds, the indicator whose level it uses, the block written) as the
    /// Tesla volume indicators take it: whether the indicator is available, whether an extra tone
    /// follows it, and the block. Under scheme 2 every volume
    /// indicator still sounds (as itself or as the intermediate step tone), so it is available,
    /// and the HIA configuration names no trailing tone.
    /// </summary>
    internal static class VolumeControlIndicatorScheme2
    {
        public static Tuple<bool, bool, MemoryTypeID> ToTeslaScheme2Configuration(this Tuple<IndicatorID, IndicatorID, MemoryTypeID> configuration)
        {
            return Tuple.Create(true, false, configuration.Item3);
        }
    }
}
