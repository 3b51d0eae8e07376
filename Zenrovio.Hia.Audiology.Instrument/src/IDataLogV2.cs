/*
 * Extends the version-one data log with usage counters exposed as doubles. Daily averages cover
 * sweep, tap and DTMF volume, memory, mute and wake events. Totals cover T2 programming-session
 * steps and output, gain, low- and high-frequency and occlusion control changes.
 */
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IDataLogV2 : IDataLogV1
    {
        //Daily Average Total counts:
        double AvgDailySweepUpCount { get; }
        double AvgDailySweepDownCount { get; }
        double AvgDailyTapCount { get; }
        double AvgDailyDTMFVolumeUpCount { get; }
        double AvgDailyDTMFVolumeDownCount { get; }
        double AvgDailyDTMFMemoryUpCount { get; }
        double AvgDailyDTMFMemoryDownCount { get; }
        double AvgDailyDTMFMuteUnmuteCount { get; }
        double AvgDailyDTMFWakeCount { get; }

        //Total counts:
        double T2StartProgrammingCount { get; }
        double T2SaveProgrammingCount { get; }
        double T2EndProgrammingCount { get; }
        double T2DiscardChangesCount { get; }
        double T2IncreaseOutputCount { get; }
        double T2DecreaseOutputCount { get; }
        double T2GainIncreaseCount { get; }
        double T2GainDecreaseCount { get; }
        double T2LowFreqDecreaseCount { get; }
        double T2LowFreqIncreaseCount { get; }
        double T2HighFreqDecreaseCount { get; }
        double T2HighFreqIncreaseCount { get; }
        double T2OcclusionControlDecreaseCount { get; }
        double T2OcclusionControlIncreaseCount { get; }
        /// <summary>
        /// Counts self-check diagnostics started through T2, held as a double like the other
        /// totals.
        /// </summary>
        double T2InitiatedSelfCheckDiagnostics { get; }

    }
}
