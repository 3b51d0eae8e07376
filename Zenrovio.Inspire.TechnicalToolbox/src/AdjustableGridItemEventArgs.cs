namespace Zenrovio.Inspire.TechnicalToolbox
{
    /// <summary>
    /// Values representing different types of changes that can occur on an adjustment.
    /// </summary>
    public enum AdjustmentChangeType
    {
        /// <summary>
        /// The adjustment position has been changed (slider slid).
        /// </summary>
        Position,
        
        /// <summary>
        /// The adjustment's performance string has been changed.
        /// </summary>
        PerformanceString,

        /// <summary>
        /// The adjustment has been enabled or disabled.
        /// </summary>
        Enabled,

        /// <summary>
        /// The adjustment has a taper that has been changed.
        /// </summary>
        Taper
    }

    /// <summary>
    /// A delegate intended to handle changes on data bound adjustments.
    /// </summary>
    /// <param name="sender">The object on which the event occurred.</param>
    /// <param name="e">Data about the event that occurred.</param>
    public delegate void DataBoundAdjustmentChangedEventHandler(object sender, DataBoundAdjustmentChangedEventArgs e);
}
