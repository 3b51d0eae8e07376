using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Frequency of the StreamBoost memory change tone, played when the wireless remote toggles
    /// between memories 4 and 5. It has no firmware frequency parameter of its own; family
    /// adjustments derived from it set theirs.
    /// </summary>
    public class TruLinkStreamBoostMemoryChangeBeepToneFrequency : HIABeepTonesFrequencyAdjustmentBase
    {
        public TruLinkStreamBoostMemoryChangeBeepToneFrequency()
            : base()
        {
            // The taper lookup and TruLinkStreamBoostMemoryChangeBeepToneLevel find this
            // adjustment by this name.
            m_name = "TruLinkStreamBoostMemoryChangeBeepToneFrequency";
            m_indicatorLevelAdjustmentName = "TruLinkStreamBoostMemoryChangeBeepToneLevel";
            m_positionsForVoice = new List<bool>();
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            SetEnabled(Taper.Count > 1);

            m_positionsForVoice.Clear();
            for (int i = 0; i < Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
        }
    }
}
