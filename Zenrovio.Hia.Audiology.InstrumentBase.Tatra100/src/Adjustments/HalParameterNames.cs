using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments
{
    /// <summary>
    /// Firmware parameters that the Tatra adjustments name by their HAL names. Each value is the
    /// ParamIdentifier of the parameter, so the adjustments cast it straight to ParamIdentifier.
    /// </summary>
    public enum HalParameterNames
    {
        NRMode = (int)ParamIdentifier.NRMode,
        OtherSpeechGainReduction = (int)ParamIdentifier.OtherSpeechGainReduction,
        OtherSpeechGainReductionEnable = (int)ParamIdentifier.OtherSpeechGainReductionEnable,
    }
}
