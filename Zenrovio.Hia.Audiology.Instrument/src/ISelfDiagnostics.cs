/*
 * Exposes an instrument's self-diagnostics results: whether a baseline was attempted or captured,
 * an int failure code, the completed and passed states, percent-good figures per part, a user run
 * count, and flags for the session, aid data and a running baseline task. It also has its own
 * string Serialize and DeserializeInto pair next to the IGpbSerializable contract, and a call to
 * refresh the data.
 */
using Zenrovio.Framework.Serialization;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Provides properties and methods for testing the integrity of the signal routing on hearing instruments.
    /// </summary>
    public interface ISelfDiagnostics : IGpbSerializable
    {


        #region Domain Members
        bool BaselineAttempted { get; }
        bool BaselineCaptured { get; }
        int BaselineFailureReason { get; }
        DiagnosticsCompletedState DiagnosticsCompletedState { get; set; }
        bool DiagnosticsPassed { get; }
        bool HeartRateSensorIsGood { get; }
        int CircuitPercentGood { get; }
        int ReceiverPercentGood { get; }
        int OmniMicPercentGood { get; }
        int DirMicPercentGood { get; }
        int NumberOfUserRuns { get; }
        bool DataReadFromLiveAid { get; }
        bool UseSessionFlag { get; set; }
        bool UseAidDataFlag { get; set; }
        bool RunningBaselineTaskFlag { get; set; }
        #endregion

        #region Methods
        string Serialize();
        void DeserializeInto(string serializedData);
        void RefreshSelfDiagnosticData();
        #endregion

    }
}
