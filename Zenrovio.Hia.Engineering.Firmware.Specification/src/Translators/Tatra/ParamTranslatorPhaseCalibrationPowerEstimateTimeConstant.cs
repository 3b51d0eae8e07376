using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
	/// <summary>
	/// Param Translator for Hearing System 6T and 7T
	/// </summary>
	public class ParamTranslatorPhaseCalibrationPowerEstimateTimeConstant : ParamTranslatorDirect
	{
	}
}
