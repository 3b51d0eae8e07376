using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
using System.Xml;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog
{
    /// <summary>
    /// This class represents datalog object.
    /// </summary>
    public partial class RoxoDataLogV1 : InstrumentDataLogV1
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentDataLogV1" /> class.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <param name="useSampleLogData">if set to <c>true</c> [use sample log data].</param>
        public RoxoDataLogV1(IAudiologyInstrument ai, bool useSampleLogData)
        {
            // The log window ends at construction time, taken in UTC so it round-trips through the
            // XML writer and reader, which both use UTC mode.
            m_endDate = DateTime.UtcNow;

            // Memory indexes are sorted so the user memories are written and read back in the same
            // ascending order; ReadXml pairs the memory elements with indexes purely by position.
            _baseMemoryIndexes = ai.BaseMemories.Select(m => m.MemoryIndex).OrderBy(mi => mi).ToList();

            // Roxo battery life is always 120 hours
            m_batteryLife = 120;

            // is this sample data?
            m_isDataSimulated = useSampleLogData;

            // Both branches must fill the statistics before InitializeMemoryData, which builds the
            // per-memory objects from this log.
            if (useSampleLogData)
            {
                LoadSampleData();
                ComputeStatistics();
            }
            else
            {
                LoadData(ai);
                ComputeStatistics();
            }

            InitializeMemoryData(ai);
        }

        /// <summary>
        /// Used for XML loading; MinValue marks an end date that has not yet been read.
        /// </summary>
        private RoxoDataLogV1()
        {
          m_endDate = DateTime.MinValue;
        }

        /// <summary>
        /// Writes the datalog object in XML format
        /// </summary>
        /// <param name="writer">XML writer</param>
        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Roxo1DataLogV1");

            // memories array
            writer.WriteElementString("m_numberOfMemories", XmlConvert.ToString(NumberOfMemories));

            // Written right after m_numberOfMemories so that, on reading, this explicit list
            // replaces the 0..n-1 range built from the count.
            SerializeIntegerArray(writer, "_baseMemoryIndexes", _baseMemoryIndexes.ToArray());

            // indicates if the data is simulated(sample)
            writer.WriteElementString("m_isDataSimulated", XmlConvert.ToString(m_isDataSimulated));

            // StartTime
            writer.WriteElementString("m_startDate", XmlConvert.ToString(m_startDate, XmlDateTimeSerializationMode.Utc));

            // EndTime
            writer.WriteElementString("m_endDate", XmlConvert.ToString(m_endDate, XmlDateTimeSerializationMode.Utc));

            // if data is not simulated we need to save it otherwise will generate from sample data
            if (!IsDataSimulated)
            {
                // Aid Active Time
                writer.WriteElementString("m_aidActiveTime", XmlConvert.ToString(m_aidActiveTime));

                // TimeSpan
                writer.WriteElementString("m_timeSpan", XmlConvert.ToString(m_timeSpan));

                // Life time calculated by complete battery life
                writer.WriteElementString("m_timePerBatteryComplete", XmlConvert.ToString(m_timePerBatteryComplete));

                // Life time calculated by recente battery life
                writer.WriteElementString("m_timePerBatteryRecent", XmlConvert.ToString(m_timePerBatteryRecent));

                // Time/Day used by Aid
                writer.WriteElementString("m_averageDailyUsageInHoursPerDay", XmlConvert.ToString(m_averageDailyUsageInHoursPerDay));

                // Basically how many batteries do we have.
                writer.WriteElementString("m_batteryCount", XmlConvert.ToString(m_batteryCount));

                // Percentages by memory
                writer.WriteStartElement("m_memoryPercentage");
                // The wrapper element here must match the ReadStartElement and ReadEndElement pair
                // in ReadXml.
                m_memoryPercentage.WriteToXml(writer);
                writer.WriteEndElement();

                // Memories
                writer.WriteStartElement("m_dataLogMemoryArray");

                // write underlying packaged settings
                ((RoxoDataLogMemoryV1)GetDataLogMemory(MemoryType.AllMemories)).WriteToXml(writer);

                // User memories
                foreach (int i in _baseMemoryIndexes)
                {
                    ((RoxoDataLogMemoryV1)GetDataLogMemory((MemoryType)i)).WriteToXml(writer);
                }
                // Order inside this element is packaged settings first, then user memories in
                // _baseMemoryIndexes order; ReadXml relies on exactly this order.
                writer.WriteEndElement();
            }


            // all done
            writer.WriteEndElement();
            // Flushed so a caller that inspects the stream straight after the call sees the whole
            // element.
            writer.Flush();

        }

        /// <summary>
        /// Reads the datalog data in xml format
        /// </summary>
        /// <param name="reader">XML reader</param>
        public override void ReadXml(XmlReader reader)
        {
            // The first Read moves past the XML declaration or whitespace so the root start
            // element can be consumed.
            reader.Read();
            reader.ReadStartElement("Roxo1DataLogV1");
            // Assumed retrieved unless the stream turns out to hold sample data.
            m_isDataRetrieved = true;

            // loop through xml document
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                switch (reader.Name)
                {
                    case "m_isDataSimulated":
                        m_isDataSimulated = XmlConvert.ToBoolean(reader.ReadElementString());

                        // Simulated logs store no statistics, since WriteXml skips them, so they
                        // are regenerated here; the instrument is null because none is present
                        // while loading.
                        if (m_isDataSimulated)
                        {
                            // override logic to retrieve simulated data if we already exist in the list
                            m_isDataRetrieved = false;

                            LoadSampleData();
                            ComputeStatistics();
                            InitializeMemoryData(null);
                        }
                        break;
                    case "m_aidActiveTime":
                        m_aidActiveTime = XmlConvert.ToTimeSpan(reader.ReadElementString("m_aidActiveTime"));
                        break;
                    case "m_timeSpan":
                        m_timeSpan = XmlConvert.ToTimeSpan(reader.ReadElementString("m_timeSpan"));
                        break;
                    case "m_startDate":
                        m_startDate = XmlConvert.ToDateTime(reader.ReadElementString("m_startDate"), XmlDateTimeSerializationMode.Utc);
                        break;
                    case "m_endDate":
                        m_endDate = XmlConvert.ToDateTime(reader.ReadElementString("m_endDate"), XmlDateTimeSerializationMode.Utc);
                        break;
                    case "m_timePerBatteryComplete":
                        m_timePerBatteryComplete = XmlConvert.ToTimeSpan(reader.ReadElementString("m_timePerBatteryComplete"));
                        break;
                    case "m_timePerBatteryRecent":
                        m_timePerBatteryRecent = XmlConvert.ToTimeSpan(reader.ReadElementString("m_timePerBatteryRecent"));
                        break;
                    case "m_averageDailyUsageInHoursPerDay":
                        m_averageDailyUsageInHoursPerDay = XmlConvert.ToTimeSpan(reader.ReadElementString("m_averageDailyUsageInHoursPerDay"));
                        break;
                    case "m_batteryCount":
                        m_batteryCount = XmlConvert.ToInt32(reader.ReadElementString());
                        break;
                    // An older layout gives only a count, so memories are assumed to be numbered
                    // from 0; for example 3 gives indexes 0, 1 and 2.
                    case "m_numberOfMemories":
                        int numberOfMemories = XmlConvert.ToInt32(reader.ReadElementString());
                        _baseMemoryIndexes = Enumerable.Range(0, numberOfMemories);
                        break;
                    case "_baseMemoryIndexes":
                        _baseMemoryIndexes = DeserializeIntegerArray(reader, "_baseMemoryIndexes");
                        break;
                    case "m_memoryPercentage":
                        reader.ReadStartElement("m_memoryPercentage");
                        m_memoryPercentage = MemoryTypeDoubleCollection.ReadFromXml(reader);
                        reader.ReadEndElement();
                        break;
                    // Relies on _baseMemoryIndexes having already been read; its count and order
                    // decide how many memory elements are read and which memory each fills.
                    case "m_dataLogMemoryArray":
                        reader.ReadStartElement("m_dataLogMemoryArray");
                        MemoryTypeInstrumentDataLogMemoryCollection collection = new MemoryTypeInstrumentDataLogMemoryCollection();
                        InstrumentDataLogMemoryV1 dataLogMemory = new RoxoDataLogMemoryV1(this);

                        // package settings
                        dataLogMemory.ReadFromXml(reader, this);
                        collection[MemoryType.AllMemories] = dataLogMemory;
                  
                        foreach (int i in _baseMemoryIndexes)
                        {
                            dataLogMemory = new RoxoDataLogMemoryV1(this);
                            dataLogMemory.ReadFromXml(reader, this);
                            collection[(MemoryType)i] = dataLogMemory;
                        }
                        m_dataLogMemoryArray = collection;
                        reader.ReadEndElement();
                        break;
                    // Unknown elements are skipped by reading their start tag, one content node
                    // and their end tag, which covers only simple text-only elements.
                    default:
                        reader.ReadStartElement();
                        reader.Read();
                        reader.ReadEndElement();
                        break;
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Lets retrieve the data log memory instance, for packaged settings just supply -1
        /// </summary>
        /// <param name="memoryType"> memory we want to retrieve</param>
        /// <returns></returns>
        public override IDataLogMemoryV1 GetDataLogMemory(MemoryType memoryType)
        {
            IDataLogMemoryV1 dataLogMemory;
            // Packaged settings are only looked up when they are actually present in the array;
            // any other unknown memory falls back to Base1.
            if (_baseMemoryIndexes.Contains((int)memoryType) || (memoryType == MemoryType.AllMemories && m_dataLogMemoryArray.Contains(memoryType)))
            {
                dataLogMemory = m_dataLogMemoryArray[memoryType];
            }
            else
            {
                dataLogMemory = m_dataLogMemoryArray[MemoryType.Memory1];
            }

      
            return dataLogMemory;
        }

        /// <summary>
        /// Constructs the member objects needed from the XML data.
        /// </summary>
        /// <param name="ai">The Audiology Instrument.</param>
        ///<remarks>This is used after the data has been populated from the Xml.</remarks>
        protected override void InitializeMemoryData(IAudiologyInstrument ai)
        {
            // Replaces any memory objects already loaded with new ones built for this log; ai may
            // be null when called from ReadXml.
            foreach (int baseMemoryIndex in _baseMemoryIndexes)
            {
                var mem = (MemoryType)baseMemoryIndex;
                m_dataLogMemoryArray[mem] = new RoxoDataLogMemoryV1(ai, m_isDataSimulated, mem, this);
            }

            // Packaged settings are always built, even when there are no user memories.
            m_dataLogMemoryArray[MemoryType.AllMemories] = new RoxoDataLogMemoryV1(ai, m_isDataSimulated, MemoryType.AllMemories, this);
        }
    }
}
