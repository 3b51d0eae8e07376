using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
	/// <summary>
	/// Param Translator for Roxo converting KS dB to Dsp eeprom tuber output for PL15
	/// </summary>
	public class ParamTranslatorDecibelToTuber : ParamTranslatorDirect
	{
	}
}
