/*
 * Abstract long-press gesture that names GestureLongPressE2E as its ear-to-ear partner and sets
 * its display name, name, tooltip and undo text from translated strings, leaving GestureType to
 * derived types.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	public abstract class HIAGestureLongPress : HIAGestureAdjustment
	{
		protected override string E2EAdjustmentName => "GestureLongPressE2E";

		
		protected HIAGestureLongPress()
			: base(AudiologyTranslator.GetString(AudiologyStringKeys.INCREASE_DECREASE_LONG_PRESS))
		{
			m_name = "GestureLongPress";
			m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.DSI_HELP_TOOLTIP_GESTURE_LONG_PRESS);
			m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.DSI_HELP_TOOLTIP_GESTURE_LONG_PRESS_UNDO);
		}
	}
}
