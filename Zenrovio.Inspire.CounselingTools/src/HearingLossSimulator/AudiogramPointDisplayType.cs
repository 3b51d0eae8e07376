namespace Zenrovio.Inspire.CounselingTools.HearingLossSimulator
{
    /// <summary>
    /// Enum for the audiogram point display type. For use in the Xaml
    /// </summary>
    public enum AudiogramPointDisplayType
    {
        /// <summary>
        /// How an audiogram point is drawn; referenced from XAML.
        /// </summary>
        Normal,
        NoResponse,
        None,
    }
}
