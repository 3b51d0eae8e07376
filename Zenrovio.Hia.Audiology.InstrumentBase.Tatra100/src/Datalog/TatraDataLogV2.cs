/*
 * Adds a second XML section, "DataLogV2", to the first Tatra data log. It holds the wearer and
 * remote control counts and the version 2 values of every memory log. Writing puts this section
 * after the base "DataLogV1" section. Reading lets the base read its section first, then creates a
 * TatraDataLogMemoryV2 for each memory log the base produced, copies the version 1 log into it and
 * reads the version 2 values. The version 2 memory elements carry no memory name, so writer and
 * reader walk the memories in one fixed order: the combined log, then the base memories by index,
 * then the hidden memories that have a log. Counts are matched through reflection on this class's
 * own double fields, so each field name is also its element name.
 */
using System.Linq;
using System.Xml;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog
{
    /// <summary>
    /// TatraDataLog that supports the V2 specification (Tatra 1.2 and later): version 2 memory logs
    /// and the remote control counts, the average daily counts of the wearer's controls and the
    /// total counts of the remote (T2) programming and adjustment requests.
    /// </summary>
    public class TatraDataLogV2 : TatraDataLogV1, IDataLogV2
    {
        #region Variable Declarations

        // These counts stay 0 unless a saved log holds them.
        protected double m_avgDailySweepUpCount;
        /// <summary>
        /// Counts writes each of these names as a string, and ReadCount finds the field by the
        /// element name. Renaming a field without its string therefore leaves that saved count
        /// unread, because it is skipped as an unfamiliar element.
        /// </summary>
        protected double m_avgDailySweepDownCount;
        protected double m_avgDailyTapCount;
        protected double m_avgDailyDTMFVolumeUpCount;
        protected double m_avgDailyDTMFVolumeDownCount;
        protected double m_avgDailyDTMFMemoryUpCount;
        protected double m_avgDailyDTMFMemoryDownCount;
        protected double m_avgDailyDTMFMuteUnmuteCount;
        protected double m_avgDailyDTMFWakeCount;
        /// <summary>
        /// The T2 values are totals, not daily averages, but they must still be double because
        /// ReadCount only fills fields of type double.
        /// </summary>
        protected double m_t2StartProgrammingCount;
        protected double m_t2SaveProgrammingCount;
        protected double m_t2EndProgrammingCount;
        protected double m_t2DiscardChangesCount;
        protected double m_t2IncreaseOutputCount;
        protected double m_t2DecreaseOutputCount;
        protected double m_t2GainIncreaseCount;
        protected double m_t2GainDecreaseCount;
        protected double m_t2LowFreqDecreaseCount;
        protected double m_t2LowFreqIncreaseCount;
        protected double m_t2HighFreqDecreaseCount;
        protected double m_t2HighFreqIncreaseCount;
        protected double m_t2OcclusionControlDecreaseCount;
        protected double m_t2OcclusionControlIncreaseCount;
        protected double m_t2InitiatedSelfCheckDiagnostics;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for data log
        /// </summary>
        /// <param name="ai">Instrument that has been connected and had data read in</param>
        /// <param name="useSampleLogData">True if using sample data</param>
        public TatraDataLogV2(IAudiologyInstrument ai, bool useSampleLogData)
            : base(ai, useSampleLogData)
        {
            // WriteXml and ReadXml use this as the root element name, so this object writes and
            // expects a root named TatraDataLogV2. XmlReader.ReadStartElement throws XmlException
            // on any other root.
            _startTagForXML = "TatraDataLogV2";
        }

        /// <summary>
        /// Constructor for data log
        /// </summary>
        public TatraDataLogV2()
            : base()
        {
            // This is the deserialization path: the log starts empty, with m_endDate at
            // DateTime.MinValue, and ReadXml fills it; ReadXml needs this root name.
            _startTagForXML = "TatraDataLogV2";
        }

        #endregion

        #region Abstract Method Implementations

        /// <summary>
        /// Builds version 2 memory logs: the base memories first, then all memories, then the hidden
        /// memories whose block the firmware has.
        /// </summary>
        protected override void InitializeMemoryData(IAudiologyInstrument ai)
        {
            // The base constructor calls this override through virtual dispatch, so it builds
            // version 2 memory logs before this class's constructor body runs. Base
            // DeserializeGlobalData also calls it, with a null instrument, for a simulated log.
            foreach (int index in _baseMemoryIndexes)
            {
                MemoryType memory = (MemoryType)index;
                m_dataLogMemoryArray[memory] = new TatraDataLogMemoryV2(ai, m_isDataSimulated, memory, this);
            }

            m_dataLogMemoryArray[MemoryType.AllMemories] = new TatraDataLogMemoryV2(ai, m_isDataSimulated, MemoryType.AllMemories, this);

            // With a null instrument the simulated flag is true, so the && in the test below stops
            // before the instrument is cast; the m_isDataSimulated test must stay first.
            foreach (int index in _hiddenMemoryIndexes)
            {
                // Simulated data has no firmware to ask, so it has no hidden memories.
                if (!m_isDataSimulated && ((EngineeringInstrument)(HIAInstrument)ai).FirmwareData.MemoryBlockExists(GetMemoryBlock((MemoryType)index)))
                {
                    // A hidden memory with no firmware block gets no entry, so GetDataLogMemory
                    // returns null for it and both serializers skip it.
                    m_hiddenDataLogMemoryArray[(MemoryType)index] = new TatraDataLogMemoryV2(ai, m_isDataSimulated, (MemoryType)index, this);
                }
            }
        }

        #endregion

        #region IDataLogV2

        public double AvgDailySweepUpCount { get { return m_avgDailySweepUpCount; } }
        public double AvgDailySweepDownCount { get { return m_avgDailySweepDownCount; } }
        public double AvgDailyTapCount { get { return m_avgDailyTapCount; } }
        public double AvgDailyDTMFVolumeUpCount { get { return m_avgDailyDTMFVolumeUpCount; } }
        public double AvgDailyDTMFVolumeDownCount { get { return m_avgDailyDTMFVolumeDownCount; } }
        public double AvgDailyDTMFMemoryUpCount { get { return m_avgDailyDTMFMemoryUpCount; } }
        public double AvgDailyDTMFMemoryDownCount { get { return m_avgDailyDTMFMemoryDownCount; } }
        public double AvgDailyDTMFMuteUnmuteCount { get { return m_avgDailyDTMFMuteUnmuteCount; } }
        public double AvgDailyDTMFWakeCount { get { return m_avgDailyDTMFWakeCount; } }
        public double T2StartProgrammingCount { get { return m_t2StartProgrammingCount; } }
        public double T2SaveProgrammingCount { get { return m_t2SaveProgrammingCount; } }
        public double T2EndProgrammingCount { get { return m_t2EndProgrammingCount; } }
        public double T2DiscardChangesCount { get { return m_t2DiscardChangesCount; } }
        public double T2IncreaseOutputCount { get { return m_t2IncreaseOutputCount; } }
        public double T2DecreaseOutputCount { get { return m_t2DecreaseOutputCount; } }
        public double T2GainIncreaseCount { get { return m_t2GainIncreaseCount; } }
        public double T2GainDecreaseCount { get { return m_t2GainDecreaseCount; } }
        public double T2LowFreqDecreaseCount { get { return m_t2LowFreqDecreaseCount; } }
        public double T2LowFreqIncreaseCount { get { return m_t2LowFreqIncreaseCount; } }
        public double T2HighFreqDecreaseCount { get { return m_t2HighFreqDecreaseCount; } }
        public double T2HighFreqIncreaseCount { get { return m_t2HighFreqIncreaseCount; } }
        public double T2OcclusionControlDecreaseCount { get { return m_t2OcclusionControlDecreaseCount; } }
        public double T2OcclusionControlIncreaseCount { get { return m_t2OcclusionControlIncreaseCount; } }
        public double T2InitiatedSelfCheckDiagnostics { get { return m_t2InitiatedSelfCheckDiagnostics; } }

        #endregion

        #region Serialization / Deserialization Methods

        /// <summary>
        /// Writes the version 1 data, then the "DataLogV2" section: the counts and the version 2 data
        /// of the memory logs (all memories first, then the base memories in order, then the hidden
        /// memories). Simulated logs write an empty section.
        /// </summary>
        protected override void SerializeGlobalData(XmlWriter writer)
        {
            // DataLogV1 is written first because DeserializeGlobalData reads it first and needs
            // its memory logs and m_isDataSimulated before this section.
            base.SerializeGlobalData(writer);

            writer.WriteStartElement("DataLogV2");

            // A simulated log writes DataLogV2 with no content, so it is an empty element, and the
            // reader then expects no end tag.
            if (!IsDataSimulated)
            {
                // Each count becomes an element named after its field, which is how ReadCount
                // finds it again.
                foreach (var count in Counts())
                {
                    writer.WriteElementString(count.Key, XmlConvert.ToString(count.Value));
                }

                // Unlike the version 1 memory elements, each TatraDataLogMemoryV2 element names no
                // memory, so the reader assigns them by position. This order must match the one in
                // DeserializeGlobalData.
                writer.WriteStartElement("m_dataLogMemoryArray");
                ((TatraDataLogMemoryV2)GetDataLogMemory(CombinedMemoryType)).SerializeMemoryDataV2(writer);
                foreach (int index in _baseMemoryIndexes)
                {
                    ((TatraDataLogMemoryV2)GetDataLogMemory((MemoryType)index)).SerializeMemoryDataV2(writer);
                }
                writer.WriteEndElement();

                // This is the same condition as in the version 1 section, so a hidden array
                // element appears in both sections or in neither.
                if (_hiddenMemoryIndexes.Any())
                {
                    writer.WriteStartElement("m_hiddenDataLogMemoryArray");
                    foreach (int index in _hiddenMemoryIndexes)
                    {
                        TatraDataLogMemoryV2 hidden = (TatraDataLogMemoryV2)GetDataLogMemory((MemoryType)index);
                        // A hidden memory whose firmware block was missing has no log. Skipping it
                        // here matches the null check on reading and keeps the element count
                        // aligned.
                        if (hidden != null)
                        {
                            hidden.SerializeMemoryDataV2(writer);
                        }
                    }
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the version 1 data, then the "DataLogV2" section; each version 1 memory log is
        /// replaced by a version 2 one holding its values and the version 2 values read here.
        /// </summary>
        protected override void DeserializeGlobalData(XmlReader reader)
        {
            // This reads DataLogV1 first. For a simulated log that already rebuilds version 2
            // memory logs from sample data through the InitializeMemoryData override, which is why
            // the simulated case below reads nothing.
            base.DeserializeGlobalData(reader);

            // For an empty DataLogV2 element, ReadStartElement consumes the whole element, so the
            // closing ReadEndElement stays inside the non-simulated branch.
            reader.ReadStartElement("DataLogV2");

            // When simulated, no children were written (and the element was empty).
            if (!m_isDataSimulated)
            {
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    switch (reader.Name)
                    {
                        case "m_dataLogMemoryArray":
                            reader.ReadStartElement("m_dataLogMemoryArray");
                            MemoryTypeInstrumentDataLogMemoryCollection memoryCollection = new MemoryTypeInstrumentDataLogMemoryCollection();

                            // This is taken before the array is replaced, since CombinedMemoryType
                            // searches the keys the version 1 section produced for the one that is
                            // neither a base nor a hidden memory.
                            MemoryType combinedMemoryType = CombinedMemoryType;
                            TatraDataLogMemoryV2 allMemoriesV2 = new TatraDataLogMemoryV2(this);
                            // This needs m_dataLogMemoryArray already filled by the version 1
                            // section, which its earlier place in the XML ensures.
                            allMemoriesV2.CopyTatraDataLogMemoryV1((TatraDataLogMemoryV1)m_dataLogMemoryArray[combinedMemoryType]);
                            allMemoriesV2.DeserializeMemoryDataV2(reader, this);
                            memoryCollection[combinedMemoryType] = allMemoriesV2;

                            // Elements are taken by position. With _baseMemoryIndexes of 1 and 2,
                            // the first element belongs to the combined log, the second to memory
                            // 1 and the third to memory 2.
                            foreach (int index in _baseMemoryIndexes)
                            {
                                TatraDataLogMemoryV2 memoryV2 = new TatraDataLogMemoryV2(this);
                                memoryV2.CopyTatraDataLogMemoryV1((TatraDataLogMemoryV1)m_dataLogMemoryArray[(MemoryType)index]);
                                memoryV2.DeserializeMemoryDataV2(reader, this);
                                memoryCollection[(MemoryType)index] = memoryV2;
                            }

                            // The version 1 logs read by the base are dropped here; only the
                            // version 2 copies remain.
                            m_dataLogMemoryArray = memoryCollection;
                            reader.ReadEndElement();
                            break;

                        case "m_hiddenDataLogMemoryArray":
                            // This is captured before ReadStartElement moves the reader on. An
                            // empty element has no end tag, so ReadEndElement runs only when the
                            // element had content.
                            bool isEmpty = reader.IsEmptyElement;
                            reader.ReadStartElement("m_hiddenDataLogMemoryArray");
                            if (!isEmpty)
                            {
                                MemoryTypeInstrumentDataLogMemoryCollection hiddenCollection = new MemoryTypeInstrumentDataLogMemoryCollection();

                                // The hidden memories written are those the version 1 data holds.
                                foreach (int index in _hiddenMemoryIndexes)
                                {
                                    // GetDataLogMemory falls through to
                                    // m_hiddenDataLogMemoryArray, which still holds the version 1
                                    // hidden logs. A null here means the writer skipped that
                                    // memory too.
                                    TatraDataLogMemoryV1 hiddenV1 = (TatraDataLogMemoryV1)GetDataLogMemory((MemoryType)index);
                                    if (hiddenV1 != null)
                                    {
                                        TatraDataLogMemoryV2 hiddenV2 = new TatraDataLogMemoryV2(this);
                                        hiddenV2.CopyTatraDataLogMemoryV1(hiddenV1);
                                        hiddenV2.DeserializeMemoryDataV2(reader, this);
                                        hiddenCollection[(MemoryType)index] = hiddenV2;
                                    }
                                }

                                m_hiddenDataLogMemoryArray = hiddenCollection;
                                reader.ReadEndElement();
                            }
                            break;

                        default:
                            // Counts are matched by name, so their order in the XML does not
                            // matter. Anything else is skipped as a start tag, one content node
                            // and an end tag.
                            if (!ReadCount(reader))
                            {
                                // Skip any unfamiliar element.
                                reader.ReadStartElement();
                                reader.Read();
                                reader.ReadEndElement();
                            }
                            break;
                    }
                }

                // This leaves the reader after DataLogV2, where ReadXml expects the root's end tag
                // unless an override reads more.
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// The counts by element name, in the order they are written.
        /// </summary>
        private System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, double>> Counts()
        {
            // This order sets only the order in which the counts are written; reading does not
            // depend on it.
            yield return Count("m_avgDailySweepUpCount", m_avgDailySweepUpCount);
            yield return Count("m_avgDailySweepDownCount", m_avgDailySweepDownCount);
            yield return Count("m_avgDailyTapCount", m_avgDailyTapCount);
            yield return Count("m_avgDailyDTMFVolumeUpCount", m_avgDailyDTMFVolumeUpCount);
            yield return Count("m_avgDailyDTMFVolumeDownCount", m_avgDailyDTMFVolumeDownCount);
            yield return Count("m_avgDailyDTMFMemoryUpCount", m_avgDailyDTMFMemoryUpCount);
            yield return Count("m_avgDailyDTMFMemoryDownCount", m_avgDailyDTMFMemoryDownCount);
            yield return Count("m_avgDailyDTMFMuteUnmuteCount", m_avgDailyDTMFMuteUnmuteCount);
            yield return Count("m_avgDailyDTMFWakeCount", m_avgDailyDTMFWakeCount);
            yield return Count("m_t2StartProgrammingCount", m_t2StartProgrammingCount);
            yield return Count("m_t2SaveProgrammingCount", m_t2SaveProgrammingCount);
            yield return Count("m_t2EndProgrammingCount", m_t2EndProgrammingCount);
            yield return Count("m_t2DiscardChangesCount", m_t2DiscardChangesCount);
            yield return Count("m_t2IncreaseOutputCount", m_t2IncreaseOutputCount);
            yield return Count("m_t2DecreaseOutputCount", m_t2DecreaseOutputCount);
            yield return Count("m_t2GainIncreaseCount", m_t2GainIncreaseCount);
            yield return Count("m_t2GainDecreaseCount", m_t2GainDecreaseCount);
            yield return Count("m_t2LowFreqDecreaseCount", m_t2LowFreqDecreaseCount);
            yield return Count("m_t2LowFreqIncreaseCount", m_t2LowFreqIncreaseCount);
            yield return Count("m_t2HighFreqDecreaseCount", m_t2HighFreqDecreaseCount);
            yield return Count("m_t2HighFreqIncreaseCount", m_t2HighFreqIncreaseCount);
            yield return Count("m_t2OcclusionControlDecreaseCount", m_t2OcclusionControlDecreaseCount);
            yield return Count("m_t2OcclusionControlIncreaseCount", m_t2OcclusionControlIncreaseCount);
            yield return Count("m_t2InitiatedSelfCheckDiagnostics", m_t2InitiatedSelfCheckDiagnostics);
        }

        private static System.Collections.Generic.KeyValuePair<string, double> Count(string name, double value)
        {
            return new System.Collections.Generic.KeyValuePair<string, double>(name, value);
        }

        /// <summary>
        /// Reads the count element the reader is on into its field; false for any other element.
        /// </summary>
        private bool ReadCount(XmlReader reader)
        {
            // typeof(TatraDataLogV2) with DeclaredOnly and NonPublic finds only non-public
            // instance fields declared in this class. An element named m_t2GainIncreaseCount finds
            // its field, while m_batteryCount, not declared here, gives null and so false.
            System.Reflection.FieldInfo field = typeof(TatraDataLogV2).GetField(reader.Name,
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            // The type test keeps out any non-double field, so SetValue is only ever given a boxed
            // double.
            if (field == null || field.FieldType != typeof(double))
            {
                return false;
            }
            field.SetValue(this, XmlConvert.ToDouble(reader.ReadElementString()));
            return true;
        }

        #endregion
    }
}
