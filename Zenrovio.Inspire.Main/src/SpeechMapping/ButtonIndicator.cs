using System;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
    /// <summary>
    /// Indicators for which speech mapping wizard buttons there are
    /// </summary>
    [Flags]
    public enum ButtonIndicator
    {
        /// <summary>
        /// No buttons
        /// </summary>
        NoButtons = 0,

        /// <summary>
        /// Next button (had been used for previous too)
        /// </summary>
        Next = 1,

        /// <summary>
        /// Close button
        /// </summary>
        Close = 2,

        /// <summary>
        /// Retry button
        /// </summary>
        Retry = 4,

        /// <summary>
        /// Cancel button
        /// </summary>
        Cancel = 8,

        /// <summary>
        /// Recapture button
        /// </summary>
        Recapture = 0x10,

        /// <summary>
        /// SoundCalibration button - GC only
        /// </summary>
        SoundCalibration = 0x20,

        /// <summary>
        /// Patient Calibration button
        /// </summary>
        PatientCalibration = 0x40,

        /// <summary>
        /// All buttons
        /// </summary>
        AllButtons = Next | Close | Retry | Cancel | Recapture | SoundCalibration | PatientCalibration
    }

    /// <summary>
    /// the state of the calibration used in the inspectors
    /// </summary>
    internal enum CalibrationProgressMode
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown,

        /// <summary>
        /// Initial Wait
        /// </summary>
        InitialWait,

        /// <summary>
        /// In Progress
        /// </summary>
        InProgress,

        /// <summary>
        /// Cancelled
        /// </summary>
        Cancelled
    }

    /// <summary>
    /// If DiscoverInputLevelsReason.ValidDiscovery, then all is well. 
    /// Otherwise, it was NOT a valid discovery for the specified reason.
    /// </summary>
    public enum DiscoveredInputLevelsReason
    {
        /// <summary>
        /// No errors, all is well.
        /// </summary>
        ValidDiscovery,

        /// <summary>
        /// discovered input levels were listed out of order.
        /// </summary>
        NonLinearProgression
    }

    /// <summary>
    /// Progress of a gather. Done, Logged and Cancelled end a gather; Logged is used by GC only.
    /// Unknown, the default value 0, stands for a gather that has not been set.
    /// </summary>
    public enum GatherState
    {
        /// <summary>
        /// Unknown state
        /// </summary>
        Unknown,

        /// <summary>
        /// In progress
        /// </summary>
        InProgress,

        /// <summary>
        /// Done
        /// </summary>
        Done,

        /// <summary>
        /// logged state (GC only)
        /// </summary>
        Logged,

        /// <summary>
        /// Cancelled
        /// </summary>
        Cancelled
    }
}
