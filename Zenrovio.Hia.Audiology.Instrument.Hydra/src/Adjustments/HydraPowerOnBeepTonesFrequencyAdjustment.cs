using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Hydra.Adjustments
{
    /// <summary>
    /// Power-on frequency whose choices are rebuilt from the installed voice phrases, with no Off
    /// entry, unlike the low-battery version.
    /// </summary>
    public class HydraPowerOnBeepTonesFrequencyAdjustment : HIAPowerOnBeepTonesFrequencyAdjustment
    {
        public HydraPowerOnBeepTonesFrequencyAdjustment()
        {

        }

        /// <summary>
        /// Updates the Power On Frequency adjustment when the voice set is changed.
        /// </summary>
        /// <param name="data">The list of VoiceSetPhrase.</param>
        public override void UpdateTaper(List<VoiceSetPhrase> data)
        {
            // Each call reloads the base taper from the lookup, so repeated calls do not keep
            // appending voice indexes.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);

            //reset the positions for voice list
            m_positionsForVoice.Clear();
            for (int i = 0; i < m_taper.Count; i++)
                m_positionsForVoice.Add(false);

            // With no phrases, the base taper and its strings are used unchanged.
            if (data.Count > 0)
            {
                // Names cover only the voice phrases; the base taper entries are paired with them
                // by FillPerformanceStringList and then removed below.
                string[] tempTranslatedNames = new string[data.Count];
                int j = 0;
                foreach (VoiceSetPhrase pair in data)
                {
                    this.m_taper.Add(pair.Index);
                    m_positionsForVoice.Add(true);
                    tempTranslatedNames[j] = pair.Text;
                    j++;
                }

                m_performanceStringList = ((HIAInstrument)this.m_parentInstrument).TaperLookup.FillPerformanceStringList(
                    m_name, tempTranslatedNames, m_taper);

                List<string> tempString = new List<string>(m_performanceStringList);
                // Runs backward so RemoveAt does not shift entries still to be checked; afterwards
                // the taper holds only voice indexes.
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

                m_ToolTipList = m_performanceStringList;
                // After a voice-set rebuild the choices are phrases rather than frequencies.
                m_adjustmentSupportsFrequencies = false;
                m_performanceListFilled = true;
            }
            else
            {
                // leave data alone and regenerate the adjustments
                this.m_performanceStringList = ((HIAInstrument)this.m_parentInstrument).TaperLookup.FillPerformanceStringList(
                    m_name, m_taper);
            }
            // If our current position is greater than the number of choices, lets just
            //  jump to the default position.
            if (m_position >= m_taper.Count)
            {
                // Don't call self.Position = for things to happen in the right order.
                SetPositionInternally(m_defaultFrequencyPosition);
            }

            CalculateAndSetPerformanceString(Position);
            OnTaperChanged(EventArgs.Empty);
        }
    }
}
