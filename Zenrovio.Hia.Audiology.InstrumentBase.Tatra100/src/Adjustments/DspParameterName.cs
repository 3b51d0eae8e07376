using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments
{
    /// <summary>
    /// Firmware parameters that the Tatra adjustments name by their DSP names. Each value is the
    /// ParamIdentifier of the parameter, so the adjustments cast it straight to ParamIdentifier.
    /// </summary>
    public enum DspParameterName
    {
        BBEXPratio = (int)ParamIdentifier.BBEXPratio,
    }
}
