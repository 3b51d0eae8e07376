using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog
{
    /// <summary>
    /// The data log of one Tatra memory (version 1): the share of time in each sound class, the
    /// gain reduction per channel in each class and the average volume control position, read from
    /// the memory's data log parameters or made up from sample values. The log of all memories
    /// (the data log's slot that is none of its memories: AllMemories, INVALID in version 4)
    /// combines the memories' sound classes, weighted by the time spent in each.
    /// The loading is split into hooks that the later versions override.
    /// </summary>
    public class TatraDataLogMemoryV1 : InstrumentDataLogMemoryV1
    {
        #region Variable Declarations

        /// <summary>
        /// Channel count assumed when sample data is made without an instrument.
        /// </summary>
        private const int DEFAULT_SAMPLE_CHANNEL_COUNT = 16;

        /// <summary>
        /// True when the values come from sample data rather than from the instrument.
        /// </summary>
        protected bool _fromSimulation;

        /// <summary>
        /// Channel index of the memory block at which the single-valued data log parameters (the
        /// sound class percentages) are read.
        /// </summary>
        protected int _channelIndexToUse = 0;

        /// <summary>
        /// Average volume control position per sound class; -1 for a class with no logged position.
        /// </summary>
        protected EnvironmentTypeDoubleCollection _averageVCPositionPerSoundClass = new EnvironmentTypeDoubleCollection();

        /// <summary>
        /// Sample sound class shares, one dictionary per memory index.
        /// </summary>
        protected List<Dictionary<EnvironmentType, double>> _simulatedEnvironmentPercentages = new List<Dictionary<EnvironmentType, double>>();

        // Sample gain reductions, one 16-channel row per memory index (flat demonstration values).
        protected double[][] _simulatedSpeechInNoiseGainReduction = SampleRows(-5);
        protected double[][] _simulatedNoiseOnlyGainReduction = SampleRows(-3);
        protected double[][] _simulatedMachineNoiseGainReduction = SampleRows(-6);
        protected double[][] _simulatedWindNoiseGainReduction = SampleRows(-8);
        protected double[][] _simulatedQuietGainReduction = SampleRows(-2);

        /// <summary>
        /// Sample average volume control position of every sound class.
        /// </summary>
        private const int SAMPLE_VC_POSITION = 4;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor used by deserialization; the values are then read from the XML.
        /// </summary>
        /// <param name="parentDataLog">Parent data log</param>
        public TatraDataLogMemoryV1(TatraDataLogV1 parentDataLog)
        {
            m_parentDataLog = parentDataLog;
            ClearAverageVCPositions();
        }

        /// <summary>
        /// Reads the memory's data log from the instrument, or fills it with sample data.
        /// </summary>
        /// <param name="ai">Audiology instrument; may be null for sample data</param>
        /// <param name="useSampleLogData">True if we are using sample data</param>
        /// <param name="memoryType">Memory type</param>
        /// <param name="parentDataLog">Parent data log</param>
        internal TatraDataLogMemoryV1(IAudiologyInstrument ai, bool useSampleLogData, MemoryType memoryType, TatraDataLogV1 parentDataLog)
        {
            _instrument = ai;
            m_memoryType = memoryType;
            m_parentDataLog = parentDataLog;
            _fromSimulation = useSampleLogData;

            if (!useSampleLogData && ai == null)
            {
                throw new AudiologyException("Valid Instrument not provided when attempting to create TatraDataLogMemoryV1.");
            }
            m_numberOfChannels = ai != null ? ai.Memories[0].Channels.Count : DEFAULT_SAMPLE_CHANNEL_COUNT;

            ClearAverageVCPositions();
            InitializeCommonGainReductionParams();

            if (useSampleLogData)
            {
                LoadSampleData();
            }
            else
            {
                LoadData(ai);
            }
        }

        #endregion

        #region Properties

        /// <summary>Parameter of the noise-only gain reduction per channel.</summary>
        protected ParamIdentifier NoiseMgmtGainParam { get; set; }

        /// <summary>Parameter of the machine noise gain reduction per channel.</summary>
        protected ParamIdentifier MachineNoiseGainParam { get; set; }

        /// <summary>Parameter of the wind noise gain reduction per channel.</summary>
        protected ParamIdentifier WindNoiseGainParam { get; set; }

        /// <summary>Parameter of the quiet gain reduction per channel.</summary>
        protected ParamIdentifier QuietGainParam { get; set; }

        /// <summary>Parameter of the speech in noise (noise management) gain reduction per channel.</summary>
        protected ParamIdentifier SpeechOtherNoiseGainParam { get; set; }

        /// <summary>
        /// The firmware memory block holding this memory's data log.
        /// </summary>
        protected MemoryTypeID DataLogMemoryBlock
        {
            get { return ((TatraDataLogV1)m_parentDataLog).GetMemoryBlock(m_memoryType); }
        }

        #endregion

        #region Loading

        /// <summary>
        /// Reads the memory's data log from the instrument. The log of all memories is combined from
        /// the memory logs, which are built before it.
        /// </summary>
        protected override void LoadData(IAudiologyInstrument ai)
        {
            if (!((TatraDataLogV1)m_parentDataLog).HoldsMemory(m_memoryType))
            {
                CombineMemories();
                return;
            }

            m_memoryEnvironmentWhenDataLogWasRead = ai.GetMemory((int)m_memoryType).MemoryEnvironment;

            LoadData_EnvironmentPercentages(ai);
            ComputeNormalPercentageIfApplicable(ai);
            LoadData_GainReductionArrays(ai);
            LoadData_VolumeControl(ai);
        }

        /// <summary>
        /// Fills the memory with sample data.
        /// </summary>
        protected override void LoadSampleData()
        {
            // The coil sample applies to a two-memory aid whose second memory is a coil memory.
            bool is2MemAidwithCoilOn2ndMem = _instrument != null && _instrument.Memories.Count == 2
                && CommonAdjustmentFunctions.IsCoilMemoryEnvironment(_instrument.Memories[1].MemoryEnvironment);
            PopulateEnvironmentPercentages(is2MemAidwithCoilOn2ndMem);

            if (!((TatraDataLogV1)m_parentDataLog).HoldsMemory(m_memoryType))
            {
                CombineMemories();
            }
            else
            {
                int memoryIndex = (int)m_memoryType;
                if (memoryIndex >= 0 && memoryIndex < _simulatedEnvironmentPercentages.Count)
                {
                    Dictionary<EnvironmentType, double> sample = _simulatedEnvironmentPercentages[memoryIndex];
                    foreach (EnvironmentType environmentType in GetSupportedEnvironmentTypes())
                    {
                        double percentage;
                        m_environmentPercentage[environmentType] = sample.TryGetValue(environmentType, out percentage) ? percentage : 0;
                    }
                }

                m_noiseManagementGainReduction = SampleRowForTier(_simulatedSpeechInNoiseGainReduction, memoryIndex);
                m_noiseOnlyGainReduction = SampleRowForTier(_simulatedNoiseOnlyGainReduction, memoryIndex);
                m_machineNoiseGainReduction = SampleRowForTier(_simulatedMachineNoiseGainReduction, memoryIndex);
                m_windNoiseGainReduction = SampleRowForTier(_simulatedWindNoiseGainReduction, memoryIndex);
                m_quietGainReduction = SampleRowForTier(_simulatedQuietGainReduction, memoryIndex);
            }

            LoadSampleData_VolumeControl();
        }

        /// <summary>
        /// Chooses the data log parameters of the gain reductions: the target gain reduction of
        /// each sound class, channel 0 first.
        /// </summary>
        protected virtual void InitializeCommonGainReductionParams()
        {
            NoiseMgmtGainParam = ParamIdentifier.HARDWARE_MEMORY_TARGET_NOISE_SENSE_GAIN_REDUC_CHANNEL0;
            MachineNoiseGainParam = ParamIdentifier.HARDWARE_MEMORY_TARGET_MACHINE_NOISE_GAIN_REDUC_CHANNEL0;
            WindNoiseGainParam = ParamIdentifier.HARDWARE_MEMORY_TARGET_WIND_NOISE_GAIN_REDUC_CHANNEL0;
            QuietGainParam = ParamIdentifier.HARDWARE_MEMORY_TARGET_QUIET_GAIN_REDUC_CHANNEL0;
            SpeechOtherNoiseGainParam = ParamIdentifier.HARDWARE_MEMORY_TARGET_SPEECH_OTHER_NOISE_GAIN_RED_CHANNEL0;
        }

        /// <summary>
        /// Reads the share of time in each sound class: each logged count over the sum of the
        /// counts (the same data log parameters the later versions read, without the music and
        /// binaural classes they add).
        /// </summary>
        protected virtual void LoadData_EnvironmentPercentages(IAudiologyInstrument ai)
        {
            EngineeringInstrument engineeringInstrument = (EngineeringInstrument)((HIAInstrument)ai);
            int channel = _channelIndexToUse;

            double noisePercent = engineeringInstrument.GetParamValue(DataLogMemoryBlock, ParamIdentifier.HARDWARE_MEMORY_NOISE_DATALOG_PERCENT, channel);
            double speechPercent = engineeringInstrument.GetParamValue(DataLogMemoryBlock, ParamIdentifier.HARDWARE_MEMORY_SPEECH_DATALOG_PERCENT, channel);
            double speechInNoisePercent = engineeringInstrument.GetParamValue(DataLogMemoryBlock, ParamIdentifier.HARDWARE_MEMORY_SPEECH_IN_NOISE_DATALOG_PERCENT, channel);
            double machineNoisePercent = engineeringInstrument.GetParamValue(DataLogMemoryBlock, ParamIdentifier.HARDWARE_MEMORY_MACHINE_NOISE_DATALOG_PERCENT, channel);
            double quietPercent = engineeringInstrument.GetParamValue(DataLogMemoryBlock, ParamIdentifier.HARDWARE_MEMORY_QUIET_CALLED_DATALOG_PERCENT, channel);
            double windPercent = engineeringInstrument.GetParamValue(DataLogMemoryBlock, ParamIdentifier.HARDWARE_MEMORY_WIND_NOISE_DATALOG_PERCENT, channel);

            double total = noisePercent + speechPercent + speechInNoisePercent + machineNoisePercent + quietPercent + windPercent;
            if (total == 0)
            {
                total = 1; // nothing logged: every share is 0
            }

            m_environmentPercentage[EnvironmentType.Noise] = noisePercent / total;
            m_environmentPercentage[EnvironmentType.SpeechOnly] = speechPercent / total;
            m_environmentPercentage[EnvironmentType.NoiseManagement] = speechInNoisePercent / total;
            m_environmentPercentage[EnvironmentType.MachineNoise] = machineNoisePercent / total;
            m_environmentPercentage[EnvironmentType.Quiet] = quietPercent / total;
            m_environmentPercentage[EnvironmentType.TotalWindNoise] = windPercent / total;
        }

        /// <summary>
        /// Moves shares into the normal class where the instrument's features call for it; the
        /// classes stay as logged here (the later versions fold them per feature).
        /// </summary>
        protected virtual void ComputeNormalPercentageIfApplicable(IAudiologyInstrument ai)
        {
        }

        /// <summary>
        /// Reads the gain reduction of each sound class, one value per channel of the memory.
        /// </summary>
        protected virtual void LoadData_GainReductionArrays(IAudiologyInstrument ai)
        {
            EngineeringInstrument engineeringInstrument = (EngineeringInstrument)((HIAInstrument)ai);

            m_noiseOnlyGainReduction = ReadPerChannel(engineeringInstrument, NoiseMgmtGainParam);
            m_noiseManagementGainReduction = ReadPerChannel(engineeringInstrument, SpeechOtherNoiseGainParam);
            m_machineNoiseGainReduction = ReadPerChannel(engineeringInstrument, MachineNoiseGainParam);
            m_windNoiseGainReduction = ReadPerChannel(engineeringInstrument, WindNoiseGainParam);
            m_quietGainReduction = ReadPerChannel(engineeringInstrument, QuietGainParam);
        }

        /// <summary>
        /// Reads the average volume control position of the memory: the logged firmware taper
        /// position, less the dynamic volume control offset, as a volume control position.
        /// </summary>
        protected virtual void LoadData_VolumeControl(IAudiologyInstrument ai)
        {
            HIAPhysicalVolumeControlAdjustment vc = ai.VolumeControlManager.GainAdjustment as HIAPhysicalVolumeControlAdjustment;
            if (vc == null)
            {
                m_isVolumeControlPositionValid = false;
                return;
            }

            EngineeringInstrument engineeringInstrument = (EngineeringInstrument)((HIAInstrument)ai);
            IAdjustment dynamicModulation = ai.Adjustments["DynamicVolumeControl"];
            double dM = dynamicModulation == null ? 0 : dynamicModulation.Value;

            double averageVCTaperPosition = engineeringInstrument.GetParamValue(DataLogMemoryBlock, ParamIdentifier.HARDWARE_MEMORY_PE_VALUE_DATALOG) - dM;
            m_volumeControlPosition = vc.ConvertFirmwareTaperPositionToVolumeControlPosition((int)averageVCTaperPosition);
            m_isVolumeControlPositionValid = true;
        }

        /// <summary>
        /// Sample volume control positions: the memory's and those of every supported sound class
        /// that has none yet.
        /// </summary>
        protected virtual void LoadSampleData_VolumeControl()
        {
            m_volumeControlPosition = SAMPLE_VC_POSITION;
            m_isVolumeControlPositionValid = true;

            foreach (EnvironmentType environmentType in GetSupportedEnvironmentTypes())
            {
                if (_averageVCPositionPerSoundClass[environmentType] < 0)
                {
                    _averageVCPositionPerSoundClass[environmentType] = SAMPLE_VC_POSITION;
                }
            }
        }

        /// <summary>
        /// Fills _simulatedEnvironmentPercentages with the sample shares of memories 1 to 4 (the
        /// later versions' sample shares of the classes this version holds); the second memory of
        /// a two-memory aid with a coil there has none.
        /// </summary>
        protected virtual void PopulateEnvironmentPercentages(bool is2MemAidwithCoilOn2ndMem)
        {
            _simulatedEnvironmentPercentages.Clear();

            _simulatedEnvironmentPercentages.Add(SampleShares(0.02, 0.01, 0.52, 0.15, 0.29));
            _simulatedEnvironmentPercentages.Add(is2MemAidwithCoilOn2ndMem
                ? SampleShares(0, 0, 0, 0, 0)
                : SampleShares(0.01, 0.01, 0.41, 0.39, 0.17));
            _simulatedEnvironmentPercentages.Add(SampleShares(0.01, 0.02, 0.59, 0.21, 0.16));
            _simulatedEnvironmentPercentages.Add(SampleShares(0, 0, 0, 0, 0));
        }

        /// <summary>
        /// The gain adaptation of a sound class with the high frequency compression rules of the
        /// tier applied; version 1 logs hold one value per channel of the tier, so none apply.
        /// </summary>
        protected virtual double[] GetGainAdaptationArrayWithHighFrequencyCompressionRulesApplied(double[] currentPercentages, double[] simulatedGainReduction, ParamIdentifier firmwareParam)
        {
            return _fromSimulation ? simulatedGainReduction : currentPercentages;
        }

        /// <summary>
        /// True when the average volume control position of the sound class was logged.
        /// </summary>
        public virtual bool IsEnvironmentVCValid(EnvironmentType envType)
        {
            return _averageVCPositionPerSoundClass[envType] >= 0;
        }

        /// <summary>
        /// The sound classes this data log version holds.
        /// </summary>
        protected virtual IEnumerable<EnvironmentType> GetSupportedEnvironmentTypes()
        {
            return new List<EnvironmentType>()
            {
                EnvironmentType.Quiet,
                EnvironmentType.SpeechOnly,
                EnvironmentType.NoiseManagement,
                EnvironmentType.TotalWindNoise,
                EnvironmentType.Normal,
                EnvironmentType.MachineNoise,
                EnvironmentType.Noise
            };
        }

        /// <summary>
        /// True when spatial hearing runs in this memory; version 1 logs know no spatial hearing.
        /// </summary>
        protected virtual bool IsSpatialHearingActive()
        {
            return false;
        }

        #endregion

        #region Copy

        /// <summary>
        /// Copies this memory's logged values into <paramref name="target"/> (used when a newer
        /// version's memory log takes the place of this one while a saved log is read). Every field
        /// the target's type has is copied, so the values of versions between the two are kept;
        /// the target keeps its own parent data log.
        /// </summary>
        public void CopyTo(TatraDataLogMemoryV1 target)
        {
            for (Type type = GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                if (!type.IsAssignableFrom(target.GetType()))
                {
                    continue;
                }

                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.Name != "m_parentDataLog")
                    {
                        field.SetValue(target, field.GetValue(this));
                    }
                }
            }
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Writes the memory's version 1 values.
        /// </summary>
        public override void WriteToXml(XmlWriter writer)
        {
            writer.WriteStartElement("TatraDataLogMemoryV1");
            writer.WriteElementString("m_memoryType", XmlConvert.ToString((int)m_memoryType));
            writer.WriteElementString("m_numberOfChannels", XmlConvert.ToString(m_numberOfChannels));
            writer.WriteElementString("m_volumeControlPosition", XmlConvert.ToString(m_volumeControlPosition));
            writer.WriteElementString("m_isVolumeControlPositionValid", XmlConvert.ToString(m_isVolumeControlPositionValid));
            writer.WriteElementString("m_memoryEnvironmentWhenDataLogWasRead", XmlConvert.ToString((int)m_memoryEnvironmentWhenDataLogWasRead));
            SerializeDoubleArray(writer, "m_noiseManagementGainReduction", m_noiseManagementGainReduction);
            SerializeDoubleArray(writer, "m_noiseOnlyGainReduction", m_noiseOnlyGainReduction);
            SerializeDoubleArray(writer, "m_machineNoiseGainReduction", m_machineNoiseGainReduction);
            SerializeDoubleArray(writer, "m_windNoiseGainReduction", m_windNoiseGainReduction);
            SerializeDoubleArray(writer, "m_quietGainReduction", m_quietGainReduction);
            writer.WriteStartElement("m_environmentPercentage");
            m_environmentPercentage.WriteToXml(writer);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the values written by WriteToXml; a value with no element keeps its current value.
        /// </summary>
        public override void ReadFromXml(XmlReader reader, InstrumentDataLogV1 parentDataLog)
        {
            reader.ReadStartElement("TatraDataLogMemoryV1");
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                switch (reader.Name)
                {
                    case "m_memoryType":
                        m_memoryType = (MemoryType)XmlConvert.ToInt32(reader.ReadElementString());
                        break;
                    case "m_numberOfChannels":
                        m_numberOfChannels = XmlConvert.ToInt32(reader.ReadElementString());
                        break;
                    case "m_volumeControlPosition":
                        m_volumeControlPosition = XmlConvert.ToInt32(reader.ReadElementString());
                        break;
                    case "m_isVolumeControlPositionValid":
                        m_isVolumeControlPositionValid = XmlConvert.ToBoolean(reader.ReadElementString());
                        break;
                    case "m_memoryEnvironmentWhenDataLogWasRead":
                        m_memoryEnvironmentWhenDataLogWasRead = (MemoryEnvironment)XmlConvert.ToInt32(reader.ReadElementString());
                        break;
                    case "m_noiseManagementGainReduction":
                        m_noiseManagementGainReduction = DeserializeDoubleArray(reader, "m_noiseManagementGainReduction");
                        break;
                    case "m_noiseOnlyGainReduction":
                        m_noiseOnlyGainReduction = DeserializeDoubleArray(reader, "m_noiseOnlyGainReduction");
                        break;
                    case "m_machineNoiseGainReduction":
                        m_machineNoiseGainReduction = DeserializeDoubleArray(reader, "m_machineNoiseGainReduction");
                        break;
                    case "m_windNoiseGainReduction":
                        m_windNoiseGainReduction = DeserializeDoubleArray(reader, "m_windNoiseGainReduction");
                        break;
                    case "m_quietGainReduction":
                        m_quietGainReduction = DeserializeDoubleArray(reader, "m_quietGainReduction");
                        break;
                    case "m_environmentPercentage":
                        reader.ReadStartElement("m_environmentPercentage");
                        m_environmentPercentage = EnvironmentTypeDoubleCollection.ReadFromXml(reader);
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
        /// Writes an array as DeserializeDoubleArray reads it: its length, then one "value" per entry.
        /// </summary>
        protected static void SerializeDoubleArray(XmlWriter writer, string elementName, double[] values)
        {
            writer.WriteStartElement(elementName);
            writer.WriteElementString(elementName + ".Length", XmlConvert.ToString(values.Length));
            foreach (double value in values)
            {
                writer.WriteElementString("value", XmlConvert.ToString(value));
            }
            writer.WriteEndElement();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The log of all memories: each sound class share is the memories' shares weighted by the
        /// time spent in each memory. It holds no gain reductions or volume control of its own.
        /// </summary>
        private void CombineMemories()
        {
            foreach (EnvironmentType environmentType in GetSupportedEnvironmentTypes())
            {
                double combined = 0;
                for (MemoryType memoryType = MemoryType.Memory1; (int)memoryType < m_parentDataLog.NumberOfMemories; memoryType++)
                {
                    IDataLogMemoryV1 memory = m_parentDataLog.GetDataLogMemory(memoryType);
                    if (memory != null)
                    {
                        combined += memory.EnvironmentPercentage[environmentType] * m_parentDataLog.MemoryPercentage[memoryType];
                    }
                }
                m_environmentPercentage[environmentType] = combined;
            }

            m_noiseManagementGainReduction = new double[m_numberOfChannels];
            m_noiseOnlyGainReduction = new double[m_numberOfChannels];
            m_machineNoiseGainReduction = new double[m_numberOfChannels];
            m_windNoiseGainReduction = new double[m_numberOfChannels];
            m_quietGainReduction = new double[m_numberOfChannels];
            m_isVolumeControlPositionValid = false;
        }

        /// <summary>
        /// Reads a gain reduction parameter for each channel of the memory; a channel the firmware
        /// lacks, or an unreadable value, counts as no reduction.
        /// </summary>
        protected double[] ReadPerChannel(EngineeringInstrument engineeringInstrument, ParamIdentifier firmwareParam)
        {
            double[] values = new double[m_numberOfChannels];
            for (int channel = 0; channel < values.Length; channel++)
            {
                if (engineeringInstrument.FirmwareData.ParamExists(DataLogMemoryBlock, firmwareParam, channel))
                {
                    values[channel] = engineeringInstrument.GetParamValue(DataLogMemoryBlock, firmwareParam, channel);
                }
                if (double.IsNaN(values[channel]))
                {
                    values[channel] = 0;
                }
            }
            return values;
        }

        /// <summary>
        /// The sample row of a memory, cut or padded with zeros to the memory's channel count.
        /// </summary>
        private double[] SampleRowForTier(double[][] rows, int memoryIndex)
        {
            double[] values = new double[m_numberOfChannels];
            if (memoryIndex >= 0 && memoryIndex < rows.Length)
            {
                Array.Copy(rows[memoryIndex], values, Math.Min(values.Length, rows[memoryIndex].Length));
            }
            return values;
        }

        /// <summary>
        /// Marks every sound class as having no logged volume control position.
        /// </summary>
        private void ClearAverageVCPositions()
        {
            foreach (EnvironmentType environmentType in _averageVCPositionPerSoundClass.Keys.ToList())
            {
                _averageVCPositionPerSoundClass[environmentType] = -1;
            }
        }

        private static double[][] SampleRows(double gainReduction)
        {
            double[][] rows = new double[6][];
            for (int memoryIndex = 0; memoryIndex < rows.Length; memoryIndex++)
            {
                rows[memoryIndex] = Enumerable.Repeat(gainReduction, 16).ToArray();
            }
            return rows;
        }

        private static Dictionary<EnvironmentType, double> SampleShares(double quiet, double speech, double speechInNoise, double wind, double machineNoise)
        {
            return new Dictionary<EnvironmentType, double>()
            {
                { EnvironmentType.Quiet, quiet },
                { EnvironmentType.SpeechOnly, speech },
                { EnvironmentType.NoiseManagement, speechInNoise },
                { EnvironmentType.TotalWindNoise, wind },
                { EnvironmentType.Normal, 0 },
                { EnvironmentType.MachineNoise, machineNoise },
                { EnvironmentType.Noise, 0 }
            };
        }

        #endregion
    }
}
