using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Topaz.Adjustments
{
    /// <summary>
    /// The Topaz 12 NX quiet gain reduction adjustment. It takes the HIA base's
    /// settings.
    /// </summary>
    public class Topaz12NXQuietGainReductionAdjustment : HIAQuietGainReductionAdjustment
    {
    }
}
