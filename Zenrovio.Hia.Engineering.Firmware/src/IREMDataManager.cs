using System;

namespace Zenrovio.Hia.Engineering.Firmware
{
	/// <summary>
	/// Holds real-ear measurement data, including the 2cc reference, the measured response and the
	/// RECD, together with the test counters and the stimulus settings.
	/// </summary>
	public interface IREMDataManager
	{
        /// <summary>
        /// Gets the Reference2cc
        /// </summary>
        double[] Reference2cc { get; }

        /// <summary>
        /// Sets the CalOverride2cc
        /// </summary>
        double[] CalOverride2cc { set; }

        /// <summary>
        /// Gets the REMresponse
        /// </summary>
        double[] REMResponse { get; }

        /// <summary>
        /// Gets the MeasuredRECD
        /// </summary>
        double[] Measured_RECD { get; }

        /// <summary>
        /// Flags if the Reference2cc is available.
        /// </summary>
        bool Reference2ccAvailable { get; }

        /// <summary>
        /// Flags if the REMResponse is available.
        /// </summary>
        bool REMResponseAvailable { get; }

        /// <summary>
        /// Flags if the Measured_RECD is available.
        /// </summary>
        bool RECDAvailable { get; }

        /// <summary>
        /// The output and input waveforms are the data that CalcSpectrum and TestSpectrum operate
        /// on. The Available flags report which curves have been produced.
        /// </summary>
        double[] OutputWave { get; set; }

        double[] InputWave { get; set; }

        /// <summary>
        /// The frequency points that the REM curves are reported at.
        /// </summary>
        int[] Frequencies { get; }

        int SampleFrequency { get; }

        /// <summary>
        /// Counts of tests run. Presumably passed plus failed should add up to total, but the
        /// setters do not enforce this.
        /// </summary>
        int TotalTestCount { get; set; }

        int FailedTestCount { get; set; }

        int PassedTestCount { get; set; }

        REMTolerance REMTolerance { get; set; }

        REMCorrection REMCorrection { get; set; }

        REMCorrectionType REMCorrectionType { get; set; }

        /// <summary>
        /// This property holds an int and not the REMResponseQuality enum, so values outside the
        /// enum members are not rejected here.
        /// </summary>
        int REMResponseQuality { get; set; }

        double ScaleFactor { get; set; }

        double OutputLevel { get; set; }

        int StyleCode { get; set; }

        int WaveformLength { get;  }

		int Iterations { get; set; }

		string Stimulus { get; set; }

		/// <summary>
		/// Computes the response spectrum from the captured waveforms.
		/// </summary>
		void CalcSpectrum();

        /// <summary>
        /// Computes the RECD from the measured data.
        /// </summary>
        void CalcRECD();

        /// <summary>
        /// Evaluates the spectrum against REMTolerance and returns the result as an int.
        /// </summary>
        int TestSpectrum();

        /// <summary>
        /// Loads the calibration values from either a settings collection or a parameter collection
        /// read through the parameter values object.
        /// </summary>
        void InitFromCalData(IParameterSettings settings);
        void InitFromCalData(Interfaces.IParameterCollection paramCollection, Memory.MemoryTypeID memType,
                             Interfaces.IParameterValues paramValues);

        /// <summary>
        /// Writes the current REM data back into the calibration parameters. It has the same two
        /// overloads as InitFromCalData.
        /// </summary>
        void UpdateCalData(IParameterSettings settings);
        void UpdateCalData(Interfaces.IParameterCollection paramCollection, Memory.MemoryTypeID memType,
                           Interfaces.IParameterValues paramValues);

        /// <summary>
        /// Replaces the measured RECD with the supplied curve. The curve and the frequencies are
        /// expected to have matching lengths.
        /// </summary>
        void ReplaceMeasured_RECD(double[] Measured_RECD, int[] frequencies);

        /// <summary>
        /// Discards the measured RECD, after which RECDAvailable should read false.
        /// </summary>
        void ClearMeasured_RECD();

        /// <summary>
        /// Forces a REMResponseQuality and REMResponseAvailability value.
        /// </summary>
        /// <param name="desiredResponseQuality">Null if no change to response quality, otherwise the desired response quality</param>
        /// <param name="curvesAvailable">Null if no change to responses availability, otherwise whether to force all curves as available or not.</param>
        void ForceResponseQualityAndAvailability(int? desiredResponseQuality, bool? curvesAvailable);
	}
}
