namespace Zenrovio.Hia.Engineering.Firmware.Interfaces
{
    /// <summary>
    /// Initializes feedback cancellation and calculates max stable gain.
    /// </summary>
    public interface IFBCInitAndMSGCalculator
    {
        /// <summary>
        /// Generates curves, filters and bulk delay from the supplied max stable gain inputs.
        /// </summary>
        /// <param name="limitFeedbackOnCurve">Whether the feedback curve is limited to known-stable levels.</param>
        /// <param name="maxStableGainInputData">Inputs to the calculation.</param>
        /// <param name="diagnosticsData">Diagnostic data for the calculation.</param>
        /// <returns>Newly generated values to use in Max Stable Gain calculations</returns>
        MaxStableGainResults GenerateCurvesFiltersAndBulkDelay(bool limitFeedbackOnCurve, MaxStableGainInputs maxStableGainInputData, FBCDiagnosticData diagnosticsData);
    }
}
