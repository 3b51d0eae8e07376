namespace Zenrovio.Inspire.Main.Directors
{
    /// <summary>
    /// An enumeration for the FittingDirector types.
    /// </summary>
    public enum FittingDirectorType
    {
        /// <summary>
        /// Data Logging (originally derived from Windows.Forms.UserControl).
        /// </summary>
        DataLoggingNonWpf,

        /// <summary>
        /// Data Logging (Windows Presentation Foundation).
        /// </summary>
        DataLoggingWpf,

        /// <summary>
        /// Fitting with graphs (using GraphMechanicalView for display) (originally derived from Windows.Forms.UserControl).
        /// </summary>
        FittingWithGraphs,

        /// <summary>
        /// Fitting with graphs (using GraphMechanicalView for display) Windows Presentation.
        /// </summary>
        FittingWithGraphsWpf,

        /// <summary>
        /// Describes other supported Directors that don't deal with main FittingPanels.
        /// </summary>
        Other
    }
}
