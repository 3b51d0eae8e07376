using System;
using System.Collections.Generic;
using System.Xml;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    /// <summary>
    /// The logged values of one memory of an instrument data log (version 1): volume control
    /// position, input level statistics, microphone mode, noise management and environment
    /// percentages and the per-channel gain reductions. A family's data log memory fills the
    /// fields from the instrument (or with sample data) and writes and reads them as XML.
    /// </summary>
    public abstract class InstrumentDataLogMemoryV1 : IDataLogMemoryV1
    {
        protected IAudiologyInstrument _instrument;
        protected InstrumentDataLogV1 m_parentDataLog;
        protected MemoryType m_memoryType;
        protected int m_numberOfChannels;
        protected int m_volumeControlPosition;
        protected bool m_isVolumeControlPositionValid;
        protected double m_averageInputLevel;
        protected double m_omniDirectionalPercentage;
        protected double m_directionalPercentage;
        protected double m_noiseManagementPercentage;
        protected double m_expansionPercentage;
        protected double m_speechOnlyPercentage;
        protected double m_noiseOnlyPercentage;
        protected double[] m_noiseManagementGainReduction = new double[0];
        protected double[] m_noiseOnlyGainReduction = new double[0];
        protected double[] m_windNoiseGainReduction = new double[0];
        protected double[] m_machineNoiseGainReduction = new double[0];
        protected double[] m_quietGainReduction = new double[0];
        protected double[] m_ownVoiceGainReduction = new double[0];
        protected DisplayInputLevelDoubleCollection m_inputLevelPercentageArray = new DisplayInputLevelDoubleCollection();
        protected FirmwareInputLevelDoubleCollection m_firmwareInputLevelPercentageArray = new FirmwareInputLevelDoubleCollection();
        protected Dictionary<FirmwareInputLevel, int> m_firmwareInputLevelTicks = new Dictionary<FirmwareInputLevel, int>();
        protected FirmwareInputLevelDoubleCollection m_firmwareInputLevelDecibels = new FirmwareInputLevelDoubleCollection();
        protected EnvironmentTypeDoubleCollection m_environmentPercentage = new EnvironmentTypeDoubleCollection();
        protected MemoryEnvironment m_memoryEnvironmentWhenDataLogWasRead;

        protected InstrumentDataLogMemoryV1()
        {
            foreach (FirmwareInputLevel firmwareInputLevel in Enum.GetValues(typeof(FirmwareInputLevel)))
            {
                m_firmwareInputLevelTicks[firmwareInputLevel] = 0;
            }
        }

        public virtual int Version { get { return 1; } }

        public MemoryType MemoryType { get { return m_memoryType; } }

        public int VolumeControlPosition { get { return m_volumeControlPosition; } }

        public bool IsVolumeControlPositionValid { get { return m_isVolumeControlPositionValid; } }

        public double AverageInputLevel { get { return m_averageInputLevel; } }

        public DisplayInputLevelDoubleCollection InputLevelPercentage { get { return m_inputLevelPercentageArray; } }

        public FirmwareInputLevelDoubleCollection FirmwareInputLevelPercentage { get { return m_firmwareInputLevelPercentageArray; } }

        public double OmniDirectionalPercentage { get { return m_omniDirectionalPercentage; } }

        public double DirectionalPercentage { get { return m_directionalPercentage; } }

        public double NoiseManagementPercentage { get { return m_noiseManagementPercentage; } }

        public double[] NoiseManagementGainReductionPerChannel { get { return m_noiseManagementGainReduction; } }

        public double[] NoiseOnlyGainReductionPerChannel { get { return m_noiseOnlyGainReduction; } }

        public double[] WindNoiseGainReductionPerChannel { get { return m_windNoiseGainReduction; } }

        public double[] MachineNoiseGainReductionPerChannel { get { return m_machineNoiseGainReduction; } }

        public double[] QuietGainReductionPerChannel { get { return m_quietGainReduction; } }

        public double ExpansionPercentage { get { return m_expansionPercentage; } }

        public EnvironmentTypeDoubleCollection EnvironmentPercentage { get { return m_environmentPercentage; } }

        public bool IncreaseGainRecommendationHasBeenApplied { get; set; }

        public bool DecreaseGainRecommendationHasBeenApplied { get; set; }

        public MemoryEnvironment MemoryEnvironmentWhenDataLogWasRead { get { return m_memoryEnvironmentWhenDataLogWasRead; } }

        public abstract void WriteToXml(XmlWriter writer);

        public abstract void ReadFromXml(XmlReader reader, InstrumentDataLogV1 parentDataLog);

        /// <summary>
        /// Fills the memory with example values, so the data log can be shown without a device.
        /// </summary>
        protected abstract void LoadSampleData();

        /// <summary>
        /// Fills the memory from the data log parameters read from the instrument.
        /// </summary>
        protected abstract void LoadData(IAudiologyInstrument ai);

        /// <summary>
        /// Each firmware input level stands for a 5 dB wide range; its level in dB is the middle of
        /// that range (42.5 dB for 40 to 45 dB). The open ranges below 40 dB and above 90 dB count
        /// as the 5 dB range next to their limit (37.5 dB and 92.5 dB). The average input level
        /// weights these levels with the logged ticks.
        /// </summary>
        protected void InitializeFirmwareInputLevelDecibels()
        {
            m_firmwareInputLevelDecibels.Clear();
            double level = 37.5;
            foreach (FirmwareInputLevel firmwareInputLevel in Enum.GetValues(typeof(FirmwareInputLevel)))
            {
                m_firmwareInputLevelDecibels[firmwareInputLevel] = level;
                level += 5.0;
            }
        }

        /// <summary>
        /// Reads an array written as the element <paramref name="elementName"/> holding its
        /// length (element "<paramref name="elementName"/>.Length") and one "value" element per
        /// entry.
        /// </summary>
        protected static double[] DeserializeDoubleArray(XmlReader reader, string elementName)
        {
            reader.ReadStartElement(elementName);
            int length = XmlConvert.ToInt32(reader.ReadElementString(elementName + ".Length"));
            double[] values = new double[length];
            for (int i = 0; i < length; i++)
            {
                values[i] = XmlConvert.ToDouble(reader.ReadElementString("value"));
            }
            reader.ReadEndElement();
            return values;
        }
    }
}
