namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    /// <summary>
    /// One tone of a tone sequence: its frequency, its level and whether the sequence rewinds at it.
    /// The level is given in dBFS, or in dB SPL together with the acoustic sensitivity (dB SPL at
    /// full scale) of the instrument: a level in dB SPL is LevelInDBFS + AcousticSensitivity, and
    /// while it was given in dB SPL a new sensitivity changes the level in dBFS. Without a level
    /// the tone plays at full scale (0 dBFS). Each family derives the digital form of the tone.
    /// </summary>
    public abstract class ToneGeneratorFreqLevelData : IToneGeneratorFreqLevelData
    {
        private double m_LevelInDBFS;
        private double m_LevelInDBSPL;
        private double m_AcousticSensitivity;
        private bool m_LevelGivenInSPL;

        protected ToneGeneratorFreqLevelData()
        {
        }

        protected ToneGeneratorFreqLevelData(double frequency, bool rewind)
        {
            Frequency = frequency;
            Rewind = rewind;
        }

        protected ToneGeneratorFreqLevelData(double frequency, double levelInDBFS, bool rewind)
            : this(frequency, rewind)
        {
            LevelInDBFS = levelInDBFS;
        }

        protected ToneGeneratorFreqLevelData(double frequency, double levelInDBSPL, double acousticSensitivity, bool rewind)
            : this(frequency, rewind)
        {
            m_AcousticSensitivity = acousticSensitivity;
            LevelInDBSPL = levelInDBSPL;
        }

        public double Frequency { get; set; }

        public bool Rewind { get; set; }

        public double LevelInDBFS
        {
            get { return m_LevelGivenInSPL ? m_LevelInDBSPL - m_AcousticSensitivity : m_LevelInDBFS; }
            set
            {
                m_LevelInDBFS = value;
                m_LevelGivenInSPL = false;
            }
        }

        public double LevelInDBSPL
        {
            get { return m_LevelGivenInSPL ? m_LevelInDBSPL : m_LevelInDBFS + m_AcousticSensitivity; }
            set
            {
                m_LevelInDBSPL = value;
                m_LevelGivenInSPL = true;
            }
        }

        public double AcousticSensitivity
        {
            get { return m_AcousticSensitivity; }
            set { m_AcousticSensitivity = value; }
        }
    }
}
