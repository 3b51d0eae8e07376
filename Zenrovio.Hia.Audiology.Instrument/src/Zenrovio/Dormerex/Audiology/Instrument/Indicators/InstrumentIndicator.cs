/*
 * An Indicator whose sounds come from a connected instrument's adjustments instead of fixed
 * tables. The constructor skips the base fill and calls GetSounds. GetSounds adds tones taken from
 * the frequency adjustment's taper when it has usable values, and otherwise a single warble tone.
 * It then adds voice sounds only when the instrument has a VoiceLanguage adjustment.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Data;
using InspireStringEnums;


namespace Zenrovio.Hia.Audiology.Instrument.Indicators
{
    public class InstrumentIndicator : Indicator
    {
        private IAudiologyInstrument _instrument;

        private string _enabledAdjustmentName;
        private string _frequencyAdjustmentName;

        public IAudiologyInstrument Instrument
        {
            get { return _instrument; }
            private set { _instrument = value; }
        }

        public string EnabledAdjustmentName
        {
            get { return _enabledAdjustmentName; }
            set { _enabledAdjustmentName = value; }
        }

        public string FrequencyAdjustmentName
        {
            get { return _frequencyAdjustmentName; }
            set { _frequencyAdjustmentName = value; }
        }

        /// <summary>
        /// Uses the protected base constructor, so the fields are set here. The adjustment names
        /// are stored before GetSounds because HasTones and GetToneSounds look adjustments up by
        /// them. Sounds is created before GetSounds because the fill methods add to it.
        /// </summary>
        public InstrumentIndicator(IAudiologyInstrument instrument, VoiceIndicator voiceIndicator, int languageId,
                                                                                string enabledAdjustementName, string frequenceAdjustmentName)
        {
            Instrument = instrument;
            VoiceIndicator = voiceIndicator;
            LanguageId = languageId;

            EnabledAdjustmentName = enabledAdjustementName;
            FrequencyAdjustmentName = frequenceAdjustmentName;
            Sounds = new Dictionary<SoundKey, Sound>();
            GetSounds();
        }

        private void GetSounds()
        {
            if (HasTones())
            {
                GetToneSounds();
            }
            else
            {
                GetWarbleToneSound();
            }

            if (Instrument.Adjustments["VoiceLanguage"] != null)
            {
                if (VoiceIndicator == VoiceIndicator.MemoryChange)
                {
                    GetVoiceSoundsAndPhrases();
                }
                else
                {
                    GetVoiceSounds();
                }
            }
        }

        /// <summary>
        /// A missing frequency adjustment gives false. An empty taper, or a taper of exactly [0],
        /// also gives false and leads to the warble tone. A taper such as [500, 2000] gives true.
        /// </summary>
        private bool HasTones()
        {
            if (Instrument.Adjustments[FrequencyAdjustmentName] != null)
            {
                if (Instrument.Adjustments[FrequencyAdjustmentName].Taper.Count == 1 && Instrument.Adjustments[FrequencyAdjustmentName].Taper[0] == 0)
                {
                    return false;
                }
                if (Instrument.Adjustments[FrequencyAdjustmentName].Taper.Count == 0)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds one tone per taper entry, using its integer value as both id and text, so 1500
        /// gives id 1500 and text "1500". These tones have Size 0 and are not Selected, unlike the
        /// base fixed tones. Base RefreshSounds also calls this override.
        /// </summary>
        protected override void GetToneSounds()
        {
            foreach (var frequency in Instrument.Adjustments[FrequencyAdjustmentName].Taper)
            {
                var sound = new Sound();
                sound.Id = (int)frequency;
                sound.Text = ((int)frequency).ToString(System.Globalization.CultureInfo.InvariantCulture);
                sound.Size = 0;
                sound.SoundType = SoundType.Tone;
                sound.Selected = false;
                sound.Enabled = true;
                Sounds.Add(new SoundKey(sound.SoundType, sound.Id), sound);
            }
        }

        /// <summary>
        /// Matches the base warble tone (id 0, translated text, size 0) but is not marked Selected.
        /// </summary>
        private void GetWarbleToneSound()
        {
            var sound = new Sound();
            sound.Id = 0;
            sound.Text = WarbleTone;
            sound.Size = 0;
            sound.SoundType = SoundType.Tone;
            sound.Selected = false;
            sound.Enabled = true;
            Sounds.Add(new SoundKey(sound.SoundType, sound.Id), sound);
        }
    }
}
