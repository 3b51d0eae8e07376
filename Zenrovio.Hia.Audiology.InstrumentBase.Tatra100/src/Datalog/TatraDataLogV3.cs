/*
 * Adds per-memory tinnitus data to the V2 Tatra data log by giving every memory a
 * TatraDataLogMemoryV3 and writing an extra DataLogV3 XML section. InitializeMemoryData fills the
 * base memories first, then AllMemories, then any hidden memories whose firmware block exists.
 * SerializeGlobalData and DeserializeGlobalData each run the base step first, so the DataLogV3
 * element comes after whatever the base writes and reads. Memory entries are matched by position,
 * not by name: AllMemories first, then each index in _baseMemoryIndexes order, then each non-null
 * hidden memory. When reading, each V3 memory begins as a copy of the memory already in the array
 * and then takes its V3 fields from the XML.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
using System.Xml;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog
{
    /// <summary>
    /// TatraDataLog that supports V3 specification
    /// </summary>
    public class TatraDataLogV3 : TatraDataLogV2
    {
        #region Constructors

        /// <summary>
        /// Constructor for data log
        /// </summary>
        /// <param name="ai">Instrument that has been connected and had data read in</param>
        /// <param name="useSampleLogData">True if using sample data</param>
        public TatraDataLogV3(IAudiologyInstrument ai, bool useSampleLogData)
            : base(ai, useSampleLogData)
        {
            // Both constructors set the same tag, so a log built from an instrument and an empty
            // one built for deserialization use one element name.
            _startTagForXML = "TatraDataLogV3";
        }

        /// <summary>
        /// Constructor for data log
        /// </summary>
        public TatraDataLogV3() : base()
        { 
            _startTagForXML = "TatraDataLogV3";
        }

        #endregion

        #region Abstract Method Implementations

        /// <summary>
        /// Initialize memory data.
        /// </summary>
        /// <param name="ai">Instrument that has an active session.</param>
        protected override void InitializeMemoryData(IAudiologyInstrument ai)
        {
            // AllMemories is filled after the base memories. TatraDataLogMemoryV3.LoadData for
            // AllMemories reads each memory from Memory1 up to NumberOfMemories through
            // GetDataLogMemory and casts it to TatraDataLogMemoryV3, so those entries must be V3
            // objects by the time it runs.
            foreach (int index in _baseMemoryIndexes)
            {
                MemoryType memory = (MemoryType)index;

                m_dataLogMemoryArray[memory] =
                    new TatraDataLogMemoryV3(ai, m_isDataSimulated, memory, this);
            }

            // Copy this to the global memory as well
            m_dataLogMemoryArray[MemoryType.AllMemories] =
                new Tatra100.Datalog.TatraDataLogMemoryV3(ai, m_isDataSimulated, MemoryType.AllMemories, this);

            // Hidden memory set
            Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument hiaInstrument = (Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument)ai;
            // Hidden memories are created only for real data and only when the firmware reports
            // the memory block. Simulated logs get no hidden memories, and a missing block leaves
            // its index without an entry; both the writer and the reader skip such indexes through
            // null checks.
            foreach (int index in _hiddenMemoryIndexes)
            {
                bool memoryExists = false;

                if (!m_isDataSimulated)
                {
                    Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID memoryBlock = this.GetMemoryBlock((MemoryType)index);
                    memoryExists = ((Engineering.Instrument.EngineeringInstrument)hiaInstrument).FirmwareData.MemoryBlockExists(memoryBlock);
                }

                if (memoryExists)
                {
                    m_hiddenDataLogMemoryArray[(MemoryType)index] =
                        new Tatra100.Datalog.TatraDataLogMemoryV3(
                            ai, m_isDataSimulated, (MemoryType)index, this);
                }
            }
        }

        /// <summary>
        /// Do serialize specific to this tatra100 release
        /// </summary>
        /// <param name="writer">XMLWriter to serialize data to</param>
        protected override void SerializeGlobalData(System.Xml.XmlWriter writer)
        {
            // Base data goes first, and DeserializeGlobalData calls its base in the same order, so
            // the two sides stay aligned.
            base.SerializeGlobalData(writer);

            writer.WriteStartElement("DataLogV3");

            // For simulated data the DataLogV3 element is written with no content. The reader
            // tests m_isDataSimulated instead of the XML, so that flag must have the same value
            // when reading as when writing.
            if (!IsDataSimulated)
            {
                // <m_dataLogMemoryArray>
                writer.WriteStartElement("m_dataLogMemoryArray");

                // Tinnitus
                ((TatraDataLogMemoryV3)GetDataLogMemory(MemoryType.AllMemories)).SerializeMemoryDataV3(writer);
                // AllMemories is written first and then the base memories in _baseMemoryIndexes
                // order. DeserializeGlobalData reads the TatraDataLogMemoryV3 elements back in
                // exactly this order, so this order must not change.
                foreach (int index in _baseMemoryIndexes)
                {
                    ((TatraDataLogMemoryV3)GetDataLogMemory((MemoryType)index)).SerializeMemoryDataV3(writer);
                }

                // </m_dataLogMemoryArray>
                writer.WriteEndElement();

                // <m_hiddenDataLogMemoryArray>
                if (_hiddenMemoryIndexes.Any())
                {
                    // If every hidden memory is null, XmlWriter writes this as a self-closing
                    // element. The reader handles that case separately.
                    writer.WriteStartElement("m_hiddenDataLogMemoryArray");
                    foreach (int index in _hiddenMemoryIndexes)
                    {
                        TatraDataLogMemoryV3 level =
                            (TatraDataLogMemoryV3)GetDataLogMemory((MemoryType)index);

                        // Indexes with no hidden memory are skipped, so the section holds one
                        // entry per memory that exists.
                        if (level != null)
                        {
                            level.SerializeMemoryDataV3(writer);
                        }
                    }
                    // </m_hiddenDataLogMemoryArray>
                    writer.WriteEndElement();
                }
            }

            // With no content, such as in the simulated case, WriteEndElement closes this element
            // in short form.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Deserialize info specific to this level of tatra
        /// </summary>
        /// <param name="reader">XMLReader to read values from</param>
        protected override void DeserializeGlobalData(XmlReader reader)
        {
            // Base sections are read before DataLogV3, matching the write order.
            base.DeserializeGlobalData(reader);

            // On a self-closing DataLogV3 element (the simulated case), ReadStartElement consumes
            // the whole element. This is why the closing ReadEndElement runs only in the
            // non-simulated branch.
            reader.ReadStartElement("DataLogV3");

            if (!m_isDataSimulated)
            {
                // Child elements are dispatched by name until the reader reaches the closing tag
                // of DataLogV3.
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    switch (reader.Name)
                    {
                        case "m_dataLogMemoryArray":
                            // <m_dataLogMemoryArray>

                            reader.ReadStartElement("m_dataLogMemoryArray");

                            // A fresh collection is built and then replaces the old one. Only
                            // AllMemories and the base indexes end up in it.
                            MemoryTypeInstrumentDataLogMemoryCollection memoryCollection =
                                new MemoryTypeInstrumentDataLogMemoryCollection();

                            //  <TatraDataLogMemoryV3>
                            TatraDataLogMemoryV3 dataLogMemoryArrayMemoryV3 =
                                new TatraDataLogMemoryV3(this);

                            // The current AllMemories entry must be a TatraDataLogMemoryV2 or a
                            // subclass, or the cast throws. Its data is copied in before the V3
                            // fields are read, so the new object keeps the earlier-level values.
                            dataLogMemoryArrayMemoryV3.CopyTatraDataLogMemoryV2(
                                (TatraDataLogMemoryV2)this.m_dataLogMemoryArray[MemoryType.AllMemories]);

                            // This consumes the next TatraDataLogMemoryV3 element whatever memory
                            // it was written for. Entries are assigned purely by position.
                            dataLogMemoryArrayMemoryV3.DeserializeMemoryDataV3(reader, this);

                            memoryCollection[MemoryType.AllMemories] = dataLogMemoryArrayMemoryV3;

                            foreach (int index in _baseMemoryIndexes)
                            {
                                // <TatraDataLogMemoryV3>
                                dataLogMemoryArrayMemoryV3 =
                                    new TatraDataLogMemoryV3(this);

                                dataLogMemoryArrayMemoryV3.CopyTatraDataLogMemoryV2(
                                    (TatraDataLogMemoryV2)this.m_dataLogMemoryArray[(MemoryType)index]);

                                dataLogMemoryArrayMemoryV3.DeserializeMemoryDataV3(reader, this);

                                memoryCollection[(MemoryType)index] = dataLogMemoryArrayMemoryV3;
                            }

                            // The V3 objects replace the earlier-level memories, so later code
                            // that casts entries to TatraDataLogMemoryV3 finds the expected type.
                            this.m_dataLogMemoryArray = memoryCollection;

                            // </m_dataLogMemoryArray>
                            reader.ReadEndElement();
                            break;

                        case "m_hiddenDataLogMemoryArray":
                            // <m_hiddenDataLogMemoryArray>

                            reader.ReadStartElement("m_hiddenDataLogMemoryArray");

                            // A self-closing hidden section is fully consumed by ReadStartElement,
                            // so the next node is the enclosing end tag. In that case nothing is
                            // read and the existing hidden collection is kept.
                            if (reader.NodeType != XmlNodeType.EndElement)
                            {
                                MemoryTypeInstrumentDataLogMemoryCollection memoryCollection2 =
                                    new MemoryTypeInstrumentDataLogMemoryCollection();

                                // Expects one entry per existing hidden memory; hidden indexes
                                // without a memory were skipped when written and are skipped here.
                                foreach (int index in _hiddenMemoryIndexes)
                                {
                                    TatraDataLogMemoryV2 hiddenMemoryV2 =
                                        (TatraDataLogMemoryV2)this.m_hiddenDataLogMemoryArray[(MemoryType)index];
                                    if (hiddenMemoryV2 == null)
                                    {
                                        continue;
                                    }

                                    // <TatraDataLogMemoryV3>
                                    TatraDataLogMemoryV3 hiddenMemoryV3 =
                                        new TatraDataLogMemoryV3(this);

                                    hiddenMemoryV3.CopyTatraDataLogMemoryV2(hiddenMemoryV2);

                                    hiddenMemoryV3.DeserializeMemoryDataV3(reader, this);

                                    memoryCollection2[(MemoryType)index] = hiddenMemoryV3;
                                }

                                // Hidden indexes that had no memory before also have none in the
                                // new collection.
                                this.m_hiddenDataLogMemoryArray = memoryCollection2;

                                // </m_hiddenDataLogMemoryArray>
                                reader.ReadEndElement();
                            }
                            break;

                        // This consumes a start tag, one inner node and an end tag, which fits an
                        // element holding a single text value.
                        default:
                            // Skip any unfamiliar element.
                            reader.ReadStartElement();
                            reader.Read();
                            reader.ReadEndElement();
                            break;
                    }
                }

                // Consumes the DataLogV3 end tag that ended the loop.
                reader.ReadEndElement();
            }
        }

        #endregion 
    }
}
