using System;
using System.Linq;
using System.Xml;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog
{
    /// <summary>
    /// The first Tatra data log: the HIA usage, battery and memory statistics, one
    /// TatraDataLogMemoryV1 per base memory and one for all memories together. The later versions
    /// add their data behind the "DataLogV1" element that this version writes.
    /// </summary>
    public class TatraDataLogV1 : InstrumentDataLogV1
    {
        #region Variable Declarations

        /// <summary>
        /// Name of the root element of the XML. Each version sets its own, so a saved log names the
        /// version that wrote it.
        /// </summary>
        protected string _startTagForXML = "TatraDataLogV1";

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for data log
        /// </summary>
        /// <param name="ai">Instrument that has been connected and had data read in</param>
        /// <param name="useSampleLogData">True if using sample data</param>
        public TatraDataLogV1(IAudiologyInstrument ai, bool useSampleLogData)
        {
            // The log window ends now; dates are kept in UTC, as the fitting MDA's clear time is.
            m_endDate = DateTime.UtcNow;

            // Sorted, so that the memories are written and read back in the same order.
            _baseMemoryIndexes = ai.BaseMemories.Select(m => m.MemoryIndex).OrderBy(mi => mi).ToList();

            m_isDataSimulated = useSampleLogData;
            m_isDataRetrieved = !useSampleLogData;

            // The statistics come first: the memory logs read the memory percentages of this log.
            if (useSampleLogData)
            {
                LoadSampleData();
            }
            else
            {
                LoadData(ai);
            }
            ComputeStatistics();

            InitializeMemoryData(ai);
        }

        /// <summary>
        /// Used for XML loading; MinValue marks an end date that has not yet been read.
        /// </summary>
        public TatraDataLogV1()
        {
            m_endDate = DateTime.MinValue;
        }

        #endregion

        #region Data log memories

        /// <summary>
        /// The data log of a memory: a base memory, all memories together (AllMemories) or a
        /// hidden memory; null for a memory this log does not hold.
        /// </summary>
        public override IDataLogMemoryV1 GetDataLogMemory(MemoryType memoryType)
        {
            if (m_dataLogMemoryArray.Contains(memoryType))
            {
                return m_dataLogMemoryArray[memoryType];
            }
            if (m_hiddenDataLogMemoryArray.Contains(memoryType))
            {
                return m_hiddenDataLogMemoryArray[memoryType];
            }
            return null;
        }

        /// <summary>
        /// True for a base or hidden memory of this log; false for the log of all memories.
        /// </summary>
        internal bool HoldsMemory(MemoryType memoryType)
        {
            return _baseMemoryIndexes.Contains((int)memoryType) || _hiddenMemoryIndexes.Contains((int)memoryType);
        }

        /// <summary>
        /// The memory type of the log of all memories: the memory log slot that is none of the base
        /// memories (AllMemories, or INVALID for the version 4 log).
        /// </summary>
        protected MemoryType CombinedMemoryType
        {
            get
            {
                foreach (object key in m_dataLogMemoryArray.Keys)
                {
                    if (!HoldsMemory((MemoryType)key))
                    {
                        return (MemoryType)key;
                    }
                }
                return MemoryType.AllMemories;
            }
        }

        /// <summary>
        /// The firmware memory block that holds the data log of a memory. Tatra keeps the data log
        /// parameters of memory N (the HARDWARE_MEMORY_* parameters) in its memory block RAM_MemoryN;
        /// any other memory reads the log's own block.
        /// </summary>
        protected internal MemoryTypeID GetMemoryBlock(MemoryType memoryType)
        {
            switch (memoryType)
            {
                case MemoryType.Memory1:
                    return MemoryTypeID.RAM_Memory1;
                case MemoryType.Memory2:
                    return MemoryTypeID.RAM_Memory2;
                case MemoryType.Memory3:
                    return MemoryTypeID.RAM_Memory3;
                case MemoryType.Memory4:
                    return MemoryTypeID.RAM_Memory4;
                default:
                    return DataLogMemoryBlock;
            }
        }

        /// <summary>
        /// Builds the memory logs: the base memories first, since the log of all memories combines
        /// theirs, then all memories, then the hidden memories whose block the firmware has.
        /// </summary>
        protected override void InitializeMemoryData(IAudiologyInstrument ai)
        {
            foreach (int index in _baseMemoryIndexes)
            {
                MemoryType memory = (MemoryType)index;
                m_dataLogMemoryArray[memory] = new TatraDataLogMemoryV1(ai, m_isDataSimulated, memory, this);
            }

            m_dataLogMemoryArray[MemoryType.AllMemories] = new TatraDataLogMemoryV1(ai, m_isDataSimulated, MemoryType.AllMemories, this);

            foreach (int index in _hiddenMemoryIndexes)
            {
                // Simulated data has no firmware to ask, so it has no hidden memories.
                if (!m_isDataSimulated && ((EngineeringInstrument)(HIAInstrument)ai).FirmwareData.MemoryBlockExists(GetMemoryBlock((MemoryType)index)))
                {
                    m_hiddenDataLogMemoryArray[(MemoryType)index] = new TatraDataLogMemoryV1(ai, m_isDataSimulated, (MemoryType)index, this);
                }
            }
        }

        #endregion

        #region Serialization / Deserialization Methods

        /// <summary>
        /// Writes the log as the element named by _startTagForXML, holding each version's section.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(_startTagForXML);
            SerializeGlobalData(writer);
            writer.WriteEndElement();
            writer.Flush();
        }

        /// <summary>
        /// Reads a log written by WriteXml of the same version.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            // Skips the declaration and white space, leaving the reader on the root element.
            reader.MoveToContent();
            reader.ReadStartElement(_startTagForXML);
            DeserializeGlobalData(reader);
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes the "DataLogV1" section: the statistics and the memory logs (all memories first,
        /// then the base memories in order, then the hidden memories). Simulated logs write only
        /// what is needed to rebuild them from sample data.
        /// </summary>
        protected virtual void SerializeGlobalData(XmlWriter writer)
        {
            writer.WriteStartElement("DataLogV1");

            // Written before m_isDataSimulated, because reading a simulated log builds its memories
            // from these indexes.
            SerializeIntegerArray(writer, "_baseMemoryIndexes", _baseMemoryIndexes.ToArray());
            SerializeIntegerArray(writer, "_hiddenMemoryIndexes", _hiddenMemoryIndexes.ToArray());
            writer.WriteElementString("m_isDataSimulated", XmlConvert.ToString(m_isDataSimulated));
            writer.WriteElementString("m_startDate", XmlConvert.ToString(m_startDate, XmlDateTimeSerializationMode.Utc));
            writer.WriteElementString("m_endDate", XmlConvert.ToString(m_endDate, XmlDateTimeSerializationMode.Utc));

            if (!IsDataSimulated)
            {
                writer.WriteElementString("m_aidActiveTime", XmlConvert.ToString(m_aidActiveTime));
                writer.WriteElementString("m_timeSpan", XmlConvert.ToString(m_timeSpan));
                writer.WriteElementString("m_usageTime", XmlConvert.ToString(m_usageTime));
                writer.WriteElementString("m_timePerBatteryComplete", XmlConvert.ToString(m_timePerBatteryComplete));
                writer.WriteElementString("m_timePerBatteryRecent", XmlConvert.ToString(m_timePerBatteryRecent));
                writer.WriteElementString("m_averageDailyUsageInHoursPerDay", XmlConvert.ToString(m_averageDailyUsageInHoursPerDay));
                writer.WriteElementString("m_batteryCount", XmlConvert.ToString(m_batteryCount));

                writer.WriteStartElement("m_memoryPercentage");
                m_memoryPercentage.WriteToXml(writer);
                writer.WriteEndElement();

                writer.WriteStartElement("m_dataLogMemoryArray");
                ((TatraDataLogMemoryV1)GetDataLogMemory(CombinedMemoryType)).WriteToXml(writer);
                foreach (int index in _baseMemoryIndexes)
                {
                    ((TatraDataLogMemoryV1)GetDataLogMemory((MemoryType)index)).WriteToXml(writer);
                }
                writer.WriteEndElement();

                if (_hiddenMemoryIndexes.Any())
                {
                    writer.WriteStartElement("m_hiddenDataLogMemoryArray");
                    foreach (int index in _hiddenMemoryIndexes)
                    {
                        TatraDataLogMemoryV1 hidden = (TatraDataLogMemoryV1)GetDataLogMemory((MemoryType)index);
                        if (hidden != null)
                        {
                            hidden.WriteToXml(writer);
                        }
                    }
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the "DataLogV1" section. Each memory element names its memory, so the memory logs
        /// are keyed by what was written.
        /// </summary>
        protected virtual void DeserializeGlobalData(XmlReader reader)
        {
            reader.ReadStartElement("DataLogV1");
            m_isDataRetrieved = true;

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                switch (reader.Name)
                {
                    case "_baseMemoryIndexes":
                        _baseMemoryIndexes = DeserializeIntegerArray(reader, "_baseMemoryIndexes");
                        break;
                    case "_hiddenMemoryIndexes":
                        _hiddenMemoryIndexes = DeserializeIntegerArray(reader, "_hiddenMemoryIndexes");
                        break;
                    case "m_isDataSimulated":
                        m_isDataSimulated = XmlConvert.ToBoolean(reader.ReadElementString());

                        // A simulated log stores no statistics; it is rebuilt from sample data,
                        // without an instrument.
                        if (m_isDataSimulated)
                        {
                            m_isDataRetrieved = false;
                            LoadSampleData();
                            ComputeStatistics();
                            InitializeMemoryData(null);
                        }
                        break;
                    case "m_startDate":
                        m_startDate = XmlConvert.ToDateTime(reader.ReadElementString(), XmlDateTimeSerializationMode.Utc);
                        break;
                    case "m_endDate":
                        m_endDate = XmlConvert.ToDateTime(reader.ReadElementString(), XmlDateTimeSerializationMode.Utc);
                        break;
                    case "m_aidActiveTime":
                        m_aidActiveTime = XmlConvert.ToTimeSpan(reader.ReadElementString());
                        break;
                    case "m_timeSpan":
                        m_timeSpan = XmlConvert.ToTimeSpan(reader.ReadElementString());
                        break;
                    case "m_usageTime":
                        m_usageTime = XmlConvert.ToTimeSpan(reader.ReadElementString());
                        break;
                    case "m_timePerBatteryComplete":
                        m_timePerBatteryComplete = XmlConvert.ToTimeSpan(reader.ReadElementString());
                        break;
                    case "m_timePerBatteryRecent":
                        m_timePerBatteryRecent = XmlConvert.ToTimeSpan(reader.ReadElementString());
                        break;
                    case "m_averageDailyUsageInHoursPerDay":
                        m_averageDailyUsageInHoursPerDay = XmlConvert.ToTimeSpan(reader.ReadElementString());
                        break;
                    case "m_batteryCount":
                        m_batteryCount = XmlConvert.ToInt32(reader.ReadElementString());
                        break;
                    case "m_memoryPercentage":
                        reader.ReadStartElement("m_memoryPercentage");
                        m_memoryPercentage = MemoryTypeDoubleCollection.ReadFromXml(reader);
                        reader.ReadEndElement();
                        break;
                    case "m_dataLogMemoryArray":
                        m_dataLogMemoryArray = DeserializeMemoryArray(reader, "m_dataLogMemoryArray");
                        break;
                    case "m_hiddenDataLogMemoryArray":
                        m_hiddenDataLogMemoryArray = DeserializeMemoryArray(reader, "m_hiddenDataLogMemoryArray");
                        break;
                    default:
                        // Skip any unfamiliar element.
                        reader.ReadStartElement();
                        reader.Read();
                        reader.ReadEndElement();
                        break;
                }
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads the memory logs of an array element, each keyed by the memory it names.
        /// </summary>
        private MemoryTypeInstrumentDataLogMemoryCollection DeserializeMemoryArray(XmlReader reader, string elementName)
        {
            MemoryTypeInstrumentDataLogMemoryCollection collection = new MemoryTypeInstrumentDataLogMemoryCollection();

            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement(elementName);
            if (isEmpty)
            {
                return collection;
            }

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                TatraDataLogMemoryV1 memory = new TatraDataLogMemoryV1(this);
                memory.ReadFromXml(reader, this);
                collection[memory.MemoryType] = memory;
            }

            reader.ReadEndElement();
            return collection;
        }

        #endregion
    }
}
