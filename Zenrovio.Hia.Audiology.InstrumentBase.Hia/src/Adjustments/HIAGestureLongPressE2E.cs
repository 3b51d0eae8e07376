/*
 * Abstract ear-to-ear companion of the long press gesture, linked to the adjustment named
 * GestureLongPress, with its own E2E tooltip and an undo text prefixed by the generic colon text.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	public abstract class HIAGestureLongPressE2E : HIAGestureE2EAdjustment
	{
		protected override string GestureAdjustmentName => "GestureLongPress";

		public HIAGestureLongPressE2E()			
		{
			m_name = "GestureLongPressE2E";
			m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.DSI_HELP_TOOLTIP_GESTURE_LONG_PRESS_E2E);
			m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.DSI_GENERIC_TEXT_COLON) + ": " + AudiologyTranslator.GetString(AudiologyStringKeys.LONG_PRESS_E2E_NO_BUT_MORE_INFO_TEXT);
		}
	}
}
