/*
 * Sets up the own-speech gain reduction adjustment as data: the constructor fills in its name,
 * translated undo and tooltip text, and the two firmware parameters. OnParentSet loads the taper
 * once an instrument is attached.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Data;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Gain reduction for the wearer's own speech. The base class drives the threshold parameter
    /// and the dispatcher enable flag set here.
    /// </summary>
    public class HIAOwnSpeechGainReductionAdjustment : HIAGainReductionAdjustmentBase
    {
        #region Constructors
        public HIAOwnSpeechGainReductionAdjustment()
        {
            // OnParentSet looks up the taper by this name, so renaming it changes which taper is
            // loaded.
            m_name = "OwnSpeechGainReduction";
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyAdjustments_UndoSSGR);
            m_undoTextType = UndoTextType.Changed;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyToolTips_DontAmplifySoundsMadeByTheWearerForPowerfulDevicesForDevicesWithASA3andV4Platforms);
            m_firmwareParameter = ParamIdentifier.HIA_SpeechDetectorSSGRThresholdSPLLinearInput;
            m_firmwareFlagParameter = ParamIdentifier.HIA_SpeechDetectorDispatcherEnableEnum;
        }

        protected override void OnParentSet()
        {
            // The cast requires the parent to be an HIAInstrument, and the name must already be
            // set by the constructor.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }
        #endregion
    }
}
