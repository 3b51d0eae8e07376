using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    public interface ISubjectiveSpaceCalibrationService
    {
        /// <summary>
        /// Start the Subjective Space Calibration Service.
        /// </summary>
        void StartRealTime( SubjectiveSpaceRealTimeMode realTimeMode );

        /// <summary>
        /// Calls the underlying implementation to stop fetching data.
        /// </summary>
        void StopRealTime();

        /// <summary>
        /// Data available event.
        /// </summary>
        event EventHandler RealTimeDataAvailable;

        /// <summary>
        /// Gives the last input level reported for one side, so it is read after
        /// RealTimeDataAvailable rather than from the event arguments.
        /// </summary>
        double GetLastReportedInputLevel(Side side);
        bool IsFittingSimulated { get; }
    }

    /// <summary>
    /// Chooses how real-time data is fetched: before the space starts, or while it is active.
    /// </summary>
    public enum SubjectiveSpaceRealTimeMode
    {
        BeforeSpaceStarted,
        SpaceActive
    }
}
