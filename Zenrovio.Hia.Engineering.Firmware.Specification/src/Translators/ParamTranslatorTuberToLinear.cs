/*
 * Adds no behaviour of its own, so every translation step comes from ParamTranslatorDirect.
 */
namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators
{
    public class ParamTranslatorTuberToLinear : ParamTranslatorDirect
    {
    }
}
