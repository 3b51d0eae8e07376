/*
 * Abstract capacitive-sweep gesture that reports the CapacativeSweep gesture type and sets its
 * display name, name, tooltip and undo text, leaving E2EAdjustmentName to derived types.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	public abstract class HIAGestureCapacativeSweep : HIAGestureAdjustment
	{
		public override UserControlGesture GestureType
		{
			get { return UserControlGesture.CapacativeSweep; }
		}

		public HIAGestureCapacativeSweep()
			: base(AudiologyTranslator.GetString(AudiologyStringKeys.INCREASE_DECREASE_CAPACITIVE_SWEEP))
		{
			m_name = "GestureCapacativeSweep";
			m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.DSI_HELP_TOOLTIP_GESTURE_CAPACITIVE_SWEEP);
			m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.DSI_HELP_TOOLTIP_GESTURE_CAPACITIVE_SWEEP_UNDO);
		}
	}
}
