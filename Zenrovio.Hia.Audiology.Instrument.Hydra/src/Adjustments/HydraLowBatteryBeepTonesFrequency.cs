/*
 * Rebuilds the low-battery beep tone frequency choices from a voice set, and makes the first
 * position sync after each rebuild forced. UpdateTaper appends one taper index per voice phrase to
 * the instrument's lookup taper, then builds display strings with a translated Off entry in front.
 * When any phrases were given, it drops the lookup's own entries so only voice positions remain.
 * ForceSyncPosition reads the flag that UpdateTaper sets, then clears it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Hydra.Adjustments
{
    /// <summary>
    /// Specialization of the LBTFA to force a sync position at least once after the taper is updadted
    /// </summary>
    /// <seealso cref="Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.HIALowBatteryBeepTonesFrequency" />
    public class HydraLowBatteryBeepTonesFrequency : HIALowBatteryBeepTonesFrequency
    {
        /// <summary>
        /// The force next synchronize position flag.
        /// </summary>
        private bool _forceNextSyncPosition = true;

        public override void UpdateTaper(List<VoiceSetPhrase> data)
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            // Set before the rebuild so that the first ForceSyncPosition call after it returns
            // true.
            _forceNextSyncPosition = true;

            //reset the positions for voice list
            m_positionsForVoice.Clear();
            // m_positionsForVoice runs parallel to m_taper: false marks an entry from the lookup
            // and true marks an entry added for a voice phrase.
            for (int i = 0; i < m_taper.Count; i++)
                m_positionsForVoice.Add(false);

            string[] tempArray = new string[data.Count + 1];
            tempArray[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Off);
            int j = 1;
            foreach (VoiceSetPhrase pair in data)
            {
                tempArray[j] = pair.Text;
                this.m_taper.Add(pair.Index);
                m_positionsForVoice.Add(true);
                m_voicePhraseType = pair.VoicePhraseType;
                j++;
            }

            m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(m_name, tempArray, m_taper);
            // Walks backwards so RemoveAt never shifts an index still to be visited; for example,
            // 3 lookup entries plus 2 phrases give flags F F F T T and leave 2 entries, while with
            // no phrases the lookup taper is kept whole.
            if (data.Count > 0)
            {
                List<string> tempString = new List<string>(m_performanceStringList);
                for (int i = m_performanceStringList.Length - 1; i >= 0; i--)
                {
                    if (m_positionsForVoice[i] == false)
                    {
                        m_positionsForVoice.RemoveAt(i);
                        tempString.RemoveAt(i);
                        m_taper.RemoveAt(i);
                    }
                }
                m_performanceStringList = tempString.ToArray();
            }

            m_ToolTipList = m_performanceStringList;
            m_performanceListFilled = true;
            // A single remaining choice, such as one voice phrase, leaves the adjustment disabled.
            SetEnabled((m_taper.Count > 1));

            // Shrinking the taper can strand the current position past its end, so the position
            // falls back to the default.
            if (m_position >= m_taper.Count)
            {
                SetPositionInternally(m_defaultFrequencyPosition);
            }

            CalculateAndSetPerformanceString(Position);
            OnTaperChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Returns true on the first call after construction or after UpdateTaper, and false after
        /// that.
        /// </summary>
        protected override bool ForceSyncPosition()
        {
            var retval = _forceNextSyncPosition;
            _forceNextSyncPosition = false;
            return retval;
        }
    }
}
