/*
 * Stores and reports a hearing instrument's streaming time on top of the inherited data log, and
 * derives an average of streaming hours per day from it. Memory entries are built first. Loading
 * reads two firmware parameters and then recomputes the statistics. Sample loading uses fixed
 * values instead. The stored average is checked again when it is read, and it is turned into
 * translated display text. The hours and seconds fields go through a DataLogV4 XML element, so the
 * overrides that write and read must stay symmetric.
 */
using System;
using System.Xml;
using System.Globalization;

using InspireStringEnums;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog
{
	/// <summary>
	/// Adds the streaming-time fields and the average derived from them to the V2 log.
	/// </summary>
	public class TatraDataLogV4 : TatraDataLogV2, IDataLogV4
	{
    	public TatraDataLogV4(IAudiologyInstrument ai, bool useSampleLogData) : base(ai, useSampleLogData)
    	{
	        // The XML start tag names this V4 type, so both constructors set it after the base
	        // setup runs.
	        _startTagForXML = "TatraDataLogV4";
    	}

    	public TatraDataLogV4()
    	{
        	_startTagForXML = "TatraDataLogV4";
    	}

    	protected override void InitializeMemoryData(IAudiologyInstrument ai)
    	{
        	// Every visible memory index gets an entry whether or not the log is simulated.
        	foreach (int index in base._baseMemoryIndexes)
        	{
				MemoryType memoryType = (MemoryType)index;
            	m_dataLogMemoryArray[memoryType] = new TatraDataLogMemoryV2(ai, m_isDataSimulated, memoryType, (TatraDataLogV2)this);
        	}
        
        	// An INVALID slot is always filled as well, so lookups by that key find an entry.
        	m_dataLogMemoryArray[MemoryType.INVALID] = new TatraDataLogMemoryV2(ai, m_isDataSimulated, MemoryType.INVALID, (TatraDataLogV2)this);

        	HIAInstrument hia = (HIAInstrument)ai;
        	// A hidden memory gets an entry only when the instrument is real and its firmware
        	// holds that memory's block, so simulated logs never hold hidden memories.
        	foreach (int index in base._hiddenMemoryIndexes)
    		{
        		bool IsDhdrAvailable = false;
        		if (m_isDataSimulated == false)
        		{
            		Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID memoryBlockType = GetMemoryBlock((MemoryType)index);
            		IsDhdrAvailable = hia.FirmwareData.MemoryBlockExists(memoryBlockType);
        		}
        
        		if (IsDhdrAvailable)
        		{
					MemoryType memoryType = (MemoryType)index;
            		m_hiddenDataLogMemoryArray[memoryType] = new TatraDataLogMemoryV2(ai, m_isDataSimulated, memoryType, (TatraDataLogV2)this);
        		}
    		}
    	}

    	protected override void LoadData(IAudiologyInstrument ai)
    	{
        	// Base data must load first, because ComputeStatistics below reads the usage time that
        	// the base sets.
        	base.LoadData(ai);

        	HIAInstrument hia = (HIAInstrument)ai;

        	//CR79303 SMNR always shows N/A in Lotus:
        	//'m_aidStreamTimeHours' and 'm_aidStreamTimeSeconds' should be integer values representing Hours and Seconds (as the variable names suggest). 
        	m_aidStreamTimeHours = (int)Math.Round( (hia.GetParamValue(base.DataLogMemoryBlock, (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)9050, 0)/3600), MidpointRounding.AwayFromZero);
        	// Each value is rounded half away from zero before it is narrowed to int, so a value
        	// of 2.5 becomes 3, not 2.
        	m_aidStreamTimeSeconds = (int)Math.Round( (hia.GetParamValue(base.DataLogMemoryBlock, (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)9051, 0)),    MidpointRounding.AwayFromZero);

        	ComputeStatistics();
    	}

    	protected override void LoadSampleData()
    	{
        	base.LoadSampleData();

        	// With 180 h 40 s of streaming and 30 days of usage, the average is 180.011 / 30 ≈
        	// 6.0, which rounds to 6 hours. Usage under one day keeps the raw total, which is 180.
        	int hours = 0;
        	m_aidStreamTimeHours = 180; // 180 * 3600 = 648,000
        	m_aidStreamTimeSeconds = 40;  // 648,000 + 40 = 648,040

        	if (m_usageTime.TotalDays < 1)
        	{
            	hours = (int)Math.Round(AidStreamTime.TotalHours, MidpointRounding.AwayFromZero);
        	}
        	else
        	{
            	hours = (int)Math.Round((AidStreamTime.TotalHours / m_usageTime.TotalDays), MidpointRounding.AwayFromZero);
        	}

        	m_averageStreamDailyUsageInHoursPerDay = new TimeSpan(0, hours, 0, 0);
    	}

    	protected override void ComputeStatistics()
    	{
        	base.ComputeStatistics();

        	int hours = 0;
        	int mins = 0;
        	// Usage under a day means the average is the total itself, because dividing would
        	// inflate it.
        	if (m_usageTime.TotalDays < 1)
        	{
            	if (AidStreamTime.TotalHours < 1)
            	{
                	mins = (int)Math.Round(60 * AidStreamTime.TotalHours, MidpointRounding.AwayFromZero);
            	}
            	else
            	{
                	hours = (int)Math.Round(AidStreamTime.TotalHours, MidpointRounding.AwayFromZero);
            	}
        	}
        	else if ((AidStreamTime.TotalHours / m_usageTime.TotalDays) < 1)
        	{
            	mins = (int)Math.Round((60 * AidStreamTime.TotalHours / m_usageTime.TotalDays), MidpointRounding.AwayFromZero);
        	}
        	else
        	{
            	hours = (int)Math.Round((AidStreamTime.TotalHours / m_usageTime.TotalDays), MidpointRounding.AwayFromZero);
        	}

        	// Only one of hours or mins is non-zero, depending on which branch was taken.
        	m_averageStreamDailyUsageInHoursPerDay = new TimeSpan(0, hours, mins, 0);
    	}

    	public TimeSpan AverageDailyStreamingUsageInHoursPerDay
    	{
        	get
        	{
            	TimeSpan returnValue = base.GetTimeSpanBasedOnDataAmountLogged(m_averageStreamDailyUsageInHoursPerDay);

            	// Minus one hour is the marker for "not available". It is used when the average
            	// exceeds a day or the date range is reversed.
            	if (returnValue.TotalHours > 24.0 || m_startDate > m_endDate)
            	{
                	returnValue = new TimeSpan(0, -1, 0, 0);
            	}

            	return returnValue;
        	}
    	}

    	public string AverageDailyStreamingUsageInHoursPerDayFormattedString
    	{
        	get
        	{
            	string returnValue = AudiologyTranslator.GetString(AudiologyStringKeys.notAvailable);
            	int value = Convert.ToInt32(Math.Round(AverageDailyStreamingUsageInHoursPerDay.TotalHours, MidpointRounding.AwayFromZero));

            	// Negative values mean not available. Any value above zero and under 0.5 h reads
            	// as less than an hour. Exactly zero, or anything from 0.5 up, shows the rounded
            	// hours, so 0.5 shows as 1.
            	if (AverageDailyStreamingUsageInHoursPerDay.TotalHours < 0)
            	{
                	returnValue = AudiologyTranslator.GetString(AudiologyStringKeys.notAvailable);
            	}
            	else if (AverageDailyStreamingUsageInHoursPerDay.TotalHours > 0 && AverageDailyStreamingUsageInHoursPerDay.TotalHours < 0.5)
            	{
                	returnValue = AudiologyTranslator.GetString(AudiologyStringKeys.lessThanAnHourAvgDailyUsage);
            	}
            	else
            	{
                	returnValue = string.Format(CultureInfo.CurrentCulture, "{0} {1}",  value, AudiologyTranslator.GetString(AudiologyStringKeys.hoursPerDay));
            	}

            	return returnValue;
        	}
    	}
        
    	protected override void SerializeGlobalData(XmlWriter writer)
    	{
        	base.SerializeGlobalData(writer);

        	writer.WriteStartElement("DataLogV4");
        	// The DataLogV4 element is written even for simulated data. It is then empty, and the
        	// reader handles that case.
        	if (IsDataSimulated == false)
        	{
            	writer.WriteElementString("_aidStreamTimeHours", XmlConvert.ToString(m_aidStreamTimeHours));
            	writer.WriteElementString("_aidStreamTimeSeconds", XmlConvert.ToString(m_aidStreamTimeSeconds));
        	}
        	writer.WriteEndElement();
    	}

    	protected override void DeserializeGlobalData(XmlReader reader)
    	{
        	base.DeserializeGlobalData(reader);

        	// This must be captured before ReadStartElement, because an empty element has no end
        	// tag to consume afterwards.
        	bool isEmptyDataLogV4 = reader.IsEmptyElement;
        	reader.ReadStartElement("DataLogV4");

        	while (reader.NodeType != XmlNodeType.EndElement)
        	{
            	switch (reader.Name)
            	{
            	case "_aidStreamTimeHours":
                	m_aidStreamTimeHours = XmlConvert.ToInt32(reader.ReadElementString());
                	break;
            	case "_aidStreamTimeSeconds":
                	m_aidStreamTimeSeconds = XmlConvert.ToInt32(reader.ReadElementString());
                	break;
            	default:
                	// An unknown child is skipped as a simple element: its start tag, one content
                	// node and its end tag.
                	reader.ReadStartElement();
                	reader.Read();
                	reader.ReadEndElement();
                	break;
            	}
        	}

        	if (!isEmptyDataLogV4)
        	{
            	reader.ReadEndElement();
        	}
    	}

    	public TimeSpan AidStreamTime
    	{
        	get
        	{
            	// The TimeSpan constructor normalises the seconds, so 3,700 seconds adds 1 h 1 min
            	// 40 s to the hours.
            	return new TimeSpan(0, m_aidStreamTimeHours, 0, m_aidStreamTimeSeconds);
        	}
    	}
    
    	protected int m_aidStreamTimeHours;
    	protected int m_aidStreamTimeSeconds;
    	protected TimeSpan m_averageStreamDailyUsageInHoursPerDay = TimeSpan.Zero;
    }
}
