/*
 * Keeps usage statistics read from a hearing instrument's data log. LoadData reads them from
 * firmware parameters and LoadSampleData makes up demo values; both fill shared fields, and then
 * ComputeMemoryPercentage (called by LoadData) and ComputeStatistics turn them into derived
 * figures. Most public properties pass through SufficientDataLogged and report zero until one hour
 * has been logged since the last reset. Per-memory gain-recommendation flags go to and from a
 * "dec|inc" string or a DataLogState, in _baseMemoryIndexes order. Subclasses supply XML, memory
 * lookup and initialization, and a typed ArrayDictionary holds the per-memory data-log objects.
 */
using System;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using Zenrovio.Hia.Engineering.Firmware.Memory;

using Zenrovio.Hia.Audiology.Instrument;

using Zenrovio.Hia.Audiology.Definition;

using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Framework.Collections;
using InspireStringEnums;
using System.Xml.Serialization;
using System.Collections;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
	#region InstrumentDataLogV1

	/// <summary>
	/// Note: This version of the the DataLog has no concept of an instrument feature by instrument feature architecture.
	/// </summary>
	public abstract class InstrumentDataLogV1 : DataLogBase, IDataLogV1
	{
		/// <summary>
		/// Backing fields for IsDataSimulated and IsDataRetrieved; nothing in this class sets them,
		/// so derived classes own them.
		/// </summary>
		protected bool m_isDataSimulated;
		protected bool m_isDataRetrieved;

        /// <summary>
        /// Raw tick counts per base memory, indexed by memory index: LoadData fills them and
        /// ComputeMemoryPercentage turns them into fractions. There are four slots, so every entry
        /// in _baseMemoryIndexes must be below 4.
        /// </summary>
        private int[] m_memoryTicks = new int[4];
        /// <summary>
        /// Visible and hidden per-memory data-log objects keyed by MemoryType; this class creates
        /// them empty and never fills them.
        /// </summary>
        protected MemoryTypeInstrumentDataLogMemoryCollection m_dataLogMemoryArray = new MemoryTypeInstrumentDataLogMemoryCollection();
        protected MemoryTypeInstrumentDataLogMemoryCollection m_hiddenDataLogMemoryArray = new MemoryTypeInstrumentDataLogMemoryCollection();

        /// <summary>
        /// Memory block from which LoadData reads every firmware parameter; it is exposed as
        /// DataLogMemoryBlock and can be replaced by subclasses.
        /// </summary>
        protected MemoryTypeID _dataLogMemoryBlock = MemoryTypeID.hrtInstrumentDataLogMemory;

		/// <summary>
		/// Wall-clock span from m_startDate to the moment of loading; it is the day count that
		/// ComputeStatistics divides by.
		/// </summary>
		protected TimeSpan m_usageTime;

		protected TimeSpan m_aidActiveTime = TimeSpan.Zero;
		/// <summary>
		/// Active time since the last reset (active hours minus reset hours). It decides
		/// SufficientDataLogged and is the hour total behind every average.
		/// </summary>
		protected TimeSpan m_timeSpan = TimeSpan.Zero;

        protected DateTime m_startDate;
        protected DateTime m_endDate;

		/// <summary>
		/// Average hours per battery: Complete is derived from m_timeSpan and the battery count,
		/// Recent is read straight from firmware.
		/// </summary>
		protected TimeSpan m_timePerBatteryComplete = TimeSpan.Zero;
		protected TimeSpan m_timePerBatteryRecent = TimeSpan.Zero;

		protected int m_batteryCount;
        protected int m_batteryLife;
        protected int m_aidResetTimeHours;	// the number of hours to display as "reset"

		/// <summary>
		/// Encoding of each gain-recommendation flag inside the serialized state string; any other
		/// text reads back as false.
		/// </summary>
		private const string TRUE_STRING = "1";
		private const string FALSE_STRING = "0";

		protected TimeSpan m_averageDailyUsageInHoursPerDay = TimeSpan.Zero;

		/// <summary>
		/// Share of logged time per MemoryType as a 0..1 fraction; the combined index is pinned at
		/// 1.0.
		/// </summary>
		[XmlIgnore]
		protected MemoryTypeDoubleCollection m_memoryPercentage = new MemoryTypeDoubleCollection();

        /// <summary>
        /// Memory indexes walked by state serialization, loading and percentage code; their count
        /// is NumberOfMemories.
        /// </summary>
        protected IEnumerable<int> _baseMemoryIndexes = new [] { 0, 1, 2, 3 };

        /// <summary>
        /// Empty by default; here it only feeds NumberOfHiddenMemories.
        /// </summary>
        protected IEnumerable<int> _hiddenMemoryIndexes = new int[0];

        /// <summary>
        /// Copied from the instrument in LoadData; when set, both battery strings show the
        /// not-available-for-rechargeable text.
        /// </summary>
        private bool _rechargeableBatteryHasBeenUsed;



        /// <summary>
        /// Demo distributions where row k holds the shares for k+1 memories; filled by
        /// PopulateMemoryPercentages.
        /// </summary>
        private List<double[]> _simulatedMemoryPercentages = new List<double[]>();


        #region Construction and Serialization
        /// <summary>
		/// Protected constructor to prevent instantiation.
		/// </summary>
		protected InstrumentDataLogV1()
			: base()
		{
		}

		public abstract override void WriteXml(XmlWriter writer);

		public abstract override void ReadXml(XmlReader reader);

		#endregion

		#region DataLog Methods

        public abstract IDataLogMemoryV1 GetDataLogMemory(MemoryType memoryType);

        protected abstract void InitializeMemoryData(IAudiologyInstrument ai);

        /// <summary>
		/// Version is 1.
		/// </summary>
		public override int Version
		{
			get { return 1; }

		}
		/// <summary>
		/// Returns true if the data has been simulated.
		/// </summary>
		public override bool IsDataSimulated
		{
			get
			{
				return m_isDataSimulated;
			}
		}
		/// <summary>
		/// Returns true if the data has been retrieved from the instrument.
		/// </summary>
		public override bool IsDataRetrieved
		{
			get
			{
				return m_isDataRetrieved;
			}
		}

		/// <summary>
		/// Builds decrease flags then increase flags, each comma-joined in _baseMemoryIndexes
		/// order. For example, memories 0..3 with only memory 1's decrease applied give
		/// "0,1,0,0|0,0,0,0".
		/// </summary>
		public override string SerializeStateData()
		{
			#region Array of bools
			string[] memoryDecGainArray = new string[this.NumberOfMemories];
			string[] memoryIncGainArray = new string[this.NumberOfMemories];

			int memIndexIndex = 0;
			foreach (int memIndex in _baseMemoryIndexes)
			{
				IDataLogMemoryV1 dataLogMem = GetDataLogMemory((MemoryType)memIndex);
				memoryDecGainArray[memIndexIndex] = dataLogMem.DecreaseGainRecommendationHasBeenApplied ? TRUE_STRING : FALSE_STRING;
				memoryIncGainArray[memIndexIndex] = dataLogMem.IncreaseGainRecommendationHasBeenApplied ? TRUE_STRING : FALSE_STRING;
				memIndexIndex++;
			}

			string memoryDecGainString = string.Join(",", memoryDecGainArray);
			string memoryIncGainString = string.Join(",", memoryIncGainArray);
			string serializedState = memoryDecGainString + "|" + memoryIncGainString;
			#endregion
			return serializedState;
		}

		/// <summary>
		/// Same flags as SerializeStateData, but keyed by the real memory index instead of by
		/// position.
		/// </summary>
		public override DataLogState GetStateData()
		{
			var state = new DataLogState();
            foreach (int memIndex in _baseMemoryIndexes)
			{
				var dataLogMem = GetDataLogMemory((MemoryType)memIndex);
                state.Add(memIndex, dataLogMem.DecreaseGainRecommendationHasBeenApplied, dataLogMem.IncreaseGainRecommendationHasBeenApplied);
			}
			return state;
		}

		/// <summary>
		/// Inverse of GetStateData: each base memory's two flags are taken from state by memory
		/// index.
		/// </summary>
		public override void SetStateData(DataLogState state)
		{
            foreach (int memIndex in _baseMemoryIndexes)
			{
				var dataLogMem = GetDataLogMemory((MemoryType)memIndex);
				dataLogMem.DecreaseGainRecommendationHasBeenApplied = state.DecreaseHasBeenApplied(memIndex);
				dataLogMem.IncreaseGainRecommendationHasBeenApplied = state.IncreaseHasBeenApplied(memIndex);
			}
		}

		/// <summary>
		/// Inverse of SerializeStateData: the i-th value in each half belongs to the i-th entry of
		/// _baseMemoryIndexes, not to memory index i.
		/// </summary>
		public override void DeserializeStateData(string serializedState)
		{
			string[] memDownArray;
			string[] memUpArray;

			// An empty string stands for four memories with every flag cleared.
			if (serializedState == string.Empty)
			{
				memDownArray = new[] {"0", "0", "0", "0"};
				memUpArray = new[] {"0", "0", "0", "0"};
			}
			else
			{
				// The text before '|' holds the decrease flags and the text after it the increase
				// flags.
				string[] arrays = serializedState.Split('|');
				memDownArray = arrays[0].Split(',');
				memUpArray = arrays[1].Split(',');
			}

			#region Set booleans to internal dictionary
			int memIndexIndex = 0;
            foreach (int memIndex in _baseMemoryIndexes)
			{
				IDataLogMemoryV1 dataLogMem = GetDataLogMemory((MemoryType)memIndex);
				dataLogMem.DecreaseGainRecommendationHasBeenApplied = memDownArray[memIndexIndex] == TRUE_STRING;
				dataLogMem.IncreaseGainRecommendationHasBeenApplied = memUpArray[memIndexIndex] == TRUE_STRING;
				memIndexIndex++;
			}
			#endregion
		}

        #region Helper Methods
        /// <summary>
        /// Turns a fraction into a whole percent, rounding half away from zero, so 0.125 gives 12.5
        /// and then 13; the result is 0 until enough data is logged.
        /// </summary>
        public int GetMemoryPercentageValue(MemoryType memoryType)
        {
            double memoryPercentage = m_memoryPercentage[memoryType];
            if (!SufficientDataLogged())
                memoryPercentage = 0;
            int memoryPercentageValue = Convert.ToInt32(Math.Round(memoryPercentage * 100, MidpointRounding.AwayFromZero));
            return memoryPercentageValue;
        }

        /// <summary>
        /// True once at least one hour has been logged since the reset; 59 minutes still counts as
        /// insufficient, so every gated property reports zero.
        /// </summary>
        public bool SufficientDataLogged()
        {
            bool sufficientDataLogged = false;
            if (m_timeSpan.TotalHours >= 1)
                sufficientDataLogged = true;
            return sufficientDataLogged;
        }
        #endregion

        #region lazy computation
        /// <summary>
        /// Hook for subclasses that compute lazily; empty here.
        /// </summary>
        public virtual void RecalculateStatistics()
		{
			// for lazy style calculations
		}
        #endregion

        #region Readonly properties
        public TimeSpan AidActiveTime
        {
            get
            {
                return m_aidActiveTime;
            }
        }
        public TimeSpan TimeSpan
        {
            get
            {
                return m_timeSpan;
            }
        }
        public DateTime StartDate
        {
            get
            {
                return m_startDate;
            }
        }
        public DateTime EndDate
        {
            get
            {
                return m_endDate;
            }
        }
        public int BatteryCount
        {
            get
            {
                // Gated like the other statistics, although the raw count is still used by the
                // formatted battery strings.
                if (!SufficientDataLogged())
                    return 0;
                return m_batteryCount;
            }
        }

        public TimeSpan TimePerBatteryComplete
        {
            get
            {
                return GetTimeSpanBasedOnDataAmountLogged(m_timePerBatteryComplete);
            }
        }

        /// <summary>
        /// Checks run in order: rechargeable text first, then "N hours" only when the battery count
        /// is at least 4 and the rounded hours are positive, otherwise the none text. For example,
        /// 2.5 h rounds to 3. With too little data, TimePerBatteryComplete is zero, so the none
        /// text is shown.
        /// </summary>
        public string TimePerBatteryCompleteFormattedString
        {
            get
            {
                string time = AudiologyTranslator.GetString(AudiologyStringKeys.dataLogNoneString);
                if (_rechargeableBatteryHasBeenUsed)
                {
                    time = AudiologyTranslator.GetString(AudiologyStringKeys.notAvailableRecharge);
                    return time;
                }

                int timeHours = Convert.ToInt32(Math.Round(TimePerBatteryComplete.TotalHours, MidpointRounding.AwayFromZero));
                // Music report #8808 Battery life calculations
                // As we always have a battery 'in use' and one to replace, so we must not display battery life
                // until we have at least battery count of 4, so we have some 'historic' data.
                if (m_batteryCount >= 4 && timeHours > 0)
                {
                    time = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}", timeHours,
                        AudiologyTranslator.GetString(AudiologyStringKeys.hoursString));
                }

                return time;
            }
        }

        public TimeSpan TimePerBatteryRecent
        {
            get
            {
                return GetTimeSpanBasedOnDataAmountLogged(m_timePerBatteryRecent);
            }
        }

        /// <summary>
        /// Same rules as TimePerBatteryCompleteFormattedString, but built from the firmware's
        /// recent time per battery.
        /// </summary>
        public string TimePerBatteryRecentFormattedString
        {
            get
            {
                string time = AudiologyTranslator.GetString(AudiologyStringKeys.dataLogNoneString);
                if (_rechargeableBatteryHasBeenUsed)
                {
                    time = AudiologyTranslator.GetString(AudiologyStringKeys.notAvailableRecharge);
                    return time;
                }

                int timeHours = Convert.ToInt32(Math.Round(TimePerBatteryRecent.TotalHours, MidpointRounding.AwayFromZero));
                // Music report #8808 Battery life calculations
                // As we always have a battery 'in use' and one to replace, so we must not display battery life
                // until we have at least battery count of 4, so we have some 'historic' data.
                if (m_batteryCount >= 4 && timeHours > 0)
                {
                    time = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}", timeHours,
                        AudiologyTranslator.GetString(AudiologyStringKeys.hoursString));
                }

                return time;
            }
        }

        [XmlIgnore]
        public MemoryTypeDoubleCollection MemoryPercentage
        {
            // With too little data this returns a new collection with every MemoryType set to 0.0
            // and leaves the field alone; otherwise it returns the live field, so changes made by
            // callers change this object.
            get
            {
                MemoryTypeDoubleCollection mp = m_memoryPercentage;
                if (!SufficientDataLogged())
                {
                    mp = new MemoryTypeDoubleCollection();
                    foreach (MemoryType memType in Enum.GetValues(typeof(MemoryType)))
                        mp[memType] = 0.0;
                }
                return mp;
            }
        }

        public virtual TimeSpan AverageDailyUsageInHoursPerDay
        {
            get
            {
                return GetTimeSpanBasedOnDataAmountLogged(m_averageDailyUsageInHoursPerDay);
            }
        }

        /// <summary>
        /// Unlike the battery strings, zero hours still prints "0 hours"; the none text appears
        /// only for a negative rounded value.
        /// </summary>
        public virtual string AverageDailyUsageInHoursPerDayFormattedString
        {
            get
            {
                string time = AudiologyTranslator.GetString(AudiologyStringKeys.dataLogNoneString);
                int timeHours = Convert.ToInt32(Math.Round(AverageDailyUsageInHoursPerDay.TotalHours, MidpointRounding.AwayFromZero));

                if( timeHours >= 0 )
                {
                    time = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}", timeHours, AudiologyTranslator.GetString(AudiologyStringKeys.hoursString));
                }

                return time;
            }
        }

        /// <summary>
        /// Shared gate that swaps in a zero TimeSpan while SufficientDataLogged is false.
        /// </summary>
        protected TimeSpan GetTimeSpanBasedOnDataAmountLogged(TimeSpan currentTimeSpan)
        {
            TimeSpan ts = currentTimeSpan;
            if (!SufficientDataLogged())
            {
                ts = new TimeSpan(0);
            }
            return ts;
        }

        protected MemoryTypeID DataLogMemoryBlock
        {
            get
            {
                return _dataLogMemoryBlock;
            }
        }

        /// <summary>
        /// Counts the enumerable on every call, so it follows any reassignment of
        /// _baseMemoryIndexes.
        /// </summary>
        public int NumberOfMemories { get { return _baseMemoryIndexes.Count(); } }

        public int NumberOfHiddenMemories { get { return _hiddenMemoryIndexes.Count(); } }

        /// <summary>
        /// Accessor used by the ManualMemoryReductionRecommendation.
        /// </summary>
        public MaxEnvironmentGainAdaptationData MaxEnvironmentGainAdaptationData
        {
            // Returns a new object on each call with fixed limits: -20 for each environment and
            // -40 for WindNoisePdiSupported.
            get
            {
                var environmentGainAdaptationData = new MaxEnvironmentGainAdaptationData();
                environmentGainAdaptationData.MachineNoise = -20;
                environmentGainAdaptationData.NoiseManagement = -20;
                environmentGainAdaptationData.NoiseOnly = -20;
                environmentGainAdaptationData.Quiet = -20;
                environmentGainAdaptationData.WindNoise = -20;
                environmentGainAdaptationData.WindNoisePdiSupported = -40;
                return environmentGainAdaptationData;
            }
        }

        /// <summary>
        /// Note that this property is being overridden by the specific custom data logs for HIA platform.
        /// </summary>
		public virtual bool EndDateIsValid
		{
			// Base version treats every end date as valid.
			get { return true; }
		}

        /// <summary>
        /// Base version always reads false and ignores writes.
        /// </summary>
        public virtual bool ResetDataLogRecommendationHasBeenApplied
        {
            get { return false; }
            set { /* default implementation is a no-op */ }
        }
        #endregion
        #endregion

        #region Protected Load Methods
        /// <summary>
        /// Row k holds the shares for k+1 memories, and each row sums to 1.0.
        /// </summary>
        private void PopulateMemoryPercentages()
		{
            double[] m0 = {1.0, 0.0, 0.0, 0.0};
            double[] m1 = {0.75, 0.25, 0.0, 0.0};
            double[] m2 = {0.6, 0.25, 0.15, 0.0};
            double[] m3 = {.6, .2, .15, .05};

			_simulatedMemoryPercentages.Add(m0);
			_simulatedMemoryPercentages.Add(m1);
			_simulatedMemoryPercentages.Add(m2);
			_simulatedMemoryPercentages.Add(m3);
		}

		/// <summary>
		/// Fixed demo: 60 days at 14 h gives 840 logged hours. With the default life of 120 h that
		/// gives 7 batteries and 120 h per recent battery. With four memories the shares are
		/// .6/.2/.15/.05.
		/// </summary>
		protected virtual void LoadSampleData()
		{
			PopulateMemoryPercentages();

			int days = 60;
			int hoursPerDay = 14;

			m_aidActiveTime = new TimeSpan(731, 0, 0, 0);

			m_startDate = DateTime.Now.AddDays(-days);

			m_usageTime = DateTime.UtcNow - m_startDate;
			m_timeSpan = new TimeSpan(0, hoursPerDay*days, 0, 0);

		    // A zero battery life would make the division below fail, so 120 h is used by default.
		    if (m_batteryLife == 0)
                m_batteryLife = 120;

            m_batteryCount = (hoursPerDay*days) / m_batteryLife;
            m_timePerBatteryRecent = new TimeSpan(0, m_batteryLife, 0, 0);

			foreach (int memIndex in _baseMemoryIndexes)
			{
				var memType = (MemoryType) memIndex;
                // NumberOfMemories must be between 1 and 4 to pick a row.
                m_memoryPercentage[memType] = _simulatedMemoryPercentages[NumberOfMemories - 1][(int) memType];
			}
			// compute combined percentage...
            if (NumberOfMemories > 0)
                m_memoryPercentage[MemoryType.BaseMemoryCombinedIndex] = 1.0;	// all memories are 100%
		}

		/// <summary>
		/// Casts the instrument to HIAInstrument and EngineeringInstrument. For each tick value it
		/// prefers the V2 parameter (element 0 = seconds, element 1 = remainder seconds) and falls
		/// back to the V1 parameters when V2 is absent.
		/// </summary>
		protected virtual void LoadData(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument ai)
		{
			var hiaInstrument = (HIAInstrument)ai;
			var engInstrument = (EngineeringInstrument)hiaInstrument;

			_rechargeableBatteryHasBeenUsed = hiaInstrument.RechargeableBatteryHasBeenUsed;

            // analysed ticks accounts for both active and idle time (i.e. includes the time the instrument has been in the charger)
            // total ticks accounts only for active time (i.e. does not include the time the instrument has been in the charger)
            int analysedTicksHours = 0;
            // Element 0 holds seconds and is divided by 3600 and rounded half away from zero to
            // whole hours.
            if (engInstrument.FirmwareData.ParamExists(this.DataLogMemoryBlock, ParamIdentifier.hrtParameterAnalysedTicksHIAV2, 0))
                analysedTicksHours = (int)Math.Round(hiaInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.hrtParameterAnalysedTicksHIAV2, 0) / 3600, MidpointRounding.AwayFromZero);
            else
                analysedTicksHours = (int)Math.Round(hiaInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.hrt32ParameterAnalysedTicksHIAV1, 0) / 3600, MidpointRounding.AwayFromZero);

            int analysedTicksRemainderSeconds = 0;
            // Remainder seconds come from V2 element 1, or else from the separate V1 remainder
            // parameter.
            if (engInstrument.FirmwareData.ParamExists(this.DataLogMemoryBlock, ParamIdentifier.hrtParameterAnalysedTicksHIAV2, 1))
                analysedTicksRemainderSeconds = (int)Math.Round(hiaInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.hrtParameterAnalysedTicksHIAV2, 1), MidpointRounding.AwayFromZero);
            else
                analysedTicksRemainderSeconds = (int)Math.Round(hiaInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.hrt32ParameterAnalysedTicksRemainderSecondsHIAV1, 0), MidpointRounding.AwayFromZero);

            int analysedResetTicksHour = 0;
            if (engInstrument.FirmwareData.ParamExists(this.DataLogMemoryBlock, ParamIdentifier.hrtParameterAnalysedResetTicksHIAV2, 0))
                analysedResetTicksHour = (int)Math.Round(hiaInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.hrtParameterAnalysedResetTicksHIAV2, 0) / 3600, MidpointRounding.AwayFromZero);
            else
                analysedResetTicksHour = (int)Math.Round(hiaInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.hrt32ParameterAnalysedResetTicksHIAV1, 0) / 3600, MidpointRounding.AwayFromZero);

            int analysedResetTicksRemainderSeconds = 0;
            if (engInstrument.FirmwareData.ParamExists(this.DataLogMemoryBlock, ParamIdentifier.hrtParameterAnalysedResetTicksHIAV2, 1))
                analysedResetTicksRemainderSeconds = (int)Math.Round(hiaInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.hrtParameterAnalysedResetTicksHIAV2, 1), MidpointRounding.AwayFromZero);
            else
                analysedResetTicksRemainderSeconds = (int)Math.Round(hiaInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.hrt32ParameterAnalysedResetTicksRemainderSecondsHIAV1, 0), MidpointRounding.AwayFromZero);

            // The reset point starts at the firmware value and may be clamped below.
            m_aidResetTimeHours = analysedResetTicksHour;

            // The magic below is to correctly handle the rounding of the remainder seconds, example reported by customer:
            // 1 ) analysedTicksHours = 97, analysedTicksRemainderSeconds = 3539    HOURS = 97  .98305
            // 2 ) analysedResetTicksHour = 97, analysedResetTicksRemainderSeconds = 3539   RESET = 97 .983055

            if (m_aidResetTimeHours + analysedResetTicksRemainderSeconds / 3600.0 > analysedTicksHours + analysedTicksRemainderSeconds / 3600.0)
            {
                // A reset later than the active time is clamped to it, so m_timeSpan cannot go
                // negative. For example, reset 98 h 0 s against active 97 h 3539 s becomes 97 h
                // 3539 s, and the logged time is zero.
                m_aidResetTimeHours = analysedTicksHours;
                analysedResetTicksRemainderSeconds = analysedTicksRemainderSeconds;
            }

            // The TimeSpan constructor normalises the seconds: 3539 s becomes 58 min 59 s on top
            // of the hours.
            m_aidActiveTime = new TimeSpan(0, analysedTicksHours, 0, analysedTicksRemainderSeconds);
            // The seconds difference may be negative and is borrowed from the hours: 100 h 10 s
            // minus 97 h 3539 s gives 3 h − 3529 s, which is 2 h 1 min 11 s.
            m_timeSpan = new TimeSpan(0, analysedTicksHours - m_aidResetTimeHours, 0, analysedTicksRemainderSeconds - analysedResetTicksRemainderSeconds);

            IFittingMdaV1 fitmda = (IFittingMdaV1)ai.FittingMDA;
		    m_startDate = fitmda.DataLogClearedTimeInUTC;	// DateTime is now always in UTC

			// Usage runs from the data-log clear time to the current UTC time.
			m_usageTime = DateTime.UtcNow - m_startDate;

			// Battery count is always read from the V1 parameter and truncated by the int cast.
			m_batteryCount = (int)hiaInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.hrt32ParameterBatteryCountHIAV1, 0);

			// The firmware value is in seconds and is rounded to whole seconds.
			m_timePerBatteryRecent = new TimeSpan(0, 0, (int) Math.Round(hiaInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.hrt32ParameterTimePerBatteryHIAV1, 0), MidpointRounding.AwayFromZero));

            // For this one product family and style, the battery statistics are zeroed, so both
            // battery strings fall back to the none text.
            if (ai.Definition.AudiologyInstrumentConfig.ProductFamilyID == 721 && ai.Definition.AudiologyInstrumentConfig.StyleID == 17)
			{
				m_timePerBatteryRecent = TimeSpan.Zero;
                m_batteryCount = 0;
			}

			// Memory index is also the element index of the V2 ticks parameter.
			foreach (int memIndex in _baseMemoryIndexes)
			{
				m_memoryTicks[memIndex] = (int)Math.Round(hiaInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.hrtParameterTicksHIAV2, memIndex), MidpointRounding.AwayFromZero);
			}
			// compute combined percentage...
			ComputeMemoryPercentage();
        }

		/// <summary>
		/// Derives the averages from the loaded fields; neither load method calls it, so callers
		/// run it after loading. Usage under one day reports the logged hours as that day's figure;
		/// otherwise hours are divided by days, so 840 h over 60 days gives 14. Complete battery
		/// time is hours divided by the battery count, so 840 / 7 gives 120; a zero count gives 0.
		/// </summary>
		protected virtual void ComputeStatistics()
		{
			// Compute  Avg. Daily Usage: (hours / Days)
			int hoursPerDay = 0;
			if (m_usageTime.TotalDays != 0.0)
			{
				if(m_usageTime.TotalDays < 1.0)
				{
					hoursPerDay = (int) Math.Round(m_timeSpan.TotalHours, MidpointRounding.AwayFromZero);
				}
				else
				{
					hoursPerDay = (int)Math.Round(m_timeSpan.TotalHours/m_usageTime.TotalDays, MidpointRounding.AwayFromZero);
				}
			}
			m_averageDailyUsageInHoursPerDay = new TimeSpan(0,hoursPerDay,0,0);

			// Compute Time per battery in complete batteries
			int complete = 0;
			if(m_batteryCount != 0)
			{
				complete = (int)Math.Round(m_timeSpan.TotalHours / m_batteryCount, MidpointRounding.AwayFromZero);
			}
			m_timePerBatteryComplete = new TimeSpan(0, complete, 0, 0);
		}

        /// <summary>
        /// Each base memory's ticks divided by the tick total: ticks 300/100/100/0 give a total of
        /// 500 and shares 0.6/0.2/0.2/0. A zero total writes zeros instead of dividing. The four
        /// fixed memory slots are written whatever _baseMemoryIndexes holds.
        /// </summary>
        protected void ComputeMemoryPercentage()
        {
            double total = 0.0;

            foreach (int memIndex in _baseMemoryIndexes)
                total += m_memoryTicks[memIndex];

            // The 'memIndex' is unsigned byte, so (MemoryType)memIndex becomes equals to (byte)
            // In dictionary, MemoryType.BaseMemoryIndex1 is equal to MemoryType.BaseMemoryCombinedIndex, which may overwrite the value of m_memoryPercentage[MemoryType.BaseMemoryCombinedIndex]
            // So change to use literal for indexer.
            if (total == 0.0)
            {
                this.m_memoryPercentage[MemoryType.BaseMemoryIndex0] = 0;
                this.m_memoryPercentage[MemoryType.BaseMemoryIndex1] = 0;
                this.m_memoryPercentage[MemoryType.BaseMemoryIndex2] = 0;
                this.m_memoryPercentage[MemoryType.BaseMemoryIndex3] = 0;
            }
            else
            {
                this.m_memoryPercentage[MemoryType.BaseMemoryIndex0] = this.m_memoryTicks[(int)MemoryType.BaseMemoryIndex0] / total;
                this.m_memoryPercentage[MemoryType.BaseMemoryIndex1] = this.m_memoryTicks[(int)MemoryType.BaseMemoryIndex1] / total;
                this.m_memoryPercentage[MemoryType.BaseMemoryIndex2] = this.m_memoryTicks[(int)MemoryType.BaseMemoryIndex2] / total;
                this.m_memoryPercentage[MemoryType.BaseMemoryIndex3] = this.m_memoryTicks[(int)MemoryType.BaseMemoryIndex3] / total;
            }
            this.m_memoryPercentage[MemoryType.BaseMemoryCombinedIndex] = 1.0;	// all memories are 100%
        }

        /// <summary>
        /// Writes the length element first and then one "value" element per int, so
        /// DeserializeIntegerArray can size its array before reading.
        /// </summary>
        protected void SerializeIntegerArray(XmlWriter writer, string nodeName, int[] integerArray)
        {
            writer.WriteStartElement(nodeName);

            writer.WriteElementString(nodeName + ".Length", XmlConvert.ToString(integerArray.Length));

            foreach (int i in integerArray)
            {
                writer.WriteElementString("value", XmlConvert.ToString(i));
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the layout from SerializeIntegerArray: the length element (its name is not
        /// checked), exactly that many values, then the closing element.
        /// </summary>
        protected int[] DeserializeIntegerArray(XmlReader reader, string nodeName)
        {
            reader.ReadStartElement(nodeName);

            int length = XmlConvert.ToInt32(reader.ReadElementString());

            var integerArray = new int[length];

            for (int i = 0; i < integerArray.Length; i++)
            {
                integerArray[i] = XmlConvert.ToInt32(reader.ReadElementString());
            }

            reader.ReadEndElement();

            return integerArray;
        }
		#endregion
	}
    #endregion

    #region MemoryTypeInstrumentDataLogMemoryCollection

    /// <summary>
    /// MemoryType-keyed ArrayDictionary whose indexer casts each stored value to
    /// InstrumentDataLogMemoryV1; a value of any other type makes the getter throw
    /// InvalidCastException.
    /// </summary>
    public class MemoryTypeInstrumentDataLogMemoryCollection : ArrayDictionary
    {
        private static readonly Type _baseIndexType = typeof(MemoryType);
        public MemoryTypeInstrumentDataLogMemoryCollection()
            : base(_baseIndexType)
        {
        }

        private Type BaseIndexType
        {
            get { return _baseIndexType; }
        }

        public InstrumentDataLogMemoryV1 this[MemoryType index]
        {
            get
            {
                return (InstrumentDataLogMemoryV1)(base[index]);
            }
            set
            {
                // Writes go through the base Add, so assigning to the indexer is the same as
                // calling Add for that key.
                base.Add(index, value);
            }
        }
    }

    #endregion
}
