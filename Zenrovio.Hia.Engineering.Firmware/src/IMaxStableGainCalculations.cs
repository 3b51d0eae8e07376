namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Configuration options for max stable gain calculations.
    /// </summary>
    public interface IMaxStableGainCalculations
    {
        /// <summary>
        /// When set to true, the generated feedback curve will be limited so it does not fall
        /// below theoretically known-stable levels.  This helps prevent negative gain at higher
        /// frequencies with poorly modeled receiver response and helps prevent squealing when
        /// inserting Transparent HAs in quiet environments.
        /// </summary>
        bool LimitFeedbackOnCurve { get; set; }

        /// <summary>
        /// Implementation of calculations needed to generate max stable gain output.
        /// </summary>
        Interfaces.IMaxStableGainCalculator MaxStableGainCalculator { get; }
    }
}
