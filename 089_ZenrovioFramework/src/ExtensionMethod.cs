namespace Zenrovio.Framework
{
    /// <summary>
    /// This enum defines the different ExtensionMethods that are supported by the
    /// framework.
    /// </summary>
    public enum ExtensionMethod
    {
        /// <summary>
        /// No equivalent value				
        /// </summary>
        HorizontalExtension = 0,

        /// <summary>
        /// No equivalent value				
        /// </summary>
        ExtrapolateEndPoints = 1,

        /// <summary>
        /// No equivalent value				
        /// </summary>
        ExtrapolateEndPointsWithLimits = 2,
    }
}
