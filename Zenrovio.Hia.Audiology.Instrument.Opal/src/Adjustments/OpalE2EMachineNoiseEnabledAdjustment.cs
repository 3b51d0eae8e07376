/*
 * Per-memory ear-to-ear sync switch for machine noise processing. It sets only the name, tooltip,
 * undo label and parameter binding, and leaves the sync and position behaviour to
 * OpalE2EInstrumentBaseAdjustment.
 */
using System.Text;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments
{
    /// <summary>
    /// Ear-to-ear sync switch for machine noise processing, stored per memory.
    /// </summary>
    public class OpalE2EMachineNoiseEnabledAdjustment : OpalE2EInstrumentBaseAdjustment
    {
        public OpalE2EMachineNoiseEnabledAdjustment()
        {
            m_name = "E2EMachineNoiseEnabled";

            m_undoTextType = UndoTextType.IncreaseDecrease;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.E2EMachineNoiseEnabledToolTip);
            // The undo label is the shared E2E text and the machine noise text joined by ": ".
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.E2EUndoText) + ": " + AudiologyTranslator.GetString(AudiologyStringKeys.MachineNoiseProcessingUndoText);

            // HIAParameter stores a value in each memory, unlike GlobalHIAParameter, which keeps
            // one value read from Memory1.
            ParameterType = ParameterType.HIAParameter;
            ParamIdentifier = ParamIdentifier.MachineNoiseEnabled;
        }
    }
}
