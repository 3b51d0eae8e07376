/*
 * Adds nothing to ParamTranslatorDirect; both directions use its translation.
 */
namespace  Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
    public class ParamTranslatorVADGainExpTimeConstant : ParamTranslatorDirect
    {
    }
}
