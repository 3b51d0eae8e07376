namespace BLE.NoahLinkWireless2
{
    /// <summary>
    /// Different states the programmer can be in for hearing aid finding
    /// and fitting
    /// </summary>
    public enum FittingState
    {
        /// <summary>
        /// Programmer is not searching for or fitting hearing aids.
        /// </summary>
        NotInFitting,
        Discovery,
        InFittingIdle,
        InFittingActive,
        Error
    }
}
