namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    /// <summary>
    /// Enumeration of the modes for setting up a 
    /// communication scenario.
    /// </summary>
    public enum FittingType
    {
        /// <summary>
        /// No explicit values, so the order defines the numbers and FirmwareUpgrade is the default.
        /// </summary>
        FirmwareUpgrade,
        AutoPath,
        QuickConnect,
        ReceiverUpgrade,
        TestHearingAid,
        NewFitting
    }
}
