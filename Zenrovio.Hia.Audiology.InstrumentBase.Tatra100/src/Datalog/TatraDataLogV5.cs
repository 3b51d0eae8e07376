/*
 * Extends the V3 Tatra data log with streaming time, an average daily streaming figure and a
 * remote programming session count, and gives every memory a TatraDataLogMemoryV5. LoadData reads
 * the counters from the instrument, and ComputeStatistics turns stream time and usage time into a
 * per-day figure kept as whole hours or, under one hour, as minutes. The public properties turn
 * that figure into a TimeSpan, using -1 hour when the value is out of range, and into a display
 * string. The DataLogV5 XML section is written and read after the V3 section. Its scalar fields
 * are matched by name, while memory entries are matched by position. During reading, each V5
 * memory is copied from the V3 memory that the V3 deserialization step has just put in the array.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Globalization;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
using System.Xml;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog
{
    /// <summary>
    /// Tatra V5 has significant change. Is based off of V3 but added two additional 
    /// fields and gets rid of Tinnitus data
    /// </summary>
    public class TatraDataLogV5 : TatraDataLogV3, 
        IDataLogV4
    {
        #region Variable Declarations

        /// <summary>
        /// Aid Streaming time Hours
        /// </summary>
        protected int m_aidStreamTimeHours;

        /// <summary>
        /// Aid streaming time seconds.
        /// </summary>
        protected int m_aidStreamTimeSeconds;

        /// <summary>
        /// Average daily streaming usage in hours per day
        /// </summary>
        protected TimeSpan m_averageStreamDailyUsageInHoursPerDay = new TimeSpan();

	// Added property RemoteProgrammingSessionCount
	protected int m_remoteProgrammingSessionCount;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for data log
        /// </summary>
        /// <param name="ai">Instrument that has been connected and had data read in</param>
        /// <param name="useSampleLogData">True if using sample data</param>
        public TatraDataLogV5(IAudiologyInstrument ai, bool useSampleLogData)
            : base(ai, useSampleLogData)
        {
            // Both constructors use the same tag, so an instrument-built log and an empty one use
            // one element name.
            _startTagForXML = "TatraDataLogV5";
        }

        /// <summary>
        /// Constructor for data log
        /// </summary>
        public TatraDataLogV5()
            : base()
        {
            _startTagForXML = "TatraDataLogV5";
        }

        #endregion

        #region Abstract Method Implementations

        /// <summary>
        /// Initialize memory data.
        /// </summary>
        /// <param name="ai">Instrument that has an active session.</param>
        protected override void InitializeMemoryData(IAudiologyInstrument ai)
        {
            // Same layout as the V3 log, but every entry is a TatraDataLogMemoryV5. The serializer
            // and deserializer here cast entries to that type.
            foreach (int index in _baseMemoryIndexes)
            {
                MemoryType memory = (MemoryType)index;

                m_dataLogMemoryArray[memory] =
                    new TatraDataLogMemoryV5(ai, m_isDataSimulated, memory, this);
            }

            // Copy this to the global memory as well
            m_dataLogMemoryArray[MemoryType.AllMemories] =
                new TatraDataLogMemoryV5(ai, m_isDataSimulated, MemoryType.AllMemories, this);

            // Hidden memory set
            Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument hiaInstrument = (Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument)ai;
            // Hidden memories are added only for real data whose memory block the firmware
            // reports. Other indexes stay empty and are skipped later by null checks.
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
                        new TatraDataLogMemoryV5(
                            ai, m_isDataSimulated, (MemoryType)index, this);
                }
            }
        }

        /// <summary>
        /// Load data from hearing aid upload
        /// </summary>
        /// <param name="ai">Instrument that has been connected and had data read in</param>
        protected override void LoadData(IAudiologyInstrument ai)
        {
            // Base data, including usage time, is loaded first because ComputeStatistics below
            // depends on it.
            base.LoadData(ai);  // Let base class deal with its data

            // The instrument must be an HIAInstrument that is also an EngineeringInstrument, or
            // one of these casts throws.
            HIAInstrument hia = (HIAInstrument)ai;
            Engineering.Instrument.EngineeringInstrument eng = (Engineering.Instrument.EngineeringInstrument)hia;

            // Aid Streaming time is assumed to be in Seconds as per SDK (hr = double(mem[$STREAM_TIME]) / 3600);
            // convert to hours and remove decimal places
            m_aidStreamTimeHours = (int)Math.Round(hia.GetParamValue(
                this.DataLogMemoryBlock,
                Engineering.Firmware.ParamIdentifier.STREAM_TIME_HOURS, 0) / 3600.0, MidpointRounding.AwayFromZero);

            // translated this based off of HIT v3.3.0.401 in proauth_dataimporty.c
            m_aidStreamTimeSeconds = (int)Math.Round(hia.GetParamValue(
                this.DataLogMemoryBlock,
                Engineering.Firmware.ParamIdentifier.STREAM_TIME_SECONDS, 0), MidpointRounding.AwayFromZero);

            // Runs after both stream fields are set because it derives the daily average from
            // AidStreamTime. For example, a stream-time parameter of 648000 seconds gives 648000 /
            // 3600 = 180 hours.
            ComputeStatistics();

	    // Added property RemoteProgrammingSessionCount
	    if (eng.FirmwareData.ParamExists(
                    DataLogMemoryBlock,
                    Engineering.Firmware.ParamIdentifier.LIFETIME_REMOTE_PROGRAMMING_SESSION_COUNTER,
                    0))
		{
		    // The counter is read only when the firmware defines this parameter. Otherwise the
		    // field keeps its current value, which starts at 0 on a new object.
		    m_remoteProgrammingSessionCount =
			(int)hia.GetParamValue(DataLogMemoryBlock,
					       Engineering.Firmware.ParamIdentifier
					       .LIFETIME_REMOTE_PROGRAMMING_SESSION_COUNTER, 0);
		}
            
        }

        /// <summary>
        /// Load sample data for demonstration or testing purposes
        /// </summary>
        protected override void LoadSampleData()
        {
            // m_usageTime is not set here, so the base sample loader is what determines the
            // per-day divisor below.
            base.LoadSampleData();

            int numHoursPerDay = 0;

            // Together these give an AidStreamTime of 180 h 0 min 40 s, which is about 180.011
            // total hours.
            m_aidStreamTimeHours = 180;
            m_aidStreamTimeSeconds = 40;

            // computed based off of SDK (ticket #281209)
            if (m_usageTime.TotalDays < 1)
            {
                // With less than one day of usage, the whole stream time counts as one day's
                // worth.
                numHoursPerDay = (int)Math.Round(this.AidStreamTime.TotalHours, MidpointRounding.AwayFromZero);
            }
            else
            {
                // For example, with 30 days of usage, 180.011 / 30 ≈ 6.0 rounds to 6 hours. There
                // is no minutes branch here, unlike ComputeStatistics, so under half an hour a day
                // becomes 0.
                numHoursPerDay = (int)Math.Round(this.AidStreamTime.TotalHours / m_usageTime.TotalDays, MidpointRounding.AwayFromZero);
            }

            // The arguments are days, hours, minutes and seconds, so this holds whole hours only.
            m_averageStreamDailyUsageInHoursPerDay = new TimeSpan(0, numHoursPerDay, 0, 0);
	    // Sample logs always report zero remote programming sessions.
	    m_remoteProgrammingSessionCount = 0;
        }

        /// <summary>
        /// Compute Usage/Last Updated statistics as well as information about True Usage 
        /// </summary>
        protected override void ComputeStatistics()
        {
            // Base statistics are computed first, so m_usageTime is current before it is used as
            // the divisor.
            base.ComputeStatistics();

            // At most one of these ends up non-zero. Under one hour per day only minutes are set;
            // otherwise only whole hours are set.
            int numHoursPerDay = 0;
            int numMinutesPerDay = 0;

            // computed based off of SDK (ticket #281209)
            if (m_usageTime.TotalDays < 1)
            {
                // For example, 45 minutes of streaming in less than a day gives 0.75 hours, which
                // becomes 45 minutes.
                if (this.AidStreamTime.TotalHours < 1)
                {
                    numMinutesPerDay = (int)Math.Round(60 * this.AidStreamTime.TotalHours, MidpointRounding.AwayFromZero);
                }
                else
                {
                    numHoursPerDay = (int)Math.Round(this.AidStreamTime.TotalHours, MidpointRounding.AwayFromZero);
                }
            }
            else
            {
                // For example, 10 hours over 20 days is 0.5 hours a day, which becomes Round(60 ×
                // 0.5) = 30 minutes.
                if (this.AidStreamTime.TotalHours / m_usageTime.TotalDays < 1)
                {
                    numMinutesPerDay = (int)Math.Round(60 * this.AidStreamTime.TotalHours / m_usageTime.TotalDays, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // For example, 180.011 hours over 30 days is about 6.0004, which becomes 6
                    // hours.
                    numHoursPerDay = (int)Math.Round(this.AidStreamTime.TotalHours / m_usageTime.TotalDays, MidpointRounding.AwayFromZero);
                }
            }

            // The arguments are days, hours, minutes and seconds. A rounded value of 60 minutes
            // carries over to one hour.
            m_averageStreamDailyUsageInHoursPerDay = new TimeSpan(0,numHoursPerDay,numMinutesPerDay,0);
        }

        #endregion 

        #region Properties

        /// <summary>
        /// Average Streaming usage per day.  (Corresponds to "Average Daily Streaming Usage" on Aid info
        /// </summary>
        public TimeSpan AverageDailyStreamingUsageInHoursPerDay
        {
            get
            {
                // The value passed through GetTimeSpanBasedOnDataAmountLogged is then
                // range-checked here.
                TimeSpan timeToUse = GetTimeSpanBasedOnDataAmountLogged(m_averageStreamDailyUsageInHoursPerDay);

                // If more than 24 hours or the end date before the starting date it is invalid
                if (timeToUse.TotalHours > 24 ||
                    m_startDate > m_endDate)
                {
                    // A value of -1 hour marks the figure as invalid. The formatted string checks
                    // for this by testing for a negative value.
                    timeToUse = new TimeSpan(0, -1, 0, 0);
                }

                return (timeToUse);
            }
        }

        /// <summary>
        /// String representation of Average Streaming usage per day.
        /// </summary>
        public String AverageDailyStreamingUsageInHoursPerDayFormattedString
        {
            get
            {
                String formatted = AudiologyTranslator.GetString(
                        InspireStringEnums.AudiologyStringKeys.T5k_50_0080_AverageDailyStreamingUsage);


                // Rounds away from zero, so 2.5 hours becomes 3 and 0.5 hours becomes 1.
                int hourStreamUsage = Convert.ToInt32(Math.Round(AverageDailyStreamingUsageInHoursPerDay.TotalHours, MidpointRounding.AwayFromZero));
                // If invalid (-1 hour)
                if (AverageDailyStreamingUsageInHoursPerDay.TotalHours < 0)
                {
                    // For an invalid value only the label text is returned, with no number.
                    formatted = AudiologyTranslator.GetString(
                        InspireStringEnums.AudiologyStringKeys.T5k_50_0080_AverageDailyStreamingUsage);
                }
                else
                {
                    // If greater than 0 hours and less than half an hour (and thus would round to 0 hours)
                    if (AverageDailyStreamingUsageInHoursPerDay.TotalHours > 0 
		    		&& AverageDailyStreamingUsageInHoursPerDay.TotalHours < .5 )
                    {
                        // Values strictly between 0 and 0.5 hours would round to 0, so a separate
                        // sub-hour text is used.
                        formatted = AudiologyTranslator.GetString(
                            InspireStringEnums.AudiologyStringKeys.T5k_50_0189_AverageDailyStreamingUsage_SubHour);
                    }
                    else
                    {
                        // Covers exactly 0 and values of 0.5 hours or more. For example, 0 gives
                        // "0" followed by the hours text.
                        formatted = string.Format(CultureInfo.CurrentCulture,
                            "{0} {1}", hourStreamUsage, AudiologyTranslator.GetString(
                            InspireStringEnums.AudiologyStringKeys.T5k_50_0077_UsageTimeHours));
                    }
                }

                return (formatted);
            }
        }

        /// <summary>
        /// Actual time that instrument has been streaming.
        /// </summary>
        public TimeSpan AidStreamTime
        {
            get
            {
                // Hours and seconds come from separate fields. TimeSpan carries any seconds above
                // 59 into minutes, so 180 hours and 40 seconds gives 180:00:40.
                return (new TimeSpan(0, m_aidStreamTimeHours, 0, m_aidStreamTimeSeconds));
            }
        }

	// Added property RemoteProgrammingSessionCount
	    public Int32 RemoteProgrammingSessionCount
		{
		    get
		    {
			return (m_remoteProgrammingSessionCount);
		    }
		}

        #endregion 

        #region Serialization / Deserialization Methods

        /// <summary>
        /// Do serialize specific to this tatra100 release
        /// </summary>
        /// <param name="writer">XMLWriter to serialize data to</param>
        protected override void SerializeGlobalData(System.Xml.XmlWriter writer)
        {
            // Base sections, including DataLogV3, are written before DataLogV5, matching the read
            // order in DeserializeGlobalData.
            base.SerializeGlobalData(writer);

            writer.WriteStartElement("DataLogV5");

            // For simulated data DataLogV5 is written empty. The reader branches on
            // m_isDataSimulated, so that flag must match between writing and reading.
            if (!IsDataSimulated)
            {
                // <_aidStreamTimeHours>
                // <_aidStreamTimeSeconds>
                writer.WriteElementString("_aidStreamTimeHours", XmlConvert.ToString(m_aidStreamTimeHours));
                // The reader matches these scalar elements by name, so their order is free. The
                // memory entries that follow are matched by position.
                writer.WriteElementString("_aidStreamTimeSeconds", XmlConvert.ToString(m_aidStreamTimeSeconds));
                // <_averageStreamDailyUsageInHoursPerDay>
                writer.WriteElementString("_averageStreamDailyUsageInHoursPerDay", XmlConvert.ToString(m_averageStreamDailyUsageInHoursPerDay));
                // <_remoteProgrammingSessionCount>
	        	writer.WriteElementString("_remoteProgrammingSessionCount", XmlConvert.ToString(m_remoteProgrammingSessionCount));

                // <m_dataLogMemoryArray>
                writer.WriteStartElement("m_dataLogMemoryArray");

                // Tinnitus
                ((TatraDataLogMemoryV5)GetDataLogMemory(MemoryType.AllMemories)).SerializeMemoryDataV5(writer);
                // Order is AllMemories, then each base index in _baseMemoryIndexes order. The
                // reader assigns entries in this same sequence.
                foreach (int index in _baseMemoryIndexes)
                {
                    ((TatraDataLogMemoryV5)GetDataLogMemory((MemoryType)index)).SerializeMemoryDataV5(writer);
                }

                // </m_dataLogMemoryArray>
                writer.WriteEndElement();

                // <m_hiddenDataLogMemoryArray>
                if (_hiddenMemoryIndexes.Any())
                {
                    // With every hidden memory null, this section is written as a self-closing
                    // element.
                    writer.WriteStartElement("m_hiddenDataLogMemoryArray");
                    foreach (int index in _hiddenMemoryIndexes)
                    {
                        TatraDataLogMemoryV5 level = 
                            (TatraDataLogMemoryV5)GetDataLogMemory((MemoryType)index);

                        // Indexes without a hidden memory are skipped, so the entry count equals
                        // the number of existing hidden memories.
                        if (level != null)
                        {
                            level.SerializeMemoryDataV5(writer);
                        }
                    }
                    // </m_hiddenDataLogMemoryArray>
                    writer.WriteEndElement();
                }
            }

            // Closes DataLogV5. In the simulated case it is written in short form.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Deserialize info specific to this level of tatra
        /// </summary>
        /// <param name="reader">XMLReader to read values from</param>
        protected override void DeserializeGlobalData(XmlReader reader)
        {
            // When the data is not simulated, the V3 step has already replaced both memory arrays
            // with TatraDataLogMemoryV3 objects, which the copies below cast to.
            base.DeserializeGlobalData(reader);

            // A self-closing DataLogV5 element (the simulated case) is consumed entirely here, so
            // the closing read is skipped in that case.
            reader.ReadStartElement("DataLogV5");

            if (!m_isDataSimulated)
            {
                // Child elements are dispatched by name until the DataLogV5 end tag is reached.
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    switch(reader.Name)
                    {
                        // Values are restored as stored. ComputeStatistics is not rerun, so the
                        // saved daily average is kept as written.
                        case "_aidStreamTimeHours":
                            // <_aidStreamTimeHours>
                            m_aidStreamTimeHours = XmlConvert.ToInt32(reader.ReadElementString());
                            break;

                        case "_aidStreamTimeSeconds":
                            // <_aidStreamTimeSeconds>
                            m_aidStreamTimeSeconds = XmlConvert.ToInt32(reader.ReadElementString());
                            break;

                        // Parsed from the XML duration text that XmlConvert.ToString(TimeSpan)
                        // produced when the log was written.
                        case "_averageStreamDailyUsageInHoursPerDay":
                            // <_averageStreamDailyUsageInHoursPerDay>
                            m_averageStreamDailyUsageInHoursPerDay = XmlConvert.ToTimeSpan(reader.ReadElementString());
                            break;

                        case "_remoteProgrammingSessionCount":
                            // <_remoteProgrammingSessionCount>
                            m_remoteProgrammingSessionCount = XmlConvert.ToInt32(reader.ReadElementString());
                            break;

                        // A fresh collection replaces the old one. Only AllMemories and the base
                        // indexes are carried over.
                        case "m_dataLogMemoryArray":
                            // <m_dataLogMemoryArray>

                            reader.ReadStartElement("m_dataLogMemoryArray");

                            MemoryTypeInstrumentDataLogMemoryCollection memoryCollection =
                                new MemoryTypeInstrumentDataLogMemoryCollection();

                            //  <TatraDataLogMemoryV5>
                            TatraDataLogMemoryV5 dataLogMemoryArrayMemoryV5 =
                                new TatraDataLogMemoryV5(this);

                            // The entry must be a TatraDataLogMemoryV3 or a subclass, or the cast
                            // throws. Its data is copied in before the V5 fields are read.
                            dataLogMemoryArrayMemoryV5.CopyTatraDataLogMemoryV3(
                                (TatraDataLogMemoryV3)this.m_dataLogMemoryArray[MemoryType.AllMemories]);

                            // Reads the next TatraDataLogMemoryV5 element purely by position, in
                            // the order the writer used.
                            dataLogMemoryArrayMemoryV5.DeserializeMemoryDataV5(reader, this);

                            memoryCollection[MemoryType.AllMemories] = dataLogMemoryArrayMemoryV5;

                            foreach (int index in _baseMemoryIndexes)
                            {
                                // <TatraDataLogMemoryV5>
                                dataLogMemoryArrayMemoryV5 =
                                    new TatraDataLogMemoryV5(this);

                                dataLogMemoryArrayMemoryV5.CopyTatraDataLogMemoryV3(
                                    (TatraDataLogMemoryV3)this.m_dataLogMemoryArray[(MemoryType)index]);

                                dataLogMemoryArrayMemoryV5.DeserializeMemoryDataV5(reader, this);

                                memoryCollection[(MemoryType)index] = dataLogMemoryArrayMemoryV5;
                            }

                            // After this, every visible entry is a TatraDataLogMemoryV5, as the
                            // serializer's casts require.
                            this.m_dataLogMemoryArray = memoryCollection;

                            // </m_dataLogMemoryArray>
                            reader.ReadEndElement();
                            break;

                        case "m_hiddenDataLogMemoryArray":
                            // <m_hiddenDataLogMemoryArray>

                            reader.ReadStartElement("m_hiddenDataLogMemoryArray");

                            // A self-closing hidden section is consumed whole, so the next node is
                            // the enclosing end tag. The existing hidden collection is then kept
                            // unchanged.
                            if (reader.NodeType != XmlNodeType.EndElement)
                            {
                                MemoryTypeInstrumentDataLogMemoryCollection memoryCollection2 =
                                    new MemoryTypeInstrumentDataLogMemoryCollection();

                                // Expects one entry per existing hidden memory; hidden indexes
                                // without a memory were skipped when written and are skipped here.
                                foreach (int index in _hiddenMemoryIndexes)
                                {
                                    // These are the V3 hidden memories built by the V3 step.
                                    // Indexes the V3 step left empty are skipped here as well.
                                    TatraDataLogMemoryV3 hiddenMemoryV3 =
                                        (TatraDataLogMemoryV3)this.m_hiddenDataLogMemoryArray[(MemoryType)index];
                                    if (hiddenMemoryV3 == null)
                                    {
                                        continue;
                                    }

                                    // <TatraDataLogMemoryV5>
                                    TatraDataLogMemoryV5 hiddenMemoryV5 =
                                        new TatraDataLogMemoryV5(this);

                                    hiddenMemoryV5.CopyTatraDataLogMemoryV3(hiddenMemoryV3);

                                    hiddenMemoryV5.DeserializeMemoryDataV5(reader, this);

                                    memoryCollection2[(MemoryType)index] = hiddenMemoryV5;
                                }

                                // Hidden indexes without a memory remain absent from the new
                                // collection.
                                this.m_hiddenDataLogMemoryArray = memoryCollection2;

                                // </m_hiddenDataLogMemoryArray>
                                reader.ReadEndElement();
                            }
                            break;

                        // Consumes a start tag, one inner node and an end tag, which fits an
                        // element holding a single text value.
                        default:
                            // Skip any unfamiliar element.
                            reader.ReadStartElement();
                            reader.Read();
                            reader.ReadEndElement();
                            break;
                    }
                }

                // Consumes the DataLogV5 end tag that ended the loop.
                reader.ReadEndElement();
            }
        }


        #endregion
    }
}
