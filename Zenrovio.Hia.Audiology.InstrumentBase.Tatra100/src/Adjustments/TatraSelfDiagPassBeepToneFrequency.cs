using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments
{
    /// <summary>
    /// Self-diagnostic pass beep-tone frequency of the Tatra 100 families. It takes the HIA base's settings.
    /// </summary>
    public class TatraSelfDiagPassBeepToneFrequency : HIASelfDiagPassBeepToneFrequency
    {
    }
}
