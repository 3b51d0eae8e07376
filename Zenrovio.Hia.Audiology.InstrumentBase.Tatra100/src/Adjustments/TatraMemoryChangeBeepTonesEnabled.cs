using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments
{
    /// <summary>
    /// The memory change tone switch of the Tatra-based families. TatraInstrument writes its value
    /// for memory 0 only and copies that value to the other memories. It takes the HIA base's
    /// settings.
    /// </summary>
    public class TatraMemoryChangeBeepTonesEnabled : HIAMemoryChangeBeepTonesEnabled, Zenrovio.Hia.Audiology.Instrument.ICrosBiCrosAdjustment
    {
        /// <summary>
        /// The device types this beep tone can be set on: those its sibling beep-tone adjustments give.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get { return new[] { Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.HearingAidOnly, Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.Bicros }; }
        }
    }
}
