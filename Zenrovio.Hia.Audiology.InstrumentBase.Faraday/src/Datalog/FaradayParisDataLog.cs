/*
 * Adds a per-input accessory volume array and Faraday memory entries to the inherited data log,
 * and carries both through XML. Loading creates a memory object for each base index and for all
 * memories, and one for a hidden index when its firmware block exists. It then reads twelve
 * accessory channel volumes with private firmware access turned on. Serialization appends a
 * wrapper element after the base global data. Deserialization rebuilds each memory entry by
 * copying the loaded memory and then reading its element in the order it was written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Datalog
{
    /////////////////////////////////////////////////////////////////
    public class FaradayParisDataLog : TatraDataLogV5, IFaradayParisDataLog
    {
        /////////////////////////////////////////////////////////////////
        public FaradayParisDataLog(IAudiologyInstrument ai,
            bool useSampleLogData)
            : base(ai, useSampleLogData)
        {
            _startTagForXML = nameof(FaradayParisDataLog);
        }
        /////////////////////////////////////////////////////////////////
        public FaradayParisDataLog()
        {
            _startTagForXML = nameof(FaradayParisDataLog);
        }

        /// <summary>
        /// One accessory volume per input type, indexed 0 to 11. It is filled by LoadData from the
        /// instrument, zero-filled by LoadSampleData, or replaced by deserialization, and it must
        /// be set before SerializeGlobalData runs on non-simulated data.
        /// </summary>
        public double[] AccessoryVolumePerInputType { get; private set; }

        /////////////////////////////////////////////////////////////////
        protected override void InitializeMemoryData(
            IAudiologyInstrument ai)
        {
            foreach (int memoryTypeIndex in _baseMemoryIndexes)
            {
                var mi = (MemoryType)memoryTypeIndex;
                m_dataLogMemoryArray[mi] =
                    new FaradayParisDataLogMemory(ai,
                        m_isDataSimulated, mi, this);
            }

            m_dataLogMemoryArray[MemoryType.AllMemories] =
                new FaradayParisDataLogMemory(ai, m_isDataSimulated,
                    MemoryType.AllMemories, this);

            // This cast throws InvalidCastException if the instrument is not an HIAInstrument; the
            // hidden-block check needs its firmware data.
            var hiaInstrument = (HIAInstrument)ai;

            foreach (int hiddenMemoryIndex in _hiddenMemoryIndexes)
            {
                bool blockExists = false;

                //
                // If the data is simulated we assume that the memory blocks 
                // exist. This won't be an issue since the data will never be
                // written.
                //
                if (!m_isDataSimulated)
                {
                    MemoryTypeID memoryID = GetMemoryBlock(
                        (MemoryType)hiddenMemoryIndex);

                    blockExists =
                        hiaInstrument.FirmwareData.MemoryBlockExists(
                            memoryID);
                }

                // Simulated data leaves blockExists false, so no hidden entries are created then;
                // with real data, a hidden index without a firmware block also stays empty, and
                // the deserializer skips it.
                if (blockExists)
                {
                    m_hiddenDataLogMemoryArray[(MemoryType)hiddenMemoryIndex] =
                        new FaradayParisDataLogMemory(ai,
                            m_isDataSimulated,
                            (MemoryType)hiddenMemoryIndex, this);
                }
            }
        }

        protected override void LoadData(IAudiologyInstrument ai)
        {
            // Base data is loaded first, then the accessory volumes; the cast requires an
            // HIAInstrument.
            base.LoadData(ai);
            HIAInstrument hiaInstrument = (HIAInstrument)ai;
            LoadAccessoryVolumePerInputType(hiaInstrument);
        }


        /// <summary>
        /// Used as both the array length and the loop bound, so channel indexes 0 through 11 are
        /// read.
        /// </summary>
        const int MaxChannelIndexForAccessoryVolumePerInputType = 12;
        private void LoadAccessoryVolumePerInputType(HIAInstrument hiaInstrument)
        {
            // Private memory access is needed to read the value.
            bool currentStateOfPrivateMemoryAccess =
                hiaInstrument.PrivateFirmwareAccessEnabled;
            // The earlier flag value is written back after the loop, so a caller that had private
            // access off finds it off again.
            hiaInstrument.PrivateFirmwareAccessEnabled = true;

            AccessoryVolumePerInputType =
                new double[MaxChannelIndexForAccessoryVolumePerInputType];

            for (int i = 0; i < MaxChannelIndexForAccessoryVolumePerInputType; i++)
            {
                // Entry i holds index i of HighAccessoryChannelVol in SettingsHigh; for example,
                // entry 3 is channel index 3.
                AccessoryVolumePerInputType[i] =
                    hiaInstrument.GetParamValue(MemoryTypeID.SettingsHigh,
                    ParamIdentifier.HighAccessoryChannelVol, i);
            }

            hiaInstrument.PrivateFirmwareAccessEnabled =
                currentStateOfPrivateMemoryAccess;
        }

        /////////////////////////////////////////////////////////////////
        protected override void LoadSampleData()
        {
            // Sample data gets a zero-filled array of the same length, so readers see twelve zeros
            // rather than null.
            AccessoryVolumePerInputType =
                new double[MaxChannelIndexForAccessoryVolumePerInputType];
            base.LoadSampleData();
        }

        /////////////////////////////////////////////////////////////////
        protected override void SerializeGlobalData(
            XmlWriter writer)
        {
            base.SerializeGlobalData(writer);

            // The wrapper is always written; for simulated data it has no content, so XmlWriter
            // emits a self-closing tag.
            writer.WriteStartElement(nameof(FaradayParisDataLog));

            if (!IsDataSimulated)
            {
                writer.WriteStartElement(nameof(AccessoryVolumePerInputType));
                // The length comes before the values; for example, a twelve-entry array gives a
                // Length element of 12 followed by twelve value elements.
                writer.WriteElementString(nameof(AccessoryVolumePerInputType)+".Length",
                    XmlConvert.ToString(AccessoryVolumePerInputType.Length));
                foreach (var v in AccessoryVolumePerInputType)
                {
                    writer.WriteElementString("value",
                    XmlConvert.ToString(v));
                }
                writer.WriteEndElement();


                // AllMemories is written first, then each base index in list order;
                // DeserializeGlobalData reads them back in exactly this order.
                writer.WriteStartElement("m_dataLogMemoryArray");
                ((FaradayParisDataLogMemory)this.GetDataLogMemory(
                    MemoryType.AllMemories)).SerializeMemoryData(writer);

                foreach (int memoryTypeIndex in _baseMemoryIndexes)
                {
                    ((FaradayParisDataLogMemory)this.GetDataLogMemory(
                        (MemoryType)memoryTypeIndex)).SerializeMemoryData(writer);
                }
                writer.WriteEndElement();


                // The hidden wrapper is written only when hidden indexes exist; a null memory
                // writes nothing, so the wrapper holds one child per memory found.
                if (_hiddenMemoryIndexes.Any())
                {
                    writer.WriteStartElement("m_hiddenDataLogMemoryArray");

                    foreach (int hiddenMemoryTypeIndex in _hiddenMemoryIndexes)
                    {
                        var memory =
                            (FaradayParisDataLogMemory)this.GetDataLogMemory(
                                (MemoryType)hiddenMemoryTypeIndex);

                        memory?.SerializeMemoryData(writer);
                    }

                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }

        protected override void DeserializeGlobalData(
            XmlReader reader)
        {
            base.DeserializeGlobalData(reader);

            reader.ReadStartElement(nameof(FaradayParisDataLog));

            // Simulated data was written as an empty wrapper, which ReadStartElement has already
            // consumed whole, so returning here leaves the reader past it.
            if (m_isDataSimulated)
            {
                return;
            }

            // Sections are matched by element name until the wrapper's end tag, but the entries
            // inside each section must follow the written order.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                string name = reader.Name;

                switch (name)
                {
                    case "AccessoryVolumePerInputType":
                        // A non-public static method, found by name through reflection, reads the
                        // array; renaming it or changing its parameters on
                        // InstrumentDataLogMemoryV1 fails only at run time.
                        AccessoryVolumePerInputType =
                            (double[])typeof(InstrumentDataLogMemoryV1)
                                .GetMethod("DeserializeDoubleArray", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] {
                                    reader, "AccessoryVolumePerInputType" });
                        break;

                    case "m_dataLogMemoryArray":
                        reader.ReadStartElement("m_dataLogMemoryArray");

                        // A new collection is filled and swapped in only after every entry is
                        // read, so each new memory can still copy its counterpart from the current
                        // array.
                        var newMemoryArray =
                            new MemoryTypeInstrumentDataLogMemoryCollection();

                        var globalMemory = new FaradayParisDataLogMemory(this);
                        // Copying the loaded memory first keeps the values already held, and the
                        // element read next is applied on top of them.
                        globalMemory.CopyTatraDataLogMemoryV5(
                            (TatraDataLogMemoryV5)m_dataLogMemoryArray[MemoryType.AllMemories]);

                        globalMemory.DeserializeMemoryData(reader, this);

                        newMemoryArray[MemoryType.AllMemories] =
                            globalMemory;

                        foreach (int memoryTypeIndex in _baseMemoryIndexes)
                        {
                            var memory =
                                new FaradayParisDataLogMemory(this);

                            memory.CopyTatraDataLogMemoryV5(
                                (TatraDataLogMemoryV5)m_dataLogMemoryArray[(MemoryType)memoryTypeIndex]);

                            memory.DeserializeMemoryData(reader, this);

                            newMemoryArray[(MemoryType)memoryTypeIndex] = memory;
                        }

                        m_dataLogMemoryArray = newMemoryArray;

                        reader.ReadEndElement();
                        break;

                    case "m_hiddenDataLogMemoryArray":
                        reader.ReadStartElement("m_hiddenDataLogMemoryArray");

                        // If the hidden wrapper holds no entries, the current hidden array is kept
                        // unchanged.
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            break;
                        }

                        var newHiddenMemoryArray =
                            new MemoryTypeInstrumentDataLogMemoryCollection();

                        // This expects one entry per existing hidden memory in order; hidden
                        // indexes without a memory were skipped when written and are skipped here.
                        foreach (int memoryTypeIndex in _hiddenMemoryIndexes)
                        {
                            var currentMemory =
                                (TatraDataLogMemoryV5)m_hiddenDataLogMemoryArray[(MemoryType)memoryTypeIndex];
                            if (currentMemory == null)
                            {
                                continue;
                            }

                            var memory =
                                new FaradayParisDataLogMemory(this);

                            // Each hidden memory is rebuilt like the base ones: first copied from
                            // the loaded memory, then its element is read.
                            memory.CopyTatraDataLogMemoryV5(currentMemory);

                            memory.DeserializeMemoryData(reader, this);

                            newHiddenMemoryArray[(MemoryType)memoryTypeIndex] =
                                memory;                            
                        }

                        m_hiddenDataLogMemoryArray = newHiddenMemoryArray;

                        reader.ReadEndElement();

                        break;

                    default:
                        // An unknown element is skipped on the assumption that it holds a single
                        // text node, such as <Name>5</Name>: the start tag, the text and the end
                        // tag are read in turn.
                        reader.ReadStartElement();
                        reader.Read();
                        reader.ReadEndElement();
                        break;
                }
            }
            reader.ReadEndElement();
        }

    }
    /////////////////////////////////////////////////////////////////
    public class FaradayParisDataLogMemory : TatraDataLogMemoryV5
    {
        /////////////////////////////////////////////////////////////////
        public FaradayParisDataLogMemory(FaradayParisDataLog parentDataLog)
            : base(parentDataLog)
        {
        }
        /////////////////////////////////////////////////////////////////
        internal FaradayParisDataLogMemory(
            IAudiologyInstrument ai,
            bool useSampleLogData,
            MemoryType memoryType,
            TatraDataLogV5 parentDataLog)
            : base(ai, useSampleLogData, memoryType, parentDataLog)
        {
        }
        /////////////////////////////////////////////////////////////////
        internal void SerializeMemoryData(XmlWriter writer)
        {
            // Each memory writes one empty element, which the deserializer must read once per
            // memory to stay in step.
            writer.WriteStartElement(nameof(FaradayParisDataLogMemory));
            writer.WriteEndElement();
        }
        /////////////////////////////////////////////////////////////////
        internal void DeserializeMemoryData(
            XmlReader reader,
            InstrumentDataLogV1 parentDataLog)
        {
            // IsEmptyElement must be checked before ReadStartElement moves the reader; an empty
            // element is consumed whole, so there is no end tag left to read.
            bool isEmptyElement = reader.IsEmptyElement;

            reader.ReadStartElement(nameof(FaradayParisDataLogMemory));

            if (isEmptyElement)
            {
                return;
            }

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                string name = reader.Name;

                switch (name)
                {
                    // No child names are known, so every child is skipped as a single text node,
                    // just as in the parent log's default case.
                    default:
                        reader.ReadStartElement();
                        reader.Read();
                        reader.ReadEndElement();
                        break;
                }
            }
            reader.ReadEndElement();
        }
        /////////////////////////////////////////////////////////////////
        internal void CopyTatraDataLogMemoryV5(TatraDataLogMemoryV1 fromTatraDataLogMemoryV5)
        {
            // Copies the given memory's state into this new instance, so deserialization starts
            // from the values already loaded.
            fromTatraDataLogMemoryV5.CopyTo(this);
        }
        /////////////////////////////////////////////////////////////////
        protected override void LoadSampleData()
        {
            base.LoadSampleData();
        }

        protected override void LoadData_GainReductionArrays(
            IAudiologyInstrument ai)
        {
            base.LoadData_GainReductionArrays(ai);
        }

        protected override void LoadData_EnvironmentPercentages(
            IAudiologyInstrument ai)
        {
            base.LoadData_EnvironmentPercentages(ai);
        }

        protected override void InitializeCommonGainReductionParams()
        {
            base.InitializeCommonGainReductionParams();

            // Assigned after the base call so that it replaces whatever the base initialization
            // set for SpeechOtherNoiseGainParam.
            SpeechOtherNoiseGainParam = ParamIdentifier.OmrWideBandGainId;
        }
    }
}
