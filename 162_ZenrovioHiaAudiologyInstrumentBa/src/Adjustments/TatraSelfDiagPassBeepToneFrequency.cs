using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments
{
    /// <summary>
    /// Self-diagnostic pass beep-tone frequency of the Tatra 100 families. No file holds this family's own settings; it takes the HIA base's.
    /// </summary>
    public class TatraSelfDiagPassBeepToneFrequency : HIASelfDiagPassBeepToneFrequency
    {
    }
}
