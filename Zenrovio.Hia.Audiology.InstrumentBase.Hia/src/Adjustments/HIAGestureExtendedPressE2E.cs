/*
 * Abstract ear-to-ear companion of the extended press gesture; it points at the adjustment named
 * GestureExtendedPress and sets its own name, tooltip, and an undo text prefixed by the generic
 * colon text.
 */
using Zenrovio.Hia.Audiology.Instrument;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	public abstract class HIAGestureExtendedPressE2E : HIAGestureE2EAdjustment
	{
		protected override string GestureAdjustmentName
		{
			get { return "GestureExtendedPress"; }
		}

		public HIAGestureExtendedPressE2E()			
		{
			m_name = "GestureExtendedPressE2E";
			m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.DSI_HELP_TOOLTIP_GESTURE_EXTENDED_PRESS);
			m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.DSI_GENERIC_TEXT_COLON) + ": " + AudiologyTranslator.GetString(AudiologyStringKeys.DSI_HELP_TOOLTIP_GESTURE_EXTENDED_PRESS_UNDO);
		}
	}
}
