/*
 * Extends the Paris data log with fall-management and emergency-alert counters. The counters are
 * read from the instrument's DataLogMemoryBlock, set to fixed values for sample data, or restored
 * from XML. The load, serialize and deserialize overrides each call the base first, so this
 * class's XML section comes after the Paris section as its sibling, and the reader must meet them
 * in that order. The section repeats the memory arrays, which deserialization rebuilds into fresh
 * collections seeded from the current memories. Two clear methods zero groups of counters on the
 * instrument held by the two-argument constructor, then raise one parameter-changed notification.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Datalog
{
    public class FaradayHealthableDataLog : FaradayParisDataLog, IFaradayHealthableDataLog
    {
        /// <summary>
        /// Cast from the constructor's instrument and used only by the two clear methods, to write
        /// counters and raise the change notification.
        /// </summary>
        private readonly HIAInstrument _hiaInstrument;

        /// <summary>
        /// The communication failure counter is in both lists, so clearing either alert type resets
        /// it.
        /// </summary>
        private readonly IEnumerable<ParamIdentifier> _fallParametersToClear =
            new List<ParamIdentifier>
            {
                ParamIdentifier.AutomaticFallsDetectedCounter, ParamIdentifier.CancelledAutomaticFallCounter,
                ParamIdentifier.CommunicationFailureCounter
            };

        /// <summary>
        /// Counters zeroed by ClearManualEmergencyData, in list order.
        /// </summary>
        private readonly IEnumerable<ParamIdentifier> _emergencyParametersToClear =
            new List<ParamIdentifier>
            {
                ParamIdentifier.ManualEmergencyAlertCounter, ParamIdentifier.CancelledManualEmergencyAlertCounter,
                ParamIdentifier.CommunicationFailureCounter
            };

        /// <summary>
        /// Passed as the parameter index to GetParamValue and ParamExists; the clear methods write
        /// a literal 0 as the value, not this constant.
        /// </summary>
        private const int DefaultCounterValue = 0;
        /// <summary>
        /// Element name of this class's XML section, also assigned to _startTagForXML by both
        /// constructors; nameof keeps it equal to the class name.
        /// </summary>
        private const string StartTagForXml = nameof(FaradayHealthableDataLog);

        public FaradayHealthableDataLog(Instrument.IAudiologyInstrument ai,
            bool useSampleLogData)
            : base(ai, useSampleLogData)
        {
            _startTagForXML = StartTagForXml;
            // Only this constructor sets _hiaInstrument; the clear methods fail on an instance
            // built with the parameterless one.
            _hiaInstrument = (HIAInstrument) ai;
        }

        /// <summary>
        /// Leaves _hiaInstrument null; the counters are then set only by this class's load and
        /// deserialize methods, since their setters are private.
        /// </summary>
        public FaradayHealthableDataLog()
        {
            _startTagForXML = StartTagForXml;
        }

        protected override void LoadData(Instrument.IAudiologyInstrument ai)
        {
            base.LoadData(ai);
            // Cast from the argument rather than taken from _hiaInstrument, so loading works on an
            // instance built with either constructor.
            var hiaInstrument = (HIAInstrument) ai;
            // All counters come from DataLogMemoryBlock at index DefaultCounterValue, which is 0.
            AutomaticFallsDetectedCount = (int) hiaInstrument.GetParamValue(DataLogMemoryBlock,
                ParamIdentifier.AutomaticFallsDetectedCounter, DefaultCounterValue);

            // The (int) cast drops any fractional part of the value returned.
            ManualEmergencyAlertCount = (int) hiaInstrument.GetParamValue(DataLogMemoryBlock,
                ParamIdentifier.ManualEmergencyAlertCounter, DefaultCounterValue);

            CancelledAutomaticFallAlertCount = (int) hiaInstrument.GetParamValue(DataLogMemoryBlock,
                ParamIdentifier.CancelledAutomaticFallCounter, DefaultCounterValue);

            // Older firmware may lack this counter; then the property keeps its previous value, 0
            // on a new instance.
            if (hiaInstrument.EngineeringInstrument.FirmwareData.ParamExists(DataLogMemoryBlock,
                ParamIdentifier.CancelledManualEmergencyAlertCounter,
                DefaultCounterValue))
            {
                CancelledManualEmergencyAlertCount = (int) hiaInstrument.GetParamValue(DataLogMemoryBlock,
                    ParamIdentifier.CancelledManualEmergencyAlertCounter, DefaultCounterValue);
            }

            // Read without the ParamExists check used for the cancelled manual counter.
            CommunicationFailureCount = (int) hiaInstrument.GetParamValue(DataLogMemoryBlock,
                ParamIdentifier.CommunicationFailureCounter, DefaultCounterValue);
        }

        protected override void LoadSampleData()
        {
            // The Paris base allocates the accessory volume array before its own sample load.
            base.LoadSampleData();
            // Sample data shows one detected fall and no alerts; CommunicationFailureCount is left
            // at its default.
            AutomaticFallsDetectedCount = 1;
            // The alert counts are reset explicitly, while CommunicationFailureCount is not
            // touched, so a reused instance keeps its last loaded value there.
            ManualEmergencyAlertCount = 0;
            CancelledAutomaticFallAlertCount = 0;
            CancelledManualEmergencyAlertCount = 0;
        }

        protected override void SerializeGlobalData(XmlWriter writer)
        {
            // Writes the Paris section first; this section follows it, which is the order
            // DeserializeGlobalData reads them in.
            base.SerializeGlobalData(writer);
            // This element is always written so DeserializeGlobalData can read its start tag even
            // for simulated data.
            writer.WriteStartElement(StartTagForXml);

            // For simulated data the section stays an empty element; counters and memory arrays
            // are written only for real data.
            if (!IsDataSimulated)
            {
                // Element names come from nameof, so they match the case labels in
                // DeserializeGlobalData; renaming a property changes the XML name, and XML written
                // under the old name would fall to the default branch and be skipped.
                writer.WriteElementString(nameof(AutomaticFallsDetectedCount),
                    XmlConvert.ToString(AutomaticFallsDetectedCount));

                writer.WriteElementString(nameof(ManualEmergencyAlertCount),
                    XmlConvert.ToString(ManualEmergencyAlertCount));

                writer.WriteElementString(nameof(CancelledAutomaticFallAlertCount),
                    XmlConvert.ToString(CancelledAutomaticFallAlertCount));

                writer.WriteElementString(nameof(CancelledManualEmergencyAlertCount),
                    XmlConvert.ToString(CancelledManualEmergencyAlertCount));

                writer.WriteElementString(nameof(CommunicationFailureCount),
                    XmlConvert.ToString(CommunicationFailureCount));

                // The memory arrays are written in this section as well as in the Paris section,
                // global memory first and then each base index, the order the matching case reads
                // them back in.
                writer.WriteStartElement("m_dataLogMemoryArray");
                ((FaradayParisDataLogMemory) GetDataLogMemory(MemoryType.AllMemories)).SerializeMemoryData(writer);

                foreach (var memoryTypeIndex in _baseMemoryIndexes)
                {
                    ((FaradayParisDataLogMemory) GetDataLogMemory(
                        (MemoryType) memoryTypeIndex)).SerializeMemoryData(writer);
                }

                writer.WriteEndElement();

                // The wrapper is written whenever hidden indexes exist, even if none of them has a
                // memory, in which case it is empty.
                if (_hiddenMemoryIndexes.Any())
                {
                    writer.WriteStartElement("m_hiddenDataLogMemoryArray");

                    foreach (var hiddenMemoryTypeIndex in _hiddenMemoryIndexes)
                    {
                        var memory =
                            (FaradayParisDataLogMemory) GetDataLogMemory((MemoryType) hiddenMemoryTypeIndex);

                        memory?.SerializeMemoryData(writer);
                    }

                    writer.WriteEndElement();
                }
            }

            // Closes this section for both simulated and real data.
            writer.WriteEndElement();
        }

        protected override void DeserializeGlobalData(XmlReader reader)
        {
            base.DeserializeGlobalData(reader);

            // Read after the Paris section, which base.DeserializeGlobalData consumes.
            reader.ReadStartElement(StartTagForXml);

            // Simulated data returns without consuming the end element.
            if (m_isDataSimulated)
            {
                return;
            }

            // Every switch branch must move the reader forward, or this loop never ends.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                var name = reader.Name;

                switch (name)
                {
                    case nameof(AutomaticFallsDetectedCount):
                        // ReadElementString moves past the end tag, so the loop resumes on the
                        // next sibling.
                        AutomaticFallsDetectedCount = XmlConvert.ToInt32(reader.ReadElementString());
                        break;

                    case nameof(ManualEmergencyAlertCount):
                        ManualEmergencyAlertCount = XmlConvert.ToInt32(reader.ReadElementString());
                        break;

                    case nameof(CancelledAutomaticFallAlertCount):
                        CancelledAutomaticFallAlertCount = XmlConvert.ToInt32(reader.ReadElementString());
                        break;
                    case nameof(CancelledManualEmergencyAlertCount):
                        CancelledManualEmergencyAlertCount = XmlConvert.ToInt32(reader.ReadElementString());
                        break;

                    case nameof(CommunicationFailureCount):
                        CommunicationFailureCount = XmlConvert.ToInt32(reader.ReadElementString());
                        break;

                    case "m_dataLogMemoryArray":
                        reader.ReadStartElement("m_dataLogMemoryArray");

                        // The new collection replaces m_dataLogMemoryArray only after every entry
                        // has been read, so a failure partway leaves the current collection in
                        // place.
                        var newMemoryArray =
                            new MemoryTypeInstrumentDataLogMemoryCollection();

                        var globalMemory = new FaradayParisDataLogMemory(this);
                        // The new memory starts as a copy of the loaded entry;
                        // DeserializeMemoryData then consumes its XML element and skips every
                        // child, so the loaded values carry over unchanged.
                        globalMemory.CopyTatraDataLogMemoryV5((TatraDataLogMemoryV5) m_dataLogMemoryArray[MemoryType.AllMemories]);

                        globalMemory.DeserializeMemoryData(reader, this);

                        newMemoryArray[MemoryType.AllMemories] =
                            globalMemory;

                        // Entries are read in write order: global first, then _baseMemoryIndexes
                        // order.
                        foreach (var memoryTypeIndex in _baseMemoryIndexes)
                        {
                            var memory =
                                new FaradayParisDataLogMemory(this);

                            memory.CopyTatraDataLogMemoryV5((TatraDataLogMemoryV5) m_dataLogMemoryArray[(MemoryType) memoryTypeIndex]);

                            memory.DeserializeMemoryData(reader, this);

                            newMemoryArray[(MemoryType) memoryTypeIndex] = memory;
                        }

                        m_dataLogMemoryArray = newMemoryArray;

                        reader.ReadEndElement();
                        break;

                    case "m_hiddenDataLogMemoryArray":
                        reader.ReadStartElement("m_hiddenDataLogMemoryArray");

                        // An empty hidden section keeps the current hidden memories.
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            break;
                        }

                        var newHiddenMemoryArray =
                            new MemoryTypeInstrumentDataLogMemoryCollection();

                        // Hidden indexes without a memory were skipped when written and are skipped here.
                        foreach (var memoryTypeIndex in _hiddenMemoryIndexes)
                        {
                            var currentMemory = (TatraDataLogMemoryV5) m_hiddenDataLogMemoryArray[
                                (MemoryType) memoryTypeIndex];
                            if (currentMemory == null)
                            {
                                continue;
                            }

                            var memory =
                                new FaradayParisDataLogMemory(this);

                            memory.CopyTatraDataLogMemoryV5(currentMemory);

                            memory.DeserializeMemoryData(reader, this);

                            newHiddenMemoryArray[(MemoryType) memoryTypeIndex] =
                                memory;
                        }

                        m_hiddenDataLogMemoryArray = newHiddenMemoryArray;

                        reader.ReadEndElement();

                        break;

                    // Unknown elements are skipped, assuming a single text child.
                    default:
                        reader.ReadStartElement();
                        reader.Read();
                        reader.ReadEndElement();
                        break;
                }
            }

            // Consumes this section's end tag, leaving the reader positioned for whatever the
            // caller reads next.
            reader.ReadEndElement();
        }

        public int AutomaticFallsDetectedCount { get; private set; }

        public int ManualEmergencyAlertCount { get; private set; }

        public int CancelledAutomaticFallAlertCount { get; private set; }

        public int CancelledManualEmergencyAlertCount { get; private set; }

        public int CommunicationFailureCount { get; private set; }

        /// <summary>
        /// Zeroes the fall counters on the instrument only; the count properties keep their old
        /// values until LoadData runs again.
        /// </summary>
        public void ClearAutomaticFallData()
        {
            foreach (var param in _fallParametersToClear)
            {
                // Writes without checking that each parameter exists, unlike
                // ClearManualEmergencyData.
                _hiaInstrument.SetParamValue(DataLogMemoryBlock, param, 0);
            }

            // Raised once after all writes so listeners refresh a single time.
            _hiaInstrument.FireParameterDataChanged();
        }

        public void ClearManualEmergencyData()
        {
            foreach (var param in _emergencyParametersToClear)
            {
                // Skips counters missing in this firmware, such as the cancelled manual alert
                // counter.
                if (_hiaInstrument.EngineeringInstrument.FirmwareData.ParamExists(DataLogMemoryBlock,
                    param,
                    DefaultCounterValue))
                {
                    _hiaInstrument.SetParamValue(DataLogMemoryBlock, param, 0);
                }
            }

            // The notification is raised even when no parameter existed and nothing was written.
            _hiaInstrument.FireParameterDataChanged();
        }
    }
}
