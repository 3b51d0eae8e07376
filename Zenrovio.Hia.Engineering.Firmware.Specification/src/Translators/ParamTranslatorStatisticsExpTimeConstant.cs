/*
 * Adds nothing, so values are translated exactly as ParamTranslatorDirect does.
 */
namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators
{
    public class ParamTranslatorStatisticsExpTimeConstant : ParamTranslatorDirect
    {
    }
}
