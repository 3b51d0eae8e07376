namespace Zenrovio.Hia.Engineering.Firmware.Interfaces
{
	/// <summary>
	/// Computes max stable gain outputs from the receiver linearity and time domain filter data.
	/// Whether the feedback curve is limited is chosen by limitFeedbackOnCurve.
	/// </summary>
	public interface IMaxStableGainCalculator
	{
        /// <summary>
        /// Generates curves, filters and bulk delay based on 2CC receiver response data
        /// and time domain filter.
        /// </summary>
        /// <param name="timeDomainFilters">Time domain filters</param>
        /// <param name="calReceiverLinearity">calReceiverLinearity</param>
        /// <returns>Newly generated values to use in Max Stable Gain calculations</returns>
        MaxStableGainResults GenerateCurvesFiltersAndBulkDelay(bool limitFeedbackOnCurve, double[][] timeDomainFilters, double[] calReceiverLinearity);
	}
}
