/*
 * Keeps the automatic real-ear measurement (AutoREM) data for one fitting instrument. Measured
 * curves are smoothed onto the third-octave grid, checked against tolerance curves, and stored in
 * two places: the instrument model or target parameters, and integer arrays in the fitting MDA.
 * Each save or clear ends by raising change events and re-running a target match. Order matters
 * for the first measurement: IsMeasuredModelErrorWithinTolerance builds
 * AutoRealEarFirstMeasurementResponses, and SaveMeasuredModelError later reads and extends that
 * same tracker. SetAutoRealEarResponsesAfterSecondMeasurement then records the responses measured
 * after the new match.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using System.Globalization;
using System.Threading;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{

    public class AutoRealEarMeasurementDataManager : IAutoRealEarMeasurementDataManager
    {
        /// <summary>
        /// Everything else is reached through this instrument on each access: the audiology
        /// instrument, model and target parameters, BestFitter, Target and Side.
        /// </summary>
        private FittingInstrument _instrument;
        private IAudiologyInstrument AudiologyInstrument { get { return _instrument.Instrument; } }
        private ModelAndTargetParameters ModelAndTargetParameters { get { return _instrument.ModelAndTargetParameters; } }

        /// <summary>
        /// Holds one measurement round. It keeps the smoothed load responses under fixed labels,
        /// plus the model error curve. Dictionary.Add throws on a repeated label, so each label can
        /// be added only once per tracker.
        /// </summary>
        public class AutoRealEarMeasurementCurveTrackers
        {
            public Dictionary<string, Curve> LoadResponses = new Dictionary<string, Curve>();
            public Curve ModelError = new Curve();
        }

        public AutoRealEarMeasurementDataManager(FittingInstrument instrument)
        {
            _instrument = instrument;
        }

        /// <summary>
        /// Yields null if any link in the chain is missing. Callers read .Length without a null
        /// check.
        /// </summary>
        private int[] ThirdOctaveFrequencies
        {
            get
            {
                return AudiologyInstrument?.Model?.FrequencySetProvider?.ThirdOctaveCurveFrequencies;
            }
        }

        /// <summary>
        /// Used only as the intermediate grid in SmoothMeasuredCurve.
        /// </summary>
        private int[] ChannelCenterFrequencies
        {
            get
            {
                return AudiologyInstrument?.Model?.FrequencySetProvider?.FirmwareChannelCenterFrequencies;
            }
        }

        /// <summary>
        /// The as cast yields null when the MDA is not an IFittingMdaV6.
        /// </summary>
        private IFittingMdaV6 FittingMDA => AudiologyInstrument.FittingMDA as IFittingMdaV6;
        /// <summary>
        /// True only when the array exists and holds at least one nonzero entry. The all-zero array
        /// written by the clearing setter therefore counts as no measurement.
        /// </summary>
        public bool HasMeasuredREUG
        {
            get
            {
                return AudiologyInstrument != null && FittingMDA?.MeasuredREUG?.Any(v => v != 0) == true;
            }
        }

        public AutoRealEarMeasurementCurveTrackers AutoRealEarFirstMeasurementResponses { get; private set; }
        public AutoRealEarMeasurementCurveTrackers AutoRealEarSecondMeasurementResponses { get; private set; }

        /// <summary>
        /// The getter pairs each third-octave frequency with the stored integer at the same index,
        /// so the stored array must be at least as long as the frequency list.
        /// </summary>
        public Curve MeasuredREUG
        {
            get
            {
                Curve returnCurve = new Curve();
                int[] measuredREU = FittingMDA.MeasuredREUG;
                for (int i = 0; i < ThirdOctaveFrequencies.Length; i++)
                {
                    returnCurve.Add(ThirdOctaveFrequencies[i], measuredREU[i]);
                }
                return returnCurve;
            }
            set
            {
                // A null value clears the data by writing a fresh 21-element all-zero array, which
                // makes HasMeasuredREUG report false.
                if (value == null)
                {
                    LogMessage("Clearing the MeasuredREUG in the FittingMDA");
                    FittingMDA.MeasuredREUG = new int[21];
                    return;
                }
                LogMessage("Setting the MeasuredREUG in the FittingMDA");
                int[] values = new int[ThirdOctaveFrequencies.Length];
                for (Int32 i = 0; i < ThirdOctaveFrequencies.Length; i++)
                {
                    // Each frequency value is interpolated from the incoming curve and rounded
                    // half away from zero. For example, 2.5 becomes 3 and -2.5 becomes -3.
                    int intValue = (int)Math.Round(value.InterpolateToFrequency(ThirdOctaveFrequencies[i]), 0, MidpointRounding.AwayFromZero);
                    LogMessage("MeasuredREUG[" + i + "] = " + intValue.ToString(CultureInfo.InvariantCulture));
                    values[i] = intValue;
                }
                FittingMDA.MeasuredREUG = values;
            }
        }


        /// <summary>
        /// Reads the model's flag rather than the stored array, unlike HasMeasuredREUG.
        /// </summary>
        public bool HasMeasuredModelError
        {
            get
            {
                return AudiologyInstrument?.Model.UseAutoREMModelError == true;
            }
        }

        /// <summary>
        /// Uses the same layout and conversion rules as MeasuredREUG, but reads and writes the
        /// MDA's MeasuredModelError array.
        /// </summary>
        public Curve MeasuredModelError
        {
            get
            {
                Curve returnCurve = new Curve();
                int[] modelError = FittingMDA.MeasuredModelError;
                for (int i = 0; i < ThirdOctaveFrequencies.Length; i++)
                {
                    returnCurve.Add(ThirdOctaveFrequencies[i], modelError[i]);
                }
                return returnCurve;
            }
            set
            {
                if (value == null)
                {
                    LogMessage("Clearing the MeasuredModelError in the FittingMDA");
                    FittingMDA.MeasuredModelError = new int[21];
                    return;
                }
                LogMessage("Setting the MeasuredModelError in the FittingMDA");
                int[] values = new int[ThirdOctaveFrequencies.Length];
                for (Int32 i = 0; i < ThirdOctaveFrequencies.Length; i++)
                {
                    int intValue = (int)Math.Round(value.InterpolateToFrequency(ThirdOctaveFrequencies[i]), 0, MidpointRounding.AwayFromZero);
                    LogMessage("MeasuredModelError[" + i + "] = " + intValue.ToString(CultureInfo.InvariantCulture));
                    values[i] = intValue;
                }
                FittingMDA.MeasuredModelError = values;
            }
        }

        /// <summary>
        /// Any mode other than AutoREM throws before the parameters are touched.
        /// </summary>
        public void SetRealEarMeasurementMode(RealEarMode realEarMode)
        {
            if (realEarMode != RealEarMode.AutoREM)
            {
                throw new ArgumentOutOfRangeException("Only RealEarMode.AutoREM is supported");
            }
            ModelAndTargetParameters.RealEarMode = realEarMode;
        }

        public RealEarMode GetRealEarMeasurementMode()
        {
            return ModelAndTargetParameters.RealEarMode;
        }

        /// <summary>
        /// Re-matches all targets, using the pediatric group stored in the MDA.
        /// </summary>
        public void ExecuteTargetMatch()
        {
            _instrument.BestFitter.TargetMatchAll(FittingMDA.PediatricGroup);
        }

        /// <summary>
        /// Clears only the model's AutoREM data and notifies listeners with this instrument's side.
        /// The MDA arrays are cleared separately by ClearAutoRealEarMeasurementsFromDataManager.
        /// </summary>
        public void ClearAutoRealEarMeasurement()
        {
            LogMessage("Clearing Real Ear Measurements");
            AudiologyInstrument.Model.ClearAutoRealEarMeasurementData();
            AutoRealEarMeasurementCleared?.Invoke(this, new AutoRealEarMeasurementClearedEventArgs(_instrument.Side));
        }

        public event EventHandler<AutoRealEarMeasurementClearedEventArgs> AutoRealEarMeasurementCleared;

        /// <summary>
        /// The arrays are zeroed first, so the parameter-changed and targets-changed events, and
        /// the final target match, all see cleared data. The cast to HIAInstrument throws if the
        /// instrument is another type.
        /// </summary>
        public void ClearAutoRealEarMeasurementsFromDataManager()
        {
            MeasuredREUG = null;
            MeasuredModelError = null;
            ((HIAInstrument)AudiologyInstrument).FireParameterDataChanged();
            _instrument.ForceTargetsChangedEvent();
            LogMessage("Executing Target Match after clearing AutoREM data");
            ExecuteTargetMatch();
        }

        /// <summary>
        /// Both curves are smoothed or converted to rounded third-octave values and compared only
        /// from 500 Hz to 4000 Hz. A missing tolerance curve passes. For example, an average of 10,
        /// a measured value of 4 and a tolerance of 5 give 6 &gt; 5, so the result is false.
        /// </summary>
        public bool IsReugWithinTolerance(Curve measuredValues)
        {
            Curve measured = ConvertCurveToThirdOctaveFrequency(SmoothMeasuredCurve(measuredValues));

            Curve reugCurve = ConvertCurveToThirdOctaveFrequency(AudiologyInstrument.Model.GetAverageReugCurve());

            Curve tolerance = new CurveData().GetREUGToleranceCurveForAutoRem();
            if (tolerance == null) { return true; }

            // These values act as keys into the converted curves, so each one must be on the
            // third-octave grid.
            int[] fiveHundredHzAndUp = new[] { 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000 };
            foreach (int frequency in fiveHundredHzAndUp)
            {
                if (Math.Abs(reugCurve[frequency] - measured[frequency]) > tolerance[frequency])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The smoothed curve is stored in the target parameters as the AutoREM REUG, and a clone
        /// is stored in the MDA as rounded integers. The mode is then set and targets are
        /// re-matched against the new REUG.
        /// </summary>
        public void SaveReug(Curve measuredValues)
        {
            Curve measured = ConvertCurveToThirdOctaveFrequency(SmoothMeasuredCurve(measuredValues));

            // Save the measured curve as the REUG
            ModelAndTargetParameters.SetREUGData(measured, Acoustic_Transform_Procedures.AutoREM);
            LogMessage("Saving REUG Curve in instrument");
            MeasuredREUG = measured.CloneCurve();
            SetRealEarMeasurementMode(RealEarMode.AutoREM);
            LogMessage("Executing Target match after calculating REUG");
            ExecuteTargetMatch();
        }

        /// <summary>
        /// Does nothing when the model has no model error. Otherwise it removes the error, notifies
        /// listeners and re-matches so the next aided step starts from the unadjusted model.
        /// </summary>
        public void ClearMeasuredModelError()
        {
            if (AudiologyInstrument.Model.AutoRealEarModelError != null)
            {
                AudiologyInstrument.Model.SetAutoRealEarModelError(null);
                SetRealEarMeasurementMode(RealEarMode.AutoREM);
                LogMessage("Cleared Calculated Error on Model");
                _instrument.ForceModelAndTargetsChangedEvent();
                LogMessage("Executing Target Match before re-running Aided-Step - Clear Prior Adjustment");
                ExecuteTargetMatch();
            }
        }

        /// <summary>
        /// Each call replaces the first-measurement tracker, even if it later throws. An Average
        /// response is required. The target is either the one passed in or the instrument's average
        /// target, converted to the third-octave grid. The error is measured minus target, so 30
        /// measured against 25 predicted gives 5.
        /// </summary>
        public bool IsMeasuredModelErrorWithinTolerance(IDictionary<InputLevel, SortedList<int, double>> measuredResponse, Curve averageTargetCurve = null)
        {
            // For Calculating Model Error we only need the average Ref-Measurement level - the average 65dB SPL Input.
            AutoRealEarFirstMeasurementResponses = new AutoRealEarMeasurementCurveTrackers();

            int starIndex = AudiologyInstrument.FindStarNormalMemoryIndex();

            if (!measuredResponse.ContainsKey(InputLevel.Average))
            {
                LogMessage("Average Measured Response is null. Cannot Calculate Model Error");
                throw new AudiologyException("Average measured response is null (this should never happen); cannot calculate Model Error curve.");
            }

            LogMessage("Reading Average response from Measurement Curves");
            Curve InputAverage65_REUG = new Curve(measuredResponse[InputLevel.Average]);
            InputAverage65_REUG = SmoothMeasuredCurve(InputAverage65_REUG);

            LogMessage("Starting Calculations for Model Error");
            Curve InputAverage65_Target = averageTargetCurve;
            if (InputAverage65_Target == null)
            {
                InputAverage65_Target = _instrument.Target.AverageTargetCurve;
            }
            InputAverage65_Target = Curve.SpectralConvert(InputAverage65_Target, ThirdOctaveFrequencies);
            AutoRealEarFirstMeasurementResponses.LoadResponses.Add("Predicted Average Target", InputAverage65_Target.Clone() as Curve);
            AutoRealEarFirstMeasurementResponses.LoadResponses.Add("Pre-adjustment (Average)", InputAverage65_REUG);

            // Subtraction is done on a clone, so the curve stored under "Pre-adjustment (Average)"
            // is a separate object from the error curve.
            Curve modelError65 = InputAverage65_REUG.CloneCurve().SubtractCurve(InputAverage65_Target);

            AutoRealEarFirstMeasurementResponses.ModelError = modelError65;
            return IsModelErrorWithinTolerance(modelError65);
        }

        /// <summary>
        /// Depends on IsMeasuredModelErrorWithinTolerance having filled
        /// AutoRealEarFirstMeasurementResponses. Soft and Loud responses are optional and are added
        /// to that same tracker, so a second save without a new tracker fails on the duplicate
        /// label.
        /// </summary>
        public void SaveMeasuredModelError(IDictionary<InputLevel, SortedList<int, double>> measuredResponse)
        {
            // Save the Model Error in the instrument
            MeasuredModelError = AutoRealEarFirstMeasurementResponses.ModelError;
            // The getter rebuilds the curve from the integer array just written, so the model
            // receives the rounded values.
            AudiologyInstrument.Model.SetAutoRealEarModelError(MeasuredModelError);
            SetRealEarMeasurementMode(RealEarMode.AutoREM);
            LogMessage("Saved Calculated Error on Model");

            if (measuredResponse.ContainsKey(InputLevel.Soft))
            {
                Curve InputSoft65_REUG = new Curve(measuredResponse[InputLevel.Soft]);
                InputSoft65_REUG = SmoothMeasuredCurve(InputSoft65_REUG);
                AutoRealEarFirstMeasurementResponses.LoadResponses.Add("Pre-adjustment (Soft)", InputSoft65_REUG);
            }

            if (measuredResponse.ContainsKey(InputLevel.Loud))
            {
                Curve InputLoud65_REUG = new Curve(measuredResponse[InputLevel.Loud]);
                InputLoud65_REUG = SmoothMeasuredCurve(InputLoud65_REUG);
                AutoRealEarFirstMeasurementResponses.LoadResponses.Add("Pre-adjustment (Loud)", InputLoud65_REUG);
            }

            // Listeners are notified before the target match, which then applies the saved model
            // error.
            _instrument.ForceModelAndTargetsChangedEvent();
            LogMessage("Executing Target Match after running Aided-Step - First Measurement");
            ExecuteTargetMatch();
        }

        /// <summary>
        /// A new tracker is filled only with the levels present and is assigned at the end. Its
        /// ModelError stays an empty curve.
        /// </summary>
        public void SetAutoRealEarResponsesAfterSecondMeasurement(IDictionary<InputLevel, SortedList<int, double>> measuredResponse)
        {
            AutoRealEarMeasurementCurveTrackers regResponses = new AutoRealEarMeasurementCurveTrackers();
            if (measuredResponse.ContainsKey(InputLevel.Average))
            {
                Curve InputAverage65_REUG = new Curve(measuredResponse[InputLevel.Average]);
                InputAverage65_REUG = SmoothMeasuredCurve(InputAverage65_REUG);
                regResponses.LoadResponses.Add("REM Target Match (Average)", InputAverage65_REUG);
            }

            if (measuredResponse.ContainsKey(InputLevel.Soft))
            {
                Curve InputSoft65_REUG = new Curve(measuredResponse[InputLevel.Soft]);
                InputSoft65_REUG = SmoothMeasuredCurve(InputSoft65_REUG);
                regResponses.LoadResponses.Add("REM Target Match (Soft)", InputSoft65_REUG);
            }

            if (measuredResponse.ContainsKey(InputLevel.Loud))
            {
                Curve InputLoud65_REUG = new Curve(measuredResponse[InputLevel.Loud]);
                InputLoud65_REUG = SmoothMeasuredCurve(InputLoud65_REUG);
                regResponses.LoadResponses.Add("REM Target Match (Loud)", InputLoud65_REUG);
            }

            AutoRealEarSecondMeasurementResponses = regResponses;
        }

        /// <summary>
        /// The curve is resampled onto the channel center frequencies first, then onto the
        /// third-octave grid. The coarser intermediate grid is what smooths the response.
        /// </summary>
        private Curve SmoothMeasuredCurve(Curve measuredCurve)
        {
            // Smooth this response using the Master Channel Center Frequency Set.
            measuredCurve = Curve.SpectralConvert(measuredCurve, ChannelCenterFrequencies);

            // Smooth this response using the Third Octave Frequency Set.
            return Curve.SpectralConvert(measuredCurve, ThirdOctaveFrequencies);
        }

        /// <summary>
        /// The error is compared with the model's average RECD curve on the third-octave grid. It
        /// fails if any absolute difference between 1000 Hz and 4000 Hz exceeds 20. For example, an
        /// error of 22 against an RECD of 0 fails.
        /// </summary>
        private bool IsModelErrorWithinTolerance(Curve autoRealEarModelError)
        {
            int tolerance = 20;
            Curve averageFuzzyCurve = AudiologyInstrument.Model.GetAverageRecdCurve();
            averageFuzzyCurve = ConvertCurveToThirdOctaveFrequency(averageFuzzyCurve);
            Curve absoluteDifferenceCurve = averageFuzzyCurve.AbsoluteDifferenceCurve(autoRealEarModelError);
            return !absoluteDifferenceCurve.GetValuesInFrequencyRange(1000, 4000).Any(val => Math.Abs(val) > tolerance);
        }

        /// <summary>
        /// The result lies exactly on the third-octave frequencies, which lets callers index the
        /// curve by those frequencies. Values are rounded to whole numbers, half away from zero.
        /// </summary>
        private Curve ConvertCurveToThirdOctaveFrequency(Curve curveToConvert)
        {
            double[] octaveCurveThirdsLevel = new double[ThirdOctaveFrequencies.Length];
            for (int i = 0; i < ThirdOctaveFrequencies.Length; i++)
            {
                octaveCurveThirdsLevel[i] = Math.Round(curveToConvert.InterpolateToFrequency(ThirdOctaveFrequencies[i]), 0, MidpointRounding.AwayFromZero);
            }
            return new Curve(ThirdOctaveFrequencies, octaveCurveThirdsLevel);
        }

        private void LogMessage(string message)
        {
            // Each message is prefixed with the managed thread id and formatted with the invariant
            // culture.
            var msg = string.Format(CultureInfo.InvariantCulture, "AutoREM ({0}): {1}", Thread.CurrentThread.ManagedThreadId, message);
            BasicLogManager.GetLogger(GetType()).Info(msg);
        }

    }

    /// <summary>
    /// Carries the side of the instrument whose AutoREM data was cleared.
    /// </summary>
    public class AutoRealEarMeasurementClearedEventArgs : EventArgs
    {
        public AutoRealEarMeasurementClearedEventArgs(Side side)
        {
            Side = side;
        }
        public Side Side { get; }
    }
}
