using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Topaz.Adjustments
{
    /// <summary>
    /// The Topaz 8 quiet gain reduction adjustment. No file holds this model's own settings; it takes the
    /// HIA base's.
    /// </summary>
    public class Topaz8QuietGainReductionAdjustment : HIAQuietGainReductionAdjustment
    {
    }
}
