/*
 * Adds no members, so each conversion is done entirely by the inherited ParamTranslatorDirect
 * methods.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification.Translators;


namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
    public class ParamTranslatorLog2ExponentialTimeConstant : ParamTranslatorDirect
    {
    }  
}
