using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments
{
    /// <summary>
    /// Self-diagnostic fail beep-tone frequency of the Topaz Two line on Tatra 100. It takes the HIA base's settings.
    /// </summary>
    public class TopazTwoSelfDiagFailBeepToneFrequency : HIASelfDiagFailBeepToneFrequency
    {
    }
}
