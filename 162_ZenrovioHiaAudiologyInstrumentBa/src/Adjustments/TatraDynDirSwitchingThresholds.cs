using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments
{
    /// <summary>
    /// The Tatra platform's dynamic-directionality switching thresholds adjustment. No file holds this
    /// platform's own settings; it takes the HIA base's.
    /// </summary>
    public class TatraDynDirSwitchingThresholds : HIADynDirSwitchingThresholds
    {
    }
}
