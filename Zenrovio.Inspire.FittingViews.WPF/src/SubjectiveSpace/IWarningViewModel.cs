namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    /// <summary>
    /// Represents the behavior of a warning dialog view model
    /// </summary>
    public interface IWarningViewModel
    {
        /// <summary>
        /// Whether the user cancelled the warning
        /// </summary>
        bool Cancel { get; set; }

        /// <summary>
        /// The title of the warning
        /// </summary>
        string TitleMessage { get; }

        /// <summary>
        /// The main message of the warning
        /// </summary>
        string MainMessage { get; }

        /// <summary>
        /// The text of the OK button
        /// </summary>
        string OKButtonText { get; }

        /// <summary>
        /// The text of the cancel button
        /// </summary>
        string CancelButtonText { get; }
    }
}
