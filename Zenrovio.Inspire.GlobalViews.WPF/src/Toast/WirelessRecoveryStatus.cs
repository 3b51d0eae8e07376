namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    /// <summary>
    /// Possible recovery (SHARC reset) states.
    /// </summary>
    public enum WirelessRecoveryStatus
    {
        /// <summary>
        /// No recovery applies (inactive state).
        /// </summary>
        NotInRecovery,

        /// <summary>
        /// SHARC Recovery (Reset ASIC) attempt (visual burn in chip settings split second).
        /// </summary>
        SharcRecovery,

        /// <summary>
        /// First attempt at a recovery.
        /// </summary>
        FirstTry,

        /// <summary>
        /// Both recovery attempts failed.
        /// </summary>
        Failed,

        /// <summary>
        /// Recovery was successful.
        /// </summary>
        Successful
    }
}
