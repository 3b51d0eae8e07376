using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments
{
    /// <summary>
    /// Self-diagnostic fail beep-tone frequency of the Topaz Two line on Tatra 100. No file holds this family's own settings; it takes the HIA base's.
    /// </summary>
    public class TopazTwoSelfDiagFailBeepToneFrequency : HIASelfDiagFailBeepToneFrequency
    {
    }
}
