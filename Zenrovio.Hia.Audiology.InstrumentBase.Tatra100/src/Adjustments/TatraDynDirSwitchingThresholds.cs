using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments
{
    /// <summary>
    /// The Tatra platform's dynamic-directionality switching thresholds adjustment. It takes the HIA
    /// base's settings.
    /// </summary>
    public class TatraDynDirSwitchingThresholds : HIADynDirSwitchingThresholds
    {
    }
}
