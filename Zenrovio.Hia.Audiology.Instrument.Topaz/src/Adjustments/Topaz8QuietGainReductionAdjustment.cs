using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Topaz.Adjustments
{
    /// <summary>
    /// The Topaz 8 quiet gain reduction adjustment. It takes the HIA base's
    /// settings.
    /// </summary>
    public class Topaz8QuietGainReductionAdjustment : HIAQuietGainReductionAdjustment
    {
    }
}
