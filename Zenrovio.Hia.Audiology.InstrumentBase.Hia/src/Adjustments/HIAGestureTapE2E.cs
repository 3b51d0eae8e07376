/*
 * Sets up the E2E counterpart of the tap gesture, linked through GestureAdjustmentName to
 * "GestureTap", with its name, tooltip and an undo label built as the undo prefix, a colon and the
 * tap undo text.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public abstract class HIAGestureTapE2E : HIAGestureE2EAdjustment
    {
        protected override string GestureAdjustmentName
        {
            get { return "GestureTap"; }
        }

        public HIAGestureTapE2E()
        {            
            m_name = "GestureTapE2E";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.GestureDefaultToolTip);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.UndoLabel) + ": " + AudiologyTranslator.GetString(AudiologyStringKeys.GestureDefaultUndoText);
        }
    }
}
