namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// An enumeration to represent the current state of the instrument.
    /// </summary>
    public enum InstrumentIconState
    {
        /// <summary>
        ///  NotConnected.
        /// </summary>
        NotConnected,

        /// <summary>
        /// Connected (but not ready).
        /// </summary>
        Connected,

        /// <summary>
        /// Connected and Ready.
        /// </summary>
        ReadyToFit,
        
        /// <summary>
        /// Fitting.
        /// </summary>
        Fitting,

        /// <summary>
        /// Reading.
        /// </summary>
        ReadingInProgress,

        /// <summary>
        /// Programming.
        /// </summary>
        ProgrammingInProgress,

        /// <summary>
        /// Something is wrong.
        /// </summary>
        Error,

        /// <summary>
        /// Unknown state.
        /// </summary>
        Unknown,

        /// <summary>
        /// Wireless Recovery.
        /// </summary>
        WirelessRecovery,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        OtherDevice
    }
}
