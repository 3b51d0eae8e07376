/*
 * Per-memory ear-to-ear sync switch for wind noise management. It sets only the name, tooltip,
 * undo label and parameter binding, and leaves the sync and position behaviour to
 * OpalE2EInstrumentBaseAdjustment.
 */
using System.Text;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments
{    
    /// <summary>
    /// Ear-to-ear sync switch for wind noise management, stored per memory.
    /// </summary>
    public class OpalE2EWindNoiseManagementEnabledAdjustment : OpalE2EInstrumentBaseAdjustment
    {
        public OpalE2EWindNoiseManagementEnabledAdjustment()
        {
            m_name = "E2EWindNoiseManagementEnabled";

            m_undoTextType = UndoTextType.IncreaseDecrease;
         
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.E2EWindNoiseManagementEnabledToolTip);
            // The undo label is the shared E2E text and the wind noise text joined by ": ".
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.E2EUndoText) + ": " + AudiologyTranslator.GetString(AudiologyStringKeys.WindNoiseUndoText);

            // HIAParameter makes the value per memory rather than a single global value.
            ParameterType = ParameterType.HIAParameter;
            ParamIdentifier = ParamIdentifier.WindNoiseManagmentEnabled;
        }
    }
}
