/*
 * Abstract ear-to-ear companion of the rotate gesture, linked to GestureRotate; it reuses the
 * rotate tooltip, prefixes its undo text with the generic colon text, and can only be constructed
 * by derived types.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	public abstract class HIAGestureRotateE2E : HIAGestureE2EAdjustment
	{
		protected override string GestureAdjustmentName => "GestureRotate";

		protected HIAGestureRotateE2E()			
		{
			m_name = "GestureRotateE2E";
			m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.DSI_HELP_TOOLTIP_GESTURE_ROTATE);
			m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.DSI_GENERIC_TEXT_COLON) + ": " + AudiologyTranslator.GetString(AudiologyStringKeys.DSI_HELP_TOOLTIP_GESTURE_ROTATE_UNDO);
		}
	}
}
