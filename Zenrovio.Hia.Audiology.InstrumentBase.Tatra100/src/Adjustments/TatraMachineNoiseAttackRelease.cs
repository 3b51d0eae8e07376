using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments
{
    /// <summary>
    /// The Tatra-platform machine noise attack and release adjustment that the Tatra families create. It takes the HIA
    /// base's settings.
    /// </summary>
    public class TatraMachineNoiseAttackRelease : HIAMachineNoiseAttackRelease
    {
    }
}
