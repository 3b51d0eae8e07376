namespace Zenrovio.Inspire.FittingViews.WPF.CrosDemoMode
{
    /// <summary>
    /// Why CROS demo mode could not start; None means there is no failure.
    /// </summary>
    public enum CrosDemoModeFailureType
    {
        /// <summary>
        /// Not in a failure state.
        /// </summary>
        None,
        /// <summary>
        /// Did not initialize correctly.
        /// </summary>
        DidNotInit_DisconnectedDevice,
        /// <summary>
        /// Programmer reported error.
        /// </summary>
        ProgrammerFailure,
        /// <summary>
        /// Unknown failure mode.
        /// </summary>
        Unknown
    }
}
