/*
 * Maps the memory-change beep settings in the police memory to a position on a frequency taper,
 * and extends that taper with a speech entry when voice phrases are supplied. OnParentSet loads
 * the taper and sizes m_positionsForVoice to match it. UpdateTaper reloads the taper, appends the
 * -32767 speech entry when phrases exist, and rebuilds the performance strings.
 * OnSyncPositionWithParameters reads alert type, frequency and speech index from the instrument,
 * picks the matching position, and moves there while position-change events are suppressed on the
 * indicator manager. The parameter identifiers fixed in the constructor decide which firmware
 * values every later read uses.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Class to adjust memory beep tone frequency
    /// </summary>
    public class HIAMemoryChangeBeepTonesFrequency : HIABeepTonesFrequencyAdjustmentBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HIAMemoryChangeBeepTonesFrequency()
        {
            m_name = "MemoryChangeBeepTonesFrequency";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.MemoryChangeBeepTonesFrequencyToolTip);

            m_frequencyFirmwareParameter = ParamIdentifier.MEM_T_BEEP_FREQUENCY;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.MEM_T_BEEP_INPUT;
            m_asToneParameter = ParamIdentifier.MEM_T_ALERT_TYPE;
            m_speechIndexParameter = ParamIdentifier.MEM_T_SPEECH_INDEX;
            m_speechLevelParameter = ParamIdentifierAcoustic.MEM_T_SPEECH_INPUT;

            m_indicatorLevelAdjustmentName = "MemoryChangeBeepTonesLevel";
            m_indicatorAlertAdjustmentName = "MemoryChangeBeepTonesAlert";

            // UpdateTaper falls back to this position when the current position no longer fits
            // inside a reloaded taper.
            m_defaultFrequencyPosition = 3;
            // Holds one flag per taper entry, true only for the appended speech entry; it is
            // cleared and refilled every time the taper is reloaded.
            m_positionsForVoice = new List<bool>();
        }

        /// <summary>
        /// Sync Position with Parameters
        /// </summary>
        /// <param name="trusted"></param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = (HIAInstrument)ParentInstrument;
            double value = this.Value;
            double taperValue = double.MinValue;
            int currentPosition = this.Position;
            int newPosition = int.MinValue;

            // Frequency mode: the position follows the firmware frequency when an acoustic level
            // parameter is configured (not -1), and otherwise the adjustment's own current Value.
            if (m_adjustmentSupportsFrequencies)
            {
                if ((int)m_acousticLevelFirmwareParameter != -1)
                {
                    taperValue = instrument.GetParamValue(MemoryTypeID.MTYPE_POLICE, m_frequencyFirmwareParameter);
                }
                else
                {
                    taperValue = value;
                }
                newPosition = Taper.FindNearestPositionForValue(taperValue);
            }
            else
            {
                // Speech mode, entered once UpdateTaper has cleared
                // m_adjustmentSupportsFrequencies. Alert type 0 selects the -32767 speech entry,
                // while taperValue holds the speech index; any other alert type follows the
                // firmware frequency. If the alert-type definition is absent, newPosition stays
                // int.MinValue and cannot match the current position.
                if (instrument.GetParamDefinition(MemoryTypeID.MTYPE_POLICE, m_asToneParameter, 0) != null)
                {
                    double index = instrument.GetParamValue(MemoryTypeID.MTYPE_POLICE, m_asToneParameter, 0);
                    if (index == 0) // Speech
                    {
                        taperValue = instrument.GetParamValue(MemoryTypeID.MTYPE_POLICE, m_speechIndexParameter, 0);
                        newPosition = Taper.FindNearestPositionForValue(-32767);
                    }
                    else // CC
                    {
                        taperValue = instrument.GetParamValue(MemoryTypeID.MTYPE_POLICE, m_frequencyFirmwareParameter);
                        newPosition = Taper.FindNearestPositionForValue(taperValue);
                    }
                }
            }
            // memChange means move the position without writing parameters; voiceChange means skip
            // rewriting parameters when the position is unchanged.
            bool voiceChange = false;
            bool memChange = false;
            IInstrumentAdjustment voiceSetting = m_parentInstrument.Adjustments["VoiceLanguage"];
            bool hasASParameter = instrument.GetParamDefinition(MemoryTypeID.MTYPE_POLICE, m_asToneParameter, 0) != null;

            if (hasASParameter && instrument.GetParamValue(MemoryTypeID.MTYPE_POLICE, m_asToneParameter, 0) == 0 && voiceSetting != null)
            {
                double asTone = voiceSetting.Taper[((IPositionAdjustment)voiceSetting).Position];
                // Only these four VoiceLanguage taper values lead to the speech-code check, which
                // reads the speech memory at the index stored in the police memory.
                if (asTone == 15 || asTone == 16 || asTone == 63 || asTone == 64)
                {
                    memChange = true;
                    int index = (int)instrument.GetParamValue(MemoryTypeID.MTYPE_POLICE, m_speechIndexParameter, 0);
                    double code = instrument.GetParamValue(MemoryTypeID.MTYPE_SPEECH, ParamIdentifier.MEM_T_SPEECH, index);
                    // A code of 0 or any unlisted code leaves memChange set; either listed code
                    // switches to voiceChange instead.
                    if (code != 0)
                    {
                        if (code == 595 || code == 588) //asTMSeverity and asTMConfirm
                        {
                            voiceChange = true;
                            memChange = false;
                        }
                    }
                }
            }

            // With the position unchanged, an untrusted sync whose value differs from taperValue
            // reapplies the same position so the firmware parameters are rewritten, unless
            // voiceChange is set. The earlier suppression flag is saved and restored so the
            // caller's setting survives.
            if (currentPosition == newPosition)
            {
                if (!trusted && value != taperValue)
                {
                    bool supress = m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents;
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = true;
                   
                    if (!voiceChange)
                    {
                        this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(currentPosition, newPosition, newPosition));
                    }
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = supress;
                }
            }
            else
            {
                // Trusted syncs update the position and performance string without writing
                // parameters. Untrusted syncs do the same when memChange is set, and otherwise go
                // through base.SetPositionInternally.
                if (trusted)
                {
                    bool supress = m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents;
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = true;
                    this.SetPositionInternallyWithoutParameterChanges(newPosition);
                    this.CalculateAndSetPerformanceString(newPosition);
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = supress;
                }
                else
                {
                    bool supress = m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents;
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = true;
                    if (memChange)
                    {
                        SetPositionInternallyWithoutParameterChanges(newPosition);
                    }
                    else
                    {
                        base.SetPositionInternally(newPosition);
                    }
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = supress;
                }
            }
        }

        /// <summary>
        /// Called when the parent is set. Gets the taper and sets the adjustment name accordingly
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            // Rebuilt with one false flag per entry, so its length matches the freshly loaded
            // taper.
            m_positionsForVoice.Clear();

            for (int i = 0; i < Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }

            HIAInstrument instrument = (HIAInstrument)ParentInstrument;
            // A taper with a single entry leaves nothing to choose, so the adjustment is disabled.
            if (Taper.Count > 1)
            {
                SetEnabled(true);
            }
            else
            {
                SetEnabled(false);
            }

            //XA15 AS3 SIO holds CC frequency, CC4/CL4 holds all AS
            if (instrument.GetParamDefinition(MemoryTypeID.MTYPE_POLICE, ParamIdentifier.MEM_T_BEEP_FREQUENCY, 1) != null)
            {
                m_maxChannelIndexToUse = 3;
            }
        }

        /// <summary>
        /// Public interface to fill the frequency list
        /// </summary>
        /// <param name="data">A list of VoiceSetPhrases</param>
        public override void UpdateTaper(List<VoiceSetPhrase> data)
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            m_positionsForVoice.Clear();
            for (int i = 0; i < Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }

            // With no phrases, the performance strings come from the taper alone and frequency
            // mode is left as it was.
            if (data.Count <= 0)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(m_name, Taper);
            }
            else
            {
                // The Contains check stops repeated calls from adding a second speech entry; its
                // flag in m_positionsForVoice is true.
                if (!Taper.Contains(-32767))
                {
                    Taper.Add(-32767);
                    m_positionsForVoice.Add(true);
                }

                // Phrase texts are joined with the translated delimiter and the trailing delimiter
                // is cut off. For example, phrases "A" and "B" with delimiter ", " give "A, B, ",
                // trimmed to "A, B".
                string[] joinedPhrases = { string.Empty };
                string concat = string.Empty;
                string delimiter = AudiologyTranslator.GetString(AudiologyStringKeys.ASCCFreqPerformanceStringSpeechDelimiter);
                foreach (VoiceSetPhrase phrase in data)
                {
                    concat += phrase.Text + delimiter;
                }
                joinedPhrases[0] = concat.Substring(0, concat.Length - delimiter.Length);

                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(m_name, joinedPhrases, Taper);
                m_ToolTipList = m_performanceStringList;
                m_voiceSetPhraseData = data;
                // From here on, OnSyncPositionWithParameters takes the alert-type branch instead
                // of the frequency branch.
                m_adjustmentSupportsFrequencies = false;
                m_performanceListFilled = true;
            }

            // A reloaded taper may be shorter; for example, position 7 on a 5-entry taper is moved
            // to position 3.
            if (m_position >= Taper.Count)
            {
                SetPositionInternally(m_defaultFrequencyPosition);
            }

            this.OnTaperChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Rewrites the firmware for the current position without moving it, by passing unchanged
        /// old, new and attempted positions with false as the second argument.
        /// </summary>
        public void ReCalculateFirmware()
        {
            AdjustmentPositionChangeAttemptedEventArgs args = new AdjustmentPositionChangeAttemptedEventArgs(m_position, m_position, m_position);
            this.ChangeThingsThatAffectMyself(args, false);
        }
    }
}
