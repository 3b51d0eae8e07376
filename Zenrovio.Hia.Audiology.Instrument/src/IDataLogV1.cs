using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// This interface defines the methods and properties for the original 
    /// data logging ("V1") structure.  All methods should take into account 
    /// the show state of each Memory.  Nothing should be applied for the 
    /// hidden memories at this level. 
    /// </summary>
    public interface IDataLogV1 : IDataLog
    {
        /// <summary>
        /// Per-memory results; hidden memories are not to be included, as the summary above
        /// requires.
        /// </summary>
        IDataLogMemoryV1 GetDataLogMemory(MemoryType memoryType);
        int GetMemoryPercentageValue(MemoryType memoryType);
        TimeSpan AidActiveTime {  get; }
        /// <summary>
        /// The total span between StartDate and EndDate, which can differ from AidActiveTime.
        /// </summary>
        TimeSpan TimeSpan { get; }
        DateTime StartDate { get; }
        DateTime EndDate { get; }
        int BatteryCount { get; }
        /// <summary>
        /// "Complete" and "Recent" are two separate battery life estimates, each with a matching
        /// display string.
        /// </summary>
        TimeSpan TimePerBatteryComplete { get; }
        string TimePerBatteryCompleteFormattedString { get; }
        TimeSpan TimePerBatteryRecent {get ; }
        string TimePerBatteryRecentFormattedString { get; }
        //Percentage
        MemoryTypeDoubleCollection MemoryPercentage { get; }
        TimeSpan AverageDailyUsageInHoursPerDay { get; }
        string AverageDailyUsageInHoursPerDayFormattedString { get; }

        /// <summary>
        /// Returns the number of memories with a non-zero percent. They may
        /// still be hidden in the firmware.
        /// </summary>
        int NumberOfMemories { get; }
        /// <summary>
        /// Callers should check this before showing statistics, since a short log may not be
        /// representative.
        /// </summary>
        bool SufficientDataLogged();
        MaxEnvironmentGainAdaptationData MaxEnvironmentGainAdaptationData { get; }
        /// <summary>
        /// Recomputes the derived values after the underlying state or memory visibility changes.
        /// </summary>
        void RecalculateStatistics();
        /// <summary>
        /// EndDate should be used only when this is true.
        /// </summary>
        bool EndDateIsValid{ get ; }
        bool ResetDataLogRecommendationHasBeenApplied {get;}

    }
}
