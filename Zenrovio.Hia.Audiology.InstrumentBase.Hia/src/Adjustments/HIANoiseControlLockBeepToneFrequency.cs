/*
 * Sets up the noise control lock beep-tone frequency adjustment on the shared frequency base. It
 * binds the LifeSound tone, level and speech parameters and links it to the
 * "NoiseControlBeepToneLevel" adjustment. When attached to an instrument it builds a one-entry
 * warble performance list and enables itself only if the taper has more than one position. It
 * marks every position as unavailable for voice preview.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIANoiseControlLockBeepToneFrequency : HIABeepTonesFrequencyAdjustmentBase, IIndicatorFrequency
    {
        public HIANoiseControlLockBeepToneFrequency()
        {
            m_name = "NoiseControlBeepToneFrequency";
            m_frequencyFirmwareParameter = ParamIdentifier.LifeSoundBeepToneFrequency;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.LifeSoundBeepToneLevel;
            m_asToneParameter = ParamIdentifier.LifeSoundUseAuditorySignalAsTone;
            m_speechIndexParameter = ParamIdentifier.LifeSoundSpeechToneLevel;
            m_speechLevelParameter = ParamIdentifierAcoustic.LifeSoundSpeechToneLevel;
            m_indicatorLevelAdjustmentName = "NoiseControlBeepToneLevel";
            // Frequencies are not offered as choices; the tone is described by the warble label
            // only.
            m_adjustmentSupportsFrequencies = false;
            m_positionsForVoice = new System.Collections.Generic.List<bool>();
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            //For warble tones only, so we'll leave them hard code entring.
            m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.
                FillPerformanceStringList(Name, new string[] { ParentInstrument.GetTranslatedSynonym(Synonyms.Warble) }, Taper);
            // Shows the first entry (the warble label) as the initial performance string.
            m_performanceString = (string)m_performanceStringList.GetValue(0);
            m_performanceListFilled = true;

            // With one or zero taper positions there is nothing to choose, so the control is
            // disabled.
            SetEnabled(Taper.Count > 1);
            //Currently, we don't allow anyone to preview NCLock tone for 4 freq and warble.
            m_positionsForVoice.Clear();
            // One false entry per taper position keeps the list the same length as the taper, so
            // every position index is valid and no position allows preview.
            for (int index = 0; index < Taper.Count; index++)
            {
                m_positionsForVoice.Add(false);
            }
        }

        public virtual int[] GetWarbleToneFrequencies()
        {
            // A new array is created on each call, so callers can change the returned array
            // without affecting later calls.
            int[] warbleToneFrequencies = { 500, 800, 1000 };
            return warbleToneFrequencies;
        }
    }
}
