namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// An enumerated list of Speech Banana Display modes.
    /// </summary>
    public enum SpeechBananaDisplayMode
    {
        /// <summary>
        /// None hides the speech banana, and the other two pick its scale.
        /// </summary>
        dbHL,
        dbSPL,
        None,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Full,
        // Names that Zenrovio.Inspire.Main uses.
        AddToTitleLine,
        Low,
        Outside,
    }
}
