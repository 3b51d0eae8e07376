namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    /// <summary>
    /// Identifies which speech test value a text box edits.
    /// </summary>
    public enum SpeechType
    {
        /// <summary>
        /// The value of each member's Tag chooses which view model property a text box writes and
        /// clears.
        /// </summary>
        MclLeft,
        MclRight,
        MclBinLeft,
        MclBinRight,
        UclLeft,
        UclRight,
        UclBinLeft,
        UclBinRight,
        SrtLeft,
        SrtRight,
        SrtBin,
        WrLeft,
        WrRight,
        WrBin,
        WrPresentationLevelLeft,
        WrPresentationLevelRight,
        WrPresentationLevelBinLeft,
        WrPresentationLevelBinRight
    }
}
