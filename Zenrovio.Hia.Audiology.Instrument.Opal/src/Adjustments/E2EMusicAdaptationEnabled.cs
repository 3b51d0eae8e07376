/*
 * Defines an integer-typed adjustment named E2EMusicAdaptationEnabled bound to the
 * MEL_E2E_MUSIC_ADAPTATION_ENABLED parameter. Everything beyond its name, undo text, tooltip and
 * parameter binding comes from OpalE2EInstrumentBaseAdjustment.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System.Text;



namespace Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments
{
    public class E2EMusicAdaptationEnabled : OpalE2EInstrumentBaseAdjustment
    {

        public E2EMusicAdaptationEnabled()
        {
            m_name = "E2EMusicAdaptationEnabled";
            m_undoTextType = UndoTextType.Generic;
            m_ToolTipTextBase = AudiologyTranslator.GetString("zzz Ear to Ear Music Adaptation");
            // The undo text is the generic adjustment display name and the translated music
            // adaptation label, joined by a colon and a space.
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.IDS_G_GENERIC_ADJUSTMENT_DISPLAY_NAME)+ ": " + AudiologyTranslator.GetString(AudiologyStringKeys.IDS_CS_E2E_MUSIC_ADAPTATION);
            this.ParameterType = ParameterType.Integer;
            ParamIdentifier = ParamIdentifier.MEL_E2E_MUSIC_ADAPTATION_ENABLED;
        }
    }
}
