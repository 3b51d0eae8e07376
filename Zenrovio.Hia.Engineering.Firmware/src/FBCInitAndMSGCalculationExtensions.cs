namespace Zenrovio.Hia.Engineering.Firmware
{
    public static class FBCInitAndMSGCalculationExtensions
    {
        /// <summary>
        /// Generates FBC Init and MSG curves and filters, including NLMS and return success based on validity.
        /// </summary>
        /// <param name="calculation">.NET wrapper used to call C code passed in as "this"</param>
        /// <param name="maxStableGainInputData">Data object containing the relevant MSG and FBC init inputs</param>
        /// <param name="diagnosticsData">Diagnostics data used for FBCInit, contains impulse response and LF digital gain</param>
        /// <returns>Maxstable gain ouputs. This object contains all generated curves, filters, and bulk delay.</returns>
        public static MaxStableGainResults GenerateCurvesFiltersAndBulkDelay(this IFBCInitAndMSGCalculation calculation, MaxStableGainInputs maxStableGainInputData, FBCDiagnosticData diagnosticsData)
        {
            // LimitFeedbackOnCurve is taken from the wrapper, so callers do not pass it. The
            // inputs and diagnostics objects are passed through unchanged.
            return calculation.FBCInitAndMSGCalculator.GenerateCurvesFiltersAndBulkDelay(calculation.LimitFeedbackOnCurve,
                                                                                               maxStableGainInputData, diagnosticsData);
        }
    }
}
