/*
 * Abstract ear-to-ear companion of the short press gesture, linked by name to the adjustment
 * GestureShortPress, with its own tooltip and an undo text prefixed by the generic colon text.
 */
using Zenrovio.Hia.Audiology.Instrument;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	public abstract class HIAGestureShortPressE2E : HIAGestureE2EAdjustment
	{
		protected override string GestureAdjustmentName
		{
			get { return "GestureShortPress"; }
		}

		public HIAGestureShortPressE2E()			
		{
			m_name = "GestureShortPressE2E";
			m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.DSI_HELP_TOOLTIP_GESTURE_SHORT_PRESS_E2E);
			m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.DSI_GENERIC_TEXT_COLON) + ": " + AudiologyTranslator.GetString(AudiologyStringKeys.SHORT_PRESS_E2E_NO_BUT_MORE_INFO_TEXT);
		}
	}
}
