/*
 * Sets up the E2E counterpart of the capacitive-touch gesture, linked through
 * GestureAdjustmentName to "GestureCapacativeTouch", with its name, tooltip and an undo label
 * built as the undo prefix, a colon and the gesture text.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public abstract class HIAGestureCapacativeTouchE2E : HIAGestureE2EAdjustment
    {
        protected override string GestureAdjustmentName
        {
            get { return "GestureCapacativeTouch"; }
        }

        public HIAGestureCapacativeTouchE2E()
        {
            m_name = "GestureCapacativeTouchE2E";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.GestureCapacitiveTouchParentOnly);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.UndoLabel) + ": " + AudiologyTranslator.GetString(AudiologyStringKeys.GestureCapacitiveTouch);
        }
    }
}
