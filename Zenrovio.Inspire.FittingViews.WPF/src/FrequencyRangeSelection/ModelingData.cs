namespace Zenrovio.Inspire.FittingViews.WPF.FrequencyRangeSelection
{
    /// <summary>
    /// Packages up data to be passed between the sound visualizer and the modeling grids.
    /// </summary>
    public class ModelingData
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="isMaxedOut"></param>
        /// <param name="formatString"></param>
        /// <param name="isMemoryEnabled"></param>
        /// <param name="inOclPlusZone"></param>
        public ModelingData(double value, bool isMaxedOut, string formatString, bool isMemoryEnabled, bool inOclPlusZone = false)
        {
            // Value, FormatString and IsMemoryEnabled are fixed after construction; IsMaxedOut and
            // InOCLPlusZone can still be changed.
            Value = value;
            IsMaxedOut = isMaxedOut;
            FormatString = formatString;
            IsMemoryEnabled = isMemoryEnabled;
            InOCLPlusZone = inOclPlusZone;
        }

        /// <summary>
        /// The value being passed.
        /// </summary>
        public double Value { get; private set; }
        /// <summary>
        /// Used to indicate that the value has 'maxed out' and can't exceed a certain value.
        /// </summary>
        public bool IsMaxedOut { get; set; }
        /// <summary>
        /// The format string that should be used to display the value
        /// </summary>
        public string FormatString { get; private set; }
        /// <summary>
        /// Set to true to display a popup when this ModelingData is activated.
        /// </summary>
        public bool IsMemoryEnabled { get; private set; }

        /// <summary>
        /// Gets/sets whether the value of the ModelingData is in the OCLP (dashed) zone
        /// </summary>
        public bool InOCLPlusZone { get; set; }
    }
}
