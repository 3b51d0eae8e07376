using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    /// <summary>
    /// A tone sequence for the tone generator of an instrument: timing (in milliseconds), the
    /// minimum number of repetitions and its tones. Each family makes its own tones (ToneFactory)
    /// and the digital form of the sequence.
    /// </summary>
    public abstract class ToneGeneratorCommandData : IToneGeneratorCommandData
    {
        private List<IToneGeneratorFreqLevelData> m_ToneGeneratorFreqLevelData = new List<IToneGeneratorFreqLevelData>();

        protected ToneGeneratorCommandData()
        {
        }

        protected ToneGeneratorCommandData(double interStimulusInterval, double rampDuration, double toneDuration, int minSequenceCount)
        {
            InterStimulusInterval = interStimulusInterval;
            RampDuration = rampDuration;
            ToneDuration = toneDuration;
            MinSequenceCount = minSequenceCount;
        }

        public double InterStimulusInterval { get; set; }

        public double RampDuration { get; set; }

        public double ToneDuration { get; set; }

        public int MinSequenceCount { get; set; }

        public List<IToneGeneratorFreqLevelData> ToneGeneratorFreqLevelData
        {
            get { return m_ToneGeneratorFreqLevelData; }
            set { m_ToneGeneratorFreqLevelData = value; }
        }

        public abstract IToneGeneratorFreqLevelData ToneFactory(double Frequency, bool rewind);

        public abstract IToneGeneratorFreqLevelData ToneFactory(double Frequency, double levelInSpl, double acousticSensitivity, bool rewind);

        public abstract IToneGeneratorFreqLevelData ToneFactory(double Frequency, double levelInDBFS, bool rewind);
    }
}
