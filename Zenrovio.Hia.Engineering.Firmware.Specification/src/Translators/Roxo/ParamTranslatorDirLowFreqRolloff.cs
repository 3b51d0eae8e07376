using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
	/// <summary>
	/// Param Translator for Roxo, Directional DirLowFreqRolloff.
	/// </summary>
	public class ParamTranslatorDirLowFreqRolloff : ParamTranslatorDirect
	{
	}
}
