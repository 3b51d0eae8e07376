using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments
{
    /// <summary>
    /// Self-diagnostic on/off setting of the Topaz Two line on Tatra 100. It takes the HIA base's settings.
    /// </summary>
    public class TopazTwoSelfDiagEnable : HIASelfDiagEnable
    {
    }
}
