namespace Zenrovio.Hia.Engineering.Firmware
{
    public static class MaxStableGainCalculationsExtensions
    {
        /// <summary>
        /// Generates all applicable curves and time domain filters using the provided LimitFeedbackOnCurve flag.
        /// </summary>
        /// <param name="msgCalculations">.NET wrapper used to call C code passed in as "this"</param>
        /// <param name="timeDomainFilters">Time domain filters used to derive impulse response and perform FBC calculations.</param>
        /// <param name="calReceiverLinearity">Receiver linearity used in conjunction with 80dB calc. Null if pass 3 is desired</param>
        public static MaxStableGainResults GenerateCurvesFiltersAndBulkDelay(this IMaxStableGainCalculations msgCalculations, double[][] timeDomainFilters, double[] calReceiverLinearity)
        {
            // LimitFeedbackOnCurve is taken from the wrapper, so callers do not pass it.
            // calReceiverLinearity is passed through unchanged, including null.
            return msgCalculations.MaxStableGainCalculator.GenerateCurvesFiltersAndBulkDelay(msgCalculations.LimitFeedbackOnCurve,
                                                                                                  timeDomainFilters,
                                                                                                  calReceiverLinearity);
        }
    }
}
