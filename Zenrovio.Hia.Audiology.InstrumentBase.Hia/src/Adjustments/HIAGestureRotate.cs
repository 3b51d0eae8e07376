/*
 * Abstract rotate gesture whose ear-to-ear partner is GestureRotateE2E; it sets its display name,
 * name, tooltip and undo text and leaves GestureType to derived types.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	public abstract class HIAGestureRotate : HIAGestureAdjustment
	{
		
		protected override string E2EAdjustmentName => "GestureRotateE2E";
		public HIAGestureRotate()
			: base(AudiologyTranslator.GetString(AudiologyStringKeys.INCREASE_DECREASE_DIGITAL_ROTARY))
		{
			m_name = "GestureRotate";
			m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.DSI_HELP_TOOLTIP_GESTURE_ROTATE);
			m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.DSI_HELP_TOOLTIP_GESTURE_ROTATE_UNDO);
		}
	}
}
