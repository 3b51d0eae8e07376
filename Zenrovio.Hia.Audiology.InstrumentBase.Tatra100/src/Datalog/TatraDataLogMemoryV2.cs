using System.Xml;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog
{
    /// <summary>
    /// The data log of one Tatra memory, version 2: adds the speech-in-noise gain reductions of
    /// the noise reduction (FSMNR), its share of machine noise time, the feedback histograms and
    /// the average volume control position per sound class.
    /// </summary>
    public class TatraDataLogMemoryV2 : TatraDataLogMemoryV1, IDataLogMemoryV2
    {
        #region Variable Declarations

        /// <summary>
        /// FSMNR gain reduction of the noise in speech in noise, per channel.
        /// </summary>
        protected double[] _FSMNRNoiseInSpeechInNoiseGainReduction = new double[0];

        /// <summary>
        /// FSMNR gain reduction of the speech in speech in noise, per channel.
        /// </summary>
        protected double[] _FSMNRSpeechInSpeechInNoiseGainReduction = new double[0];

        // The FSMNR machine-noise shares and the feedback histograms stay 0 / empty unless a saved
        // log holds them.
        protected double _FSMNRMachineActivePercentage;
        protected double _nonFSMNRMachineActivePercentage;
        protected double[] _feedbackDetectionHistogram = new double[0];
        protected double[] _feedbackFalseAlarmHistogram = new double[0];

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor used by deserialization; the values are then read from the XML.
        /// </summary>
        /// <param name="parentDataLog">Parent data log</param>
        public TatraDataLogMemoryV2(TatraDataLogV2 parentDataLog)
            : base(parentDataLog)
        {
        }

        /// <summary>
        /// Reads the memory's data log from the instrument, or fills it with sample data.
        /// </summary>
        public TatraDataLogMemoryV2(IAudiologyInstrument ai, bool useSampleLogData, MemoryType memoryType, TatraDataLogV2 parentDataLog)
            : base(ai, useSampleLogData, memoryType, parentDataLog)
        {
        }

        #endregion

        #region IDataLogMemoryV2

        public override int Version { get { return 2; } }

        public double[] FSMNRNoiseInSpeechInNoiseGainReduction { get { return _FSMNRNoiseInSpeechInNoiseGainReduction; } }

        public double[] FSMNRSpeechInSpeechInNoiseGainReduction { get { return _FSMNRSpeechInSpeechInNoiseGainReduction; } }

        public double FSMNRMachineActivePercentage { get { return _FSMNRMachineActivePercentage; } }

        public double NonFSMNRMachineActivePercentage { get { return _nonFSMNRMachineActivePercentage; } }

        public double[] FeedbackDetectionHistogram { get { return _feedbackDetectionHistogram; } }

        public double[] FeedbackFalseAlarmHistogram { get { return _feedbackFalseAlarmHistogram; } }

        public EnvironmentTypeDoubleCollection AverageVCPositionPerSoundClass { get { return _averageVCPositionPerSoundClass; } }

        #endregion

        #region Loading

        /// <summary>
        /// Reads the gain reductions of version 1 and the two FSMNR gain reductions.
        /// </summary>
        protected override void LoadData_GainReductionArrays(IAudiologyInstrument ai)
        {
            base.LoadData_GainReductionArrays(ai);

            EngineeringInstrument engineeringInstrument = (EngineeringInstrument)((HIAInstrument)ai);
            _FSMNRNoiseInSpeechInNoiseGainReduction = ReadPerChannel(engineeringInstrument, ParamIdentifier.HARDWARE_MEMORY_FSMN_DATALOG_GAIN_REDUCTION_CHANNEL0);
            _FSMNRSpeechInSpeechInNoiseGainReduction = ReadPerChannel(engineeringInstrument, ParamIdentifier.HARDWARE_MEMORY_FSMN_NC_DATALOG_GAIN_REDUCTION_SPEECH_IN_NOISE_CH0_VALUE_0);
        }

        /// <summary>
        /// Sample data of version 1; the FSMNR gain reductions are 0 in every channel.
        /// </summary>
        protected override void LoadSampleData()
        {
            base.LoadSampleData();
            _FSMNRNoiseInSpeechInNoiseGainReduction = new double[m_numberOfChannels];
            _FSMNRSpeechInSpeechInNoiseGainReduction = new double[m_numberOfChannels];
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Writes the version 2 values of the memory.
        /// </summary>
        internal void SerializeMemoryDataV2(XmlWriter writer)
        {
            writer.WriteStartElement("TatraDataLogMemoryV2");
            SerializeDoubleArray(writer, "_FSMNRNoiseInSpeechInNoiseGainReduction", _FSMNRNoiseInSpeechInNoiseGainReduction);
            SerializeDoubleArray(writer, "_FSMNRSpeechInSpeechInNoiseGainReduction", _FSMNRSpeechInSpeechInNoiseGainReduction);
            writer.WriteElementString("_FSMNRMachineActivePercentage", XmlConvert.ToString(_FSMNRMachineActivePercentage));
            writer.WriteElementString("_nonFSMNRMachineActivePercentage", XmlConvert.ToString(_nonFSMNRMachineActivePercentage));
            SerializeDoubleArray(writer, "_feedbackDetectionHistogram", _feedbackDetectionHistogram);
            SerializeDoubleArray(writer, "_feedbackFalseAlarmHistogram", _feedbackFalseAlarmHistogram);
            writer.WriteStartElement("_averageVCPositionPerSoundClass");
            _averageVCPositionPerSoundClass.WriteToXml(writer);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the values written by SerializeMemoryDataV2; a value with no element keeps its
        /// current value.
        /// </summary>
        internal void DeserializeMemoryDataV2(XmlReader reader, InstrumentDataLogV1 parentDataLog)
        {
            reader.ReadStartElement("TatraDataLogMemoryV2");
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                switch (reader.Name)
                {
                    case "_FSMNRNoiseInSpeechInNoiseGainReduction":
                        _FSMNRNoiseInSpeechInNoiseGainReduction = DeserializeDoubleArray(reader, "_FSMNRNoiseInSpeechInNoiseGainReduction");
                        break;
                    case "_FSMNRSpeechInSpeechInNoiseGainReduction":
                        _FSMNRSpeechInSpeechInNoiseGainReduction = DeserializeDoubleArray(reader, "_FSMNRSpeechInSpeechInNoiseGainReduction");
                        break;
                    case "_FSMNRMachineActivePercentage":
                        _FSMNRMachineActivePercentage = XmlConvert.ToDouble(reader.ReadElementString());
                        break;
                    case "_nonFSMNRMachineActivePercentage":
                        _nonFSMNRMachineActivePercentage = XmlConvert.ToDouble(reader.ReadElementString());
                        break;
                    case "_feedbackDetectionHistogram":
                        _feedbackDetectionHistogram = DeserializeDoubleArray(reader, "_feedbackDetectionHistogram");
                        break;
                    case "_feedbackFalseAlarmHistogram":
                        _feedbackFalseAlarmHistogram = DeserializeDoubleArray(reader, "_feedbackFalseAlarmHistogram");
                        break;
                    case "_averageVCPositionPerSoundClass":
                        reader.ReadStartElement("_averageVCPositionPerSoundClass");
                        _averageVCPositionPerSoundClass = EnvironmentTypeDoubleCollection.ReadFromXml(reader);
                        reader.ReadEndElement();
                        break;
                    default:
                        // Skip any unfamiliar value.
                        reader.ReadStartElement();
                        reader.Read();
                        reader.ReadEndElement();
                        break;
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Copy the values of a version 1 memory log into this one.
        /// </summary>
        /// <param name="fromTatraDataLogMemoryV1">Memory log to copy from.</param>
        internal void CopyTatraDataLogMemoryV1(TatraDataLogMemoryV1 fromTatraDataLogMemoryV1)
        {
            fromTatraDataLogMemoryV1.CopyTo(this);
        }

        #endregion
    }
}
