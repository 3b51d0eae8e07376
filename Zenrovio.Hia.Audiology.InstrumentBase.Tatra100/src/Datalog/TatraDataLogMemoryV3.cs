using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;

using Zenrovio.Hia.Audiology.Instrument;
using HIA = Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog
{
    /// <summary>
    /// TatraDataLogMemory, supports V3 of the datalog specification.
    /// </summary>
    public class TatraDataLogMemoryV3 :
        TatraDataLogMemoryV2,
        IDataLogMemoryV3
    {
        #region Variable Declarations

        /// <summary>
        /// Is Average Tinnitus Stimulus Level valid?
        /// </summary>
        protected Boolean _isAverageTinnitusStimulusLevelValid;

        /// <summary>
        /// Average Tinnitus Stimulus Level
        /// </summary>
        protected Double _averageTinnitusStimulusLevel;

        /// <summary>
        /// Average Tinnitus Stimulus Level Count
        /// </summary>
        protected Double _averageTinnitusStimulusLevelCount;

        #endregion


        #region Constructors


        /// <summary>
        /// Constructor that has an instance of TatraDataLogV3.  This is used by
        /// the deserialization routines to ensure that the values in TatraDataLogV3
        /// are populated with actual values.
        /// </summary>
        /// <param name="parentDataLog">TatraDataLogV3</param>
        public TatraDataLogMemoryV3(TatraDataLogV3 parentDataLog)
            : base(parentDataLog)
        {
        }


        /// <summary>
        /// Constructor Initializing instrument data
        /// </summary>
        /// <param name="ai">Audiology Instrument</param>
        /// <param name="useSampleLogData">True if we are using sample data</param>
        /// <param name="memoryType">Memory type</param>
        /// <param name="parentDataLog">Parent data log</param>
        internal TatraDataLogMemoryV3(
            IAudiologyInstrument ai,
            bool useSampleLogData,
            MemoryType memoryType,
            TatraDataLogV3 parentDataLog)
            : base(ai, useSampleLogData, memoryType, parentDataLog)
        {
        }

        #endregion


        #region Serialization

        /// <summary>
        /// Serialize code for the memory.
        /// </summary>
        /// <param name="writer">XMLWriter to report information to.</param>
        internal void SerializeMemoryDataV3(XmlWriter writer)
        {
            // Only the level and its count are written; on read the valid flag is rebuilt from the
            // count, so the flag needs no element of its own.
            writer.WriteStartElement("TatraDataLogMemoryV3");
            writer.WriteElementString("_averageTinnitusStimulusLevel", XmlConvert.ToString(_averageTinnitusStimulusLevel));
            writer.WriteElementString("_averageTinnitusStimulusLevelCount", XmlConvert.ToString(_averageTinnitusStimulusLevelCount));
            writer.WriteEndElement();
        }


        /// <summary>
        /// Deserialize memory for data log
        /// </summary>
        /// <param name="reader">XML Reader</param>
        /// <param name="parentDataLog">Parent data log</param>
        internal void DeserializeMemoryDataV3(XmlReader reader, HIA.DataLog.InstrumentDataLogV1 parentDataLog)
        {
            // The reader must sit on this element's start tag, in the order SerializeMemoryDataV3
            // writes it.
            reader.ReadStartElement("TatraDataLogMemoryV3");

            // Reads child elements until this element's end tag, so the two values may come in any
            // order and absent ones keep their current values.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                switch (reader.Name)
                {
                    case "_averageTinnitusStimulusLevel":
                        _averageTinnitusStimulusLevel = XmlConvert.ToDouble(reader.ReadElementString());
                        break;
                    case "_averageTinnitusStimulusLevelCount":
                        _averageTinnitusStimulusLevelCount = XmlConvert.ToDouble(reader.ReadElementString());
                        // A count of zero or less marks the level as not valid, matching the rule
                        // used when loading from the instrument.
                        _isAverageTinnitusStimulusLevelValid =
                            (_averageTinnitusStimulusLevelCount > 0);
                        break;
                    default:
                        // Skip any unfamiliar value.
                        reader.ReadStartElement();
                        // Skipping assumes the unknown element holds exactly one text node; an
                        // empty or nested element would leave the reader out of step.
                        reader.Read();
                        reader.ReadEndElement();
                        break;
                }
            }

            reader.ReadEndElement();
        }


        /// <summary>
        /// Copy actual instrument data from base version to this TatraV2 class.
        /// </summary>
        /// <param name="fromTatraDataLogMemoryV2">TatraV2 DataLogMemory instance to copy from.</param>
        internal void CopyTatraDataLogMemoryV2(TatraDataLogMemoryV1 fromTatraDataLogMemoryV2)
        {
            // Copy the real data to the object.
            fromTatraDataLogMemoryV2.CopyTo(this);
        }

        #endregion


        #region Implementaion of abstract methods

        /// <summary>
        /// Load data from hearing aid upload
        /// </summary>
        /// <param name="ai">Instrument that has been connected and had data read in</param>
        protected override void LoadData(IAudiologyInstrument ai)
        {
            // Let base class deal with its data
            base.LoadData(ai);

            // The ALL memory holds no reading of its own; its level is a weighted mean over the
            // real memories.
            if (m_memoryType == MemoryType.AllMemories)
            {
                // Average of other memories data
                double avgTinnitusStimulusLevel = 0;
                double sumPercentages = 0;

                // Relies on MEMORY_A being the first enum value and the real memories following it
                // in order up to NumberOfMemories.
                for (MemoryType memoryType = MemoryType.Memory1; (int)memoryType < m_parentDataLog.NumberOfMemories; memoryType++)
                {

                    // The per-memory objects must already be loaded, so ALL has to be loaded after
                    // the memories it averages.
                    TatraDataLogMemoryV3 memoryData = (TatraDataLogMemoryV3)m_parentDataLog.GetDataLogMemory(memoryType);
                    
                    // A memory counts only if it logged a valid level and tinnitus is switched on
                    // for that memory on the instrument.
                    if (memoryData.IsAverageTinnitusStimulusLevelValid
                        && ((IPositionAdjustment)ai.GetMemory((int)memoryType).Adjustments["TinnitusEnabled"]).Position == 1)
                    {
                        _isAverageTinnitusStimulusLevelValid = true;
                        // Weighted by the share of time spent in each memory; for example levels
                        // 10 and 20 with shares 0.75 and 0.25 give 12.5 over a weight of 1.0,
                        // which rounds to 13.
                        avgTinnitusStimulusLevel += memoryData.AverageTinnitusStimulusLevel * m_parentDataLog.MemoryPercentage[memoryType];
                        sumPercentages += m_parentDataLog.MemoryPercentage[memoryType];
                    }
                }

                // A zero sum means no memory qualified; dividing would give NaN, so -1 is stored
                // to mean no average.
                if (sumPercentages != 0)
                {
                    // The cast to int keeps the stored level a whole number even though the field
                    // is a double.
                    _averageTinnitusStimulusLevel = (int)Math.Round(avgTinnitusStimulusLevel / sumPercentages, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // -1 means no average is available, the same value the property returns.
                    _averageTinnitusStimulusLevel = -1;
                }
            }
            else
            {
                // This is a normal data log.  Let's the tinnitus level for this log.

                HIA.HIAInstrument hia = (HIA.HIAInstrument)ai;
                // The instrument must be both an HIA and an engineering instrument; any other type
                // fails these casts.
                Engineering.Instrument.EngineeringInstrument eng = (Engineering.Instrument.EngineeringInstrument)hia;

                // First make sure that parameter 8970 exists for this device (AVERAGE_TINNITUS_COUNTER), if not
                // then the device does not support average tinnitus stimulus level
                if (eng.FirmwareData.ParamExists(
                        DataLogMemoryBlock,
                        Engineering.Firmware.ParamIdentifier.AVERAGE_TINNITUS_COUNTER,
                        0))
                {
                    // Extract Tinnitus Counter # points - this is not translated... just extracted.
                    _averageTinnitusStimulusLevelCount = hia.GetParamValue(
                        DataLogMemoryBlock,
                        Engineering.Firmware.ParamIdentifier.AVERAGE_TINNITUS_COUNTER);

                    // Was bit as not valid ?
                    _isAverageTinnitusStimulusLevelValid =
                        (_averageTinnitusStimulusLevelCount > 0);
                }

                // The level is read even when the counter parameter is absent; the valid flag then
                // keeps its earlier value.
                double paramValue = hia.GetParamValue(
                    DataLogMemoryBlock,
                    Engineering.Firmware.ParamIdentifier.TONFCURRENTSETTINGS
                    );

                // The raw setting is reduced to a step index, which is then either looked up in
                // AI_THDL or offset directly.
                int iTinnitusStimulusLevel = (int)TranslateTinnitusStimulusLevelParameterValue(
                    paramValue
                    );

                // When AI_THDL exists, the step index is used as the table index to read the level
                // from common memory.
                if (eng.FirmwareData.ParamExists(
                        Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.ASIC_COMMON_MEMORY,
                        Engineering.Firmware.ParamIdentifier.AI_THDL,
                        0))
                {
                    double aiThdl = hia.GetParamValue(
                        Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.ASIC_COMMON_MEMORY,
                        Engineering.Firmware.ParamIdentifier.AI_THDL,
                        iTinnitusStimulusLevel);

                    _averageTinnitusStimulusLevel = aiThdl;
                }
                else
                {
                    // The "hard" way... or in other words, the "old" way.
                    _averageTinnitusStimulusLevel = iTinnitusStimulusLevel - 40;
                }
            }
        }

        /// <summary>
        /// Takes bits 18 and up of the raw value and halves them rounding up; for example a raw
        /// value of 5 &lt;&lt; 18 gives (5 + 1) &gt;&gt; 1 = 3. Derived classes may override this
        /// for other encodings.
        /// </summary>
        protected virtual double TranslateTinnitusStimulusLevelParameterValue(double paramValue)
        {
            return ((((uint)paramValue) >> 18) + 1u) >> 1;
        }

        /// <summary>
        /// Load sample data for demonstration or testing purposes
        /// </summary>
        protected override void LoadSampleData()
        {
            base.LoadSampleData();
            // Fixed demo values; a count above zero keeps the sample level valid.
            _averageTinnitusStimulusLevel = 4;
            _averageTinnitusStimulusLevelCount = 10;
            _isAverageTinnitusStimulusLevelValid = true;
        }

        #endregion


        #region Properties 

        /// <summary>
        /// Average Tinnitus Stimulus Level.  Returns -1 if tinnitus is not available to the current memories, or
        /// not enough of the enabled memories has logged data to calculate the average.
        /// </summary>
        public double AverageTinnitusStimulusLevel
        {

            get
            {
                // ALL returns its stored weighted mean, or -1, without the per-memory checks
                // below.
                if (m_memoryType == MemoryType.AllMemories)
                    return _averageTinnitusStimulusLevel;
                // Uses the IPositionAdjustment (which is declared as an IAttribute)
                else if (IsAverageTinnitusStimulusLevelValid
                    && ((_instrument == null) || ((IPositionAdjustment)_instrument.GetMemory((int)m_memoryType).Adjustments["TinnitusEnabled"]).Position == 1)
                    && m_parentDataLog.SufficientDataLogged()
                    && Math.Floor(m_parentDataLog.MemoryPercentage[m_memoryType] * 100) != 0)
                    return _averageTinnitusStimulusLevel;
                else
                    return -1;
            }
        }

        /// <summary>
        /// True if Average Tinnitus Stimulus Level is valid
        /// </summary>
        public bool IsAverageTinnitusStimulusLevelValid
        {
            get
            {
                // For ALL, the level is valid when any real memory is valid and has tinnitus
                // enabled, or with no instrument when any is valid.
                if (m_memoryType == MemoryType.AllMemories)
                {
                    for (var memory = MemoryType.Memory1; (int)memory <
                         m_parentDataLog.NumberOfMemories; memory++)
                    {
                        var dataLogMemoryTatra = (TatraDataLogMemoryV3)m_parentDataLog.GetDataLogMemory(memory);
                        if (dataLogMemoryTatra.IsAverageTinnitusStimulusLevelValid)
                            if (_instrument == null || ((IPositionAdjustment)_instrument.GetMemory((int)memory).Adjustments["TinnitusEnabled"]).Position == 1)
                                return true;
                    }
                }

                // Also reached for ALL when no memory qualifies, returning the flag set during
                // loading.
                return _isAverageTinnitusStimulusLevelValid;
            }
        }
        #endregion
    }
}
