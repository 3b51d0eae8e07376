/*
 * Fitting-rule variants that produce hearing-aid gain targets, plus a generator of music targets.
 * Most rules only set their FittingFormula in the constructor and pass themselves to
 * _fittingRuleGenerator, which does the real calculation. The linear rules Libby and Pogo2 derive
 * insertion gain directly from audiogram thresholds, and WfaRule adjusts a Nal2Rule result.
 * MusicZenrovioTargetGenerator turns an audiogram into per-channel knee inputs, gains and
 * compression ratios for sixteen channels on 500 Hz steps. MusicZenrovioTarget turns those values
 * into input/gain curves.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// Overrides only the extra-correction step of its NAL base rule, passing itself, the
    /// insertion-gain curve and the level to _fittingRuleGenerator.AdditionalGreenerCorrections.
    /// </summary>
    internal class Greener : NALNonLinearRule
    {
        #region Constructors
        public Greener()
        {
            FittingFormula = FittingFormula.Greener;
        }
        #endregion
        #region Base Class Overrides
        public override void AdditionalCorrections(Curve realEarInsertionGain, int level)
        {
            _fittingRuleGenerator.AdditionalGreenerCorrections(this, realEarInsertionGain, level);
        }
        #endregion
    }
    /// <summary>
    /// Does no calculation itself: CalculateFormula passes the whole rule to
    /// _fittingRuleGenerator.GenerateTarget, which picks the method from the FittingFormula set
    /// here.
    /// </summary>
    internal class IntellifitRule : FittingRule
    {
        #region Constructors
        public IntellifitRule()
        {
            FittingFormula = FittingFormula.IntelliFit;
        }
        #endregion
        #region Base Class Overrides
        internal override void CalculateFormula()
        {
            _fittingRuleGenerator.GenerateTarget(this);
        }

        /// <summary>
        /// Clone builds a new instance through the constructor instead of copying this object's
        /// fields, so the copy starts with only what the constructor sets.
        /// </summary>
        internal override FittingRule Clone()
        {
            return new IntellifitRule();
        }
        #endregion
    }
    internal class LibbyRule : LinearFittingRule
    {
        /// <summary>
        /// Sentinel meaning an audiogram point has no measured value. It is compared with ==
        /// against the curve values.
        /// </summary>
        private const double NullAudiogram = -32767d;

        #region Constructors
        public LibbyRule()
        {
            FittingFormula = FittingFormula.Libby;
        }
        #endregion
        #region Base Class Implementations
        internal override void CalculateLinearTarget(Curve audiogram, Curve realEarInsertionGain)
        {
            // Seven frequencies are required. A sentinel at any of them stops the calculation with
            // an exception before the output curve is touched.
            if ((audiogram[250] == NullAudiogram) ||
                (audiogram[500] == NullAudiogram) ||
                (audiogram[1000] == NullAudiogram) ||
                (audiogram[2000] == NullAudiogram) ||
                (audiogram[3000] == NullAudiogram) ||
                (audiogram[4000] == NullAudiogram) ||
                (audiogram[6000] == NullAudiogram))
            {
                throw new AudiologyException("Audiogram at 250,500,1k,2k,3k,4k,6k must have valid data points");
            }

            // Every point starts as the sentinel, so any frequency outside the list below stays
            // marked as having no target.
            realEarInsertionGain.SetAllTo(NullAudiogram);

            // 1500 Hz is not checked above, so a sentinel there is left as the sentinel.
            int[] frequencies = { 250, 500, 1000, 1500, 2000, 3000, 4000, 6000 };
            foreach (int frequency in frequencies)
            {
                if (audiogram[frequency] == NullAudiogram)
                    continue;
                // Gain is one third of the threshold, lowered by 10 dB at 250 Hz and by 5 dB at
                // 500 and 6000 Hz. For example, 60 dB HL gives 20 dB at 1000 Hz and 10 dB at 250
                // Hz.
                if (frequency == 250)
                {
                    realEarInsertionGain[frequency] = audiogram[frequency] / 3.0 - 10;
                }
                else if (frequency == 500 || frequency == 6000)
                {
                    realEarInsertionGain[frequency] = audiogram[frequency] / 3.0 - 5;
                }
                else
                {
                    realEarInsertionGain[frequency] = audiogram[frequency] / 3.0;
                }
            }

            // Style corrections are applied after the raw gains are set. The native stimulus and
            // mode then record that the result is a gain target for a user-defined input.
            ApplyStyleCorrections(realEarInsertionGain, TargetInputs.Style);
            TargetInputs.NativeInputStimulus = InputStimulus.UserDefined;
            TargetInputs.NativeTargetMode = TargetMode.Gain;
        }

        internal override FittingRule Clone()
        {
            return new LibbyRule();
        }
        #endregion
    }
    /// <summary>
    /// Same delegation pattern as IntellifitRule: GenerateTarget receives this rule and uses its
    /// FittingFormula.
    /// </summary>
    internal class MaxAIRule : FittingRule
    {
        #region Constructors
        public MaxAIRule()
        {
            FittingFormula = FittingFormula.MaxAI;
        }
        #endregion
        #region Base Class Overrides
        internal override void CalculateFormula()
        {
            _fittingRuleGenerator.GenerateTarget(this);
        }

        internal override FittingRule Clone()
        {
            return new MaxAIRule();
        }
        #endregion
    }
    /// <summary>
    /// Carries only the Medtronic formula tag. CalculateFormula sends it to GenerateTarget.
    /// </summary>
    internal class MedtronicRule : FittingRule
    {
        #region Constructors
        public MedtronicRule()
        {
            FittingFormula = FittingFormula.Medtronic;
        }
        #endregion
        #region Base Class Implementations
        internal override void CalculateFormula()
        {
            _fittingRuleGenerator.GenerateTarget(this);
        }

        internal override FittingRule Clone()
        {
            return new MedtronicRule();
        }
        #endregion
    }
    /// <summary>
    /// Nonlinear rule for music. Its calculation is delegated like the others, and its
    /// FittingFormula is MusicZenrovio.
    /// </summary>
    internal class MusicZenrovioRule : NonLinearFittingRule
    {
        #region Constructors
        public MusicZenrovioRule()
        {
            FittingFormula = FittingFormula.MusicZenrovio;
        }
        #endregion

        internal override FittingRule Clone()
        {
            return new MusicZenrovioRule();
        }

        internal override void CalculateFormula()
        {
            _fittingRuleGenerator.GenerateTarget(this);
        }
    }
    /// <summary>
    /// NAL_NL2 variant of the NAL nonlinear base. It hands the full calculation to GenerateTarget.
    /// </summary>
    internal class NALNonLinear2Rule : NALNonLinearRule
    {
        #region Constructors
        public NALNonLinear2Rule()
        {
            FittingFormula = FittingFormula.NAL_NL2;
        }
        #endregion
        #region Base Class Overrides
        internal override void CalculateFormula()
        {
            _fittingRuleGenerator.GenerateTarget(this);
        }

        internal override FittingRule Clone()
        {
            return new NALNonLinear2Rule();
        }
        #endregion
    }
    /// <summary>
    /// Derives from the empty NonLinearCompetitorFittingRule and delegates its calculation like the
    /// other rules.
    /// </summary>
    internal class ElrotoNonLinearRule : NonLinearCompetitorFittingRule
    {
        #region Constructors
        public ElrotoNonLinearRule()
        {
            FittingFormula = FittingFormula.Elroto;
        }
        #endregion
        #region Base Class Overrides
        internal override FittingRule Clone()
        {
            return new ElrotoNonLinearRule();
        }
        
        internal override void CalculateFormula()
        {
            _fittingRuleGenerator.GenerateTarget(this);
        }
        #endregion
    }
    /// <summary>
    /// Creates a wrapper that will interpolate points or extrapolate beyond a set of known x/y points
    /// </summary>
    public class LinearInterpolatorExtrapolator
    {
        /// <summary>
        /// Linear spline built once in the constructor from the known points and reused for every
        /// query.
        /// </summary>
        private MathNet.Numerics.Interpolation.IInterpolation _interpolationMethod;
        /// <summary>
        /// Constructor that initializes the linear interpolatior and extrapolator
        /// </summary>
        /// <param name="KnownXValues"></param>
        /// <param name="KnownYValues"></param>
        public LinearInterpolatorExtrapolator(IEnumerable<double> KnownXValues, IEnumerable<double> KnownYValues)
        {
            // Both sequences are copied to lists and paired by position, so they need the same
            // number of items.
            _interpolationMethod = MathNet.Numerics.Interpolation.LinearSpline.Interpolate(KnownXValues.ToList(), KnownYValues.ToList());
        }

        public LinearInterpolatorExtrapolator(IEnumerable<int> KnownXValues, IEnumerable<double> KnownYValues)
        {
            //Convert the x intergets to doubles for the interpolator (int not allowed)
            List<double> knownXDoubles = KnownXValues.Select(x => Convert.ToDouble(x)).ToList();
            // Only x needs conversion here. The y values are already doubles and are copied as
            // they are.
            _interpolationMethod = MathNet.Numerics.Interpolation.LinearSpline.Interpolate(knownXDoubles, KnownYValues.ToList());
        }

        public LinearInterpolatorExtrapolator(IEnumerable<int> KnownXValues, IEnumerable<int> KnownYValues)
        {
            //Convert the x,y intergets to doubles for the interpolator (int not allowed)
            List<double> knownXDoubles = KnownXValues.Select(x => Convert.ToDouble(x)).ToList();
            List<double> knownYDoubles = KnownYValues.Select(y => Convert.ToDouble(y)).ToList();
            _interpolationMethod = MathNet.Numerics.Interpolation.LinearSpline.Interpolate(knownXDoubles, knownYDoubles);
        }

        /// <summary>
        /// Interpolates or extrapolates a value
        /// </summary>
        /// <param name="NewXValue">Value to interpolate or extrapolate</param>
        /// <returns>Corresponding y value</returns>
        public double InterpolateAndExtrapolate(double NewXValue)
        {
            // Inside the known x range the spline joins neighbouring points with straight lines.
            // Outside it, the end segments are continued.
            double interpolatedValue = _interpolationMethod.Interpolate(NewXValue);
            return interpolatedValue;
        }
    }
    /// <summary>
    /// Contains the audiogram-adaptive target gains and compression ratios for music
    /// </summary>
    public class MusicZenrovioTarget
    {
        /// <summary>
        /// Target knee point inputs
        /// </summary>
        public double[] Tk { get; internal set; }
        /// <summary>
        /// Target gains at knee points
        /// </summary>
        public double[] Gtk { get; internal set; }
        /// <summary>
        /// Reference inputs where the constant gain segment starts
        /// </summary>
        public double[] Teq { get; internal set; }
        /// <summary>
        /// Constant gain for compression channels
        /// </summary>
        public double[] Geq { get; internal set; }
        /// <summary>
        /// Target derived compression ratios
        /// </summary>
        public double[] CompressionRatio { get; internal set; }

        /// <summary>
        /// Returns input/gain curves per channel from the gain targets
        /// </summary>
        /// <param name="audiologyMetadata"></param>
        /// <returns></returns>
        public Dictionary<int, Curve> GetIGCurves(AudiologyMetadata audiologyMetadata)
        {
            // One curve per channel, keyed by channel centre frequency from
            // MusicZenrovioTargetGenerator.ChannelFrequencies, so Tk can have at most sixteen
            // entries.
            var igCurveSet = new Dictionary<int,Curve>();
     
            for (int k = 0; k < Tk.Count(); k++)
            {
                var igCurve = new Curve();
                double slopeWideLS = 0.42857142857142866;
                // The knee segment starts 6 dB below Tk for the first ten channels and 3 dB below
                // it for the rest. With Tk = 52, kneeOnIn is 46.
                double compRatioReference = k < 10 ? 6 : 3;
                double kneeOnIn = Tk[k] - compRatioReference;
                double gainOnKnee = Gtk[k];

                // gain at 1 dB input
                double gainOnIn = gainOnKnee - slopeWideLS * (kneeOnIn - 1);
                // The curve is linear in gain below kneeOnIn, with gain rising toward 1 dB input
                // at slope slopeWideLS, then flat at Gtk from kneeOnIn to Tk. The (int) casts
                // truncate the input keys.
                igCurve.Add(1, gainOnIn);
                igCurve.Add((int)kneeOnIn, gainOnKnee);
                igCurve.Add((int)Tk[k], gainOnKnee);

                // gain at constant compression segment

                double constGain = Geq[k];
                // From Teq up to 130 dB input the gain stays at Geq. Between Tk and Teq the curve
                // runs from Gtk to Geq.
                igCurve.Add((int)Teq[k], constGain);
                igCurve.Add(130, constGain);
                igCurveSet.Add(MusicZenrovioTargetGenerator.ChannelFrequencies[k], igCurve);
            }

            return igCurveSet;
        }

    }
    public class MusicZenrovioTargetGenerator
    {

        #region Private fields
        /// <summary>
        /// Sentinel for an audiogram frequency with no value. It is inserted below so missing
        /// points can be imputed.
        /// </summary>
        private const double NullAudiogram = -32767d;
        // Frequencies that must be present in the audiogram before interpolation
        private readonly int[] _audiogramFrequencies = new int[] { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
        // Soft input spectrum per channel
        private readonly double[] _softSpectrum = new double[] { 58, 58, 51, 47, 46, 44, 42, 39, 36, 34, 32, 31, 30, 30, 29, 29 };
        // Loud input spectrum per channel
        private readonly double[] _loudSpectrum = new double[] { 70, 69, 68, 64, 60, 59, 58, 55, 52, 49, 47, 45, 44, 43, 42, 41 };
        // Compression ratio parameters
        private readonly double _crMax = 3;
        #endregion

        #region Properties
        /// <summary>
        /// Auditory thresholds
        /// </summary>
        public Curve Audiogram { get; internal set; }
        // Channel center frequencies
        internal static readonly int[] ChannelFrequencies = new int[] { 200, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500 };
        #endregion

        #region Methods

        /// <summary>
        /// Returns the audiogram-adaptive target gains and compression ratios for music
        /// </summary>
        /// <param name="audiogram"></param>
        /// <param name="frequencySetProvider"></param>
        /// <returns></returns>
        public MusicZenrovioTarget GetMusicTarget(Curve audiogram, IFrequencySetProvider frequencySetProvider)
        {
            // First six bands of the spectrum, then the seventh band repeated
            double[] teq = _loudSpectrum.Take(6).Concat(Enumerable.Repeat(_loudSpectrum.ElementAt(6), 10)).ToArray(); // At loud presentation level
            // Both reference arrays keep their first six entries and repeat entry six for the
            // other ten channels. So teq is 70,69,68,64,60,59 then ten times 58, and tk is
            // 52,52,45,41,40,38 then ten times 36.
            double[] refTMasked = _softSpectrum.Take(6).Concat(Enumerable.Repeat(_softSpectrum.ElementAt(6), 10)).ToArray(); // At soft presentation level

            // Knee inputs 6 dB below the soft reference levels
            double[] tk = refTMasked.Select(x => x - 6).ToArray();

            // Keeps an untouched copy of the input. All later steps work on a separate clone.
            Audiogram = audiogram.CloneCurve();

            // Threshold reference values at third-octave frequencies
            Curve attCurve = new Curve(new int[] { 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000 },
                new double[] { 20.5, 15.8, 13.7, 12.5, 11.6, 11.1, 10.9, 10.9, 10.9, 11.2, 10.3, 8.7, 6.4, 4.7, 4.1, 8.7, 17.8, 25.1 });


            // Impute missing frequencies in the audiogram before interpolation
            Curve hearingLossAudiogram = audiogram.CloneCurve();
            // Adds a sentinel key for each required frequency the audiogram lacks.
            // InteroplateMissing then has an entry to fill, and the gFlat sums below can index all
            // ten frequencies.
            foreach (int frequency in _audiogramFrequencies)
            {
                if (!hearingLossAudiogram.ContainsKey(frequency))
                {
                    hearingLossAudiogram.Add(frequency, NullAudiogram);
                }
            }

            hearingLossAudiogram.InteroplateMissing();
            // Resamples the completed audiogram onto the third-octave frequencies of attCurve with
            // an Akima spline, holding end values flat beyond the measured range.
            double[] hearingLossInterpolated = Zenrovio.Framework.SpectralConverter.ConvertFrequencySet(hearingLossAudiogram.Keys.ToArray(), hearingLossAudiogram.Values.ToArray(), attCurve.Keys.ToArray(), Zenrovio.Framework.InterpolationMethod.AkimaSpline, Zenrovio.Framework.ExtensionMethod.Flat, Zenrovio.Framework.ExtensionMethod.Flat);

            // Adding the per-frequency reference thresholds to the HL values gives thresholds in
            // SPL on the same third-octave grid.
            var hatCurve = new Curve(attCurve.Keys.ToArray(), hearingLossInterpolated);
            // Hearing thresholds in SPL
            Curve hearingAidThreshold = hatCurve.AddCurve(attCurve);   
            // Converts the thresholds onto the provider's frequency set, then subtracts the 100 Hz
            // to third-octave bandwidth correction. This gives per-100 Hz levels for
            // Get500HzCurveFrom100HzCurve.
            Curve freq500HzTh = Curve.SpectralConvert(hearingAidThreshold, frequencySetProvider.CurveFrequencies, Zenrovio.Framework.ExtensionMethod.NONE);
            freq500HzTh = freq500HzTh.SubtractCurve(TatraCorrections.Get100HzToThirdOctaveBandwidthConversionTransferFunction());

            // SPL audibility thresholds in 500 Hz bands
            Curve audibilityThreshSPL500Hz = Get500HzCurveFrom100HzCurve(freq500HzTh);

            // Weighting factors for estimating gFlat from the audiogram
            double[] mf1 = new double[] { 0.0329639994290784, 0.019051394197368, -0.00520212253990006, 0.00720191600815172, 0.00821718154324692, 0.0663050556394979, -0.00478403731663694, 0.057210483134883, 0.0130366911195189, 0.00222348440918458 };
            // Each weight multiplies the imputed threshold at the matching entry of
            // _audiogramFrequencies, so both arrays must stay ten long and in that order.
            double[] mf2 = new double[] { 0.0537209613411955, 0.0524904353590771, -0.00224616032253683, 0.155056177897276, 0.0285602279343773, 0.115698792708625, -0.00343974163235725, 0.0477027749088427, 0.0209898534875765, 0.00370716144584689 };
            // Calculate estimates of gFlat based on the above matrix factors
            double gFlat1 = mf1.Select((t, index) => t * hearingLossAudiogram[_audiogramFrequencies[index]]).Sum();
            // Constant term of the first estimate, added after the weighted sum.
            gFlat1 += -1.64063498610583;

            double gFlat2 = mf2.Select((t, index) => t * hearingLossAudiogram[_audiogramFrequencies[index]]).Sum();
            // Constant term of the second estimate. Its larger negative offset is balanced by
            // generally larger weights.
            gFlat2 += -16.3949331719273;

            // Use the greater of the two
            double gFlat = Math.Max(gFlat1, gFlat2);


            // Every channel gets the same constant gain gFlat for its loud segment.
            double[] gEq = Enumerable.Range(0, teq.Count()).Select(x => gFlat).ToArray();

            // Masked thresholds SPL
            List<double> thsm = tk.Select((t, index) => Math.Max(0, audibilityThreshSPL500Hz.Values[index] - t)).ToList();

            // Gains needed to reach the masked thresholds, at least gFlat
            double[] gtk20 = thsm.Select(x => Math.Max(x, gFlat)).ToArray();

            double slopeMax = 1 - 1 / _crMax;
            // Caps knee gain so that going from tk to teq cannot compress by more than _crMax. For
            // channel 0, 70 - 52 = 18 dB of input allows gFlat + 12 dB.
            double[] gtkMax = tk.Select((x, i) => gFlat + slopeMax * (teq[i] - x)).ToArray();

            // The knee gain is the needed gain, raised to at least gFlat, then limited by the cap.
            double[] gtk = gtk20.Select((x, i) => Math.Min(x, gtkMax[i])).ToArray();

            // Limit the gain drop towards lower channels to 6 dB
            for (int i = thsm.Count - 1; i >= 1; i--)
            {
                // Runs from the top channel down, so a raised channel can raise the one below it
                // in turn. With gtk[5] = 30 and gtk[4] = 20, gtk[4] becomes 24. This pass can lift
                // a gain above gtkMax.
                gtk[i - 1] = Math.Max(gtk[i - 1], gtk[i] + -6);
            }

            // Ratio of input span to output span between knee and teq. With teq 70, tk 52, gFlat
            // 10 and gtk 22, the ratio is 18 / (80 - 74) = 3. When gtk equals gFlat, the ratio is
            // 1.
            double[] cr = tk.Select((x, i) => (teq[i] - x) / (teq[i] + gFlat - (x + gtk[i]))).ToArray();

            return new MusicZenrovioTarget { Tk = tk, Teq = teq, Gtk = gtk, Geq = gEq, CompressionRatio = cr };
        }

        /// <summary>
        /// Collapses a 100 Hz resolution spectrum into 500 Hz wide bands by power summation
        /// </summary>
        /// <param name="input100HzCurve"></param>
        /// <returns></returns>
        public static Curve Get500HzCurveFrom100HzCurve(Curve input100HzCurve)
        {
            // Sixteen bands, each 500 Hz wide, except the first, which runs from 50 to 250 Hz.
            // Each band includes its lower edge and excludes its upper edge, so a key of exactly
            // 250 Hz falls in the second band.
            int[] bandLowFreqs = { 50, 250, 750, 1250, 1750, 2250, 2750, 3250, 3750, 4250, 4750, 5250, 5750, 6250, 6750, 7250 };
            int[] bandHighFreqs = { 250, 750, 1250, 1750, 2250, 2750, 3250, 3750, 4250, 4750, 5250, 5750, 6250, 6750,7250,7750 };
            int[] freqs500 = { 200, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500 };

            Curve output500HzCurve = new Curve();
            for (int freqIndex = 0; freqIndex < bandLowFreqs.Count(); freqIndex++)
            {
                // Sum the power of all values from the band's lower limit up to its upper limit
                var inputValuesTmp = input100HzCurve.Keys.Where(key => key >= bandLowFreqs[freqIndex] && key < bandHighFreqs[freqIndex]).Select(key => Math.Pow(10, input100HzCurve[key] / 10));
                // Levels become powers, are summed and go back to dB. Two 40 dB points in band 0
                // sum to 2×10^4, doubled to 4×10^4, giving about 46 dB. An empty band gives
                // Log10(0), which is negative infinity.
                double extraFactor = freqIndex == 0 ? 2 : 1;  // The lowest band's power is doubled
                output500HzCurve.Add(freqs500[freqIndex], 10 * Math.Log10(inputValuesTmp.Sum() * extraFactor));
            }

            return output500HzCurve;
        }
        #endregion
    }

    /// <summary>
    /// Adds no members. It only groups nonlinear rules under one base type.
    /// </summary>
    internal abstract class NonLinearCompetitorFittingRule : NonLinearFittingRule
    {
        #region Constructors

        protected NonLinearCompetitorFittingRule()
        {
        }
        #endregion
    }

    internal class Pogo2Rule : LinearFittingRule
    {
        private const double NullAudiogram = -32767d;

        #region Constructors
        public Pogo2Rule()
        {
            FittingFormula = FittingFormula.Pogo2;
        }
        #endregion
        #region Base Class Overrides
        internal override void CalculateLinearTarget(Curve audiogram, Curve realEarInsertionGain)
        {
            // Only 500, 1000 and 2000 Hz are required. Other listed frequencies may hold the
            // sentinel and pass through as the sentinel.
            if ((audiogram[500] == NullAudiogram) ||
                (audiogram[1000] == NullAudiogram) ||
                (audiogram[2000] == NullAudiogram))
            {
                throw new AudiologyException("Audiogram at 500, 1k and 2k must have valid data points");
            }
            realEarInsertionGain.SetAllTo(NullAudiogram);

            int[] frequencies = { 250, 500, 1000, 1500, 2000, 3000, 4000 };
            // Offsets paired by position with frequencies: 10 dB off at 250 Hz, 5 dB off at 500
            // Hz, none elsewhere.
            int[] delta = { 10, 5, 0, 0, 0, 0, 0 };
            int index = 0;
            foreach (int frequency in frequencies)
            {
                realEarInsertionGain[frequency] = CalculatePogo2Point(audiogram[frequency], delta[index]);
                index++;
            }

            ApplyStyleCorrections(realEarInsertionGain, TargetInputs.Style);
            TargetInputs.NativeInputStimulus = InputStimulus.UserDefined;
            TargetInputs.NativeTargetMode = TargetMode.Gain;
        }

        internal override FittingRule Clone()
        {
            return new Pogo2Rule();
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Gain is half the threshold minus the offset passed as the second argument, plus another
        /// half of any threshold above 65 dB. For 70 dB with offset 10: 35 - 10 + 2.5 = 27.5.
        /// </summary>
        private static double CalculatePogo2Point(double threshold, int frequency)
        {
            if (threshold == NullAudiogram)
                return NullAudiogram;
            var point = 0.5 * threshold - frequency;
            if (threshold > 65.0)
                point += 0.5 * (threshold - 65.0);

            return point;
        }
        #endregion
    }
    /// <summary>
    /// Adjusts the Nal2Rule insertion gain with threshold-dependent steps, then turns off the upper
    /// gain limits for this target.
    /// </summary>
    internal class WfaRule : Nal2Rule
    {
        #region Constructors
        public WfaRule()
        {
            FittingFormula = FittingFormula.WFA;
        }
        #endregion
        protected override void AdditionalCorrections(Curve realEarInsertionGain,
                                                      Curve audiogram)
        {
            // Low-frequency boosts apply only at severe thresholds: +13 dB at 250 Hz from 70 dB
            // and +10 dB at 500 Hz from 75 dB.
            if (audiogram[250] >= 70)
                realEarInsertionGain[250] += 13;

            if (audiogram[500] >= 75)
                realEarInsertionGain[500] += 10;

            // At 1000 Hz the adjustment runs from -12 dB at 45 dB or less up to +10 dB above 80
            // dB. A threshold of exactly 70 gives -5. Values above 65 and below 70 match no branch
            // and change nothing.
            if (audiogram[1000] <= 45)
                realEarInsertionGain[1000] -= 12;
            else if (audiogram[1000] > 45 && audiogram[1000] <= 55)
                realEarInsertionGain[1000] -= 10;
            else if (audiogram[1000] > 55 && audiogram[1000] <= 65)
                realEarInsertionGain[1000] -= 7;
            else if (audiogram[1000] == 70)
                realEarInsertionGain[1000] -= 5;
            else if (audiogram[1000] > 70 && audiogram[1000] <= 80)
                realEarInsertionGain[1000] += 5;
            else if (audiogram[1000] > 80)
                realEarInsertionGain[1000] += 10;

            // At 1500 Hz, exactly 70 dB and values above 65 but below 70 leave the gain unchanged.
            // Only above 70 does the gain rise, by 5 or 10 dB.
            if (audiogram[1500] <= 45)
                realEarInsertionGain[1500] -= 8;
            else if (audiogram[1500] > 45 && audiogram[1500] <= 55)
                realEarInsertionGain[1500] -= 6;
            else if (audiogram[1500] > 55 && audiogram[1500] <= 65)
                realEarInsertionGain[1500] -= 5;
            else if (audiogram[1500] != 70)
            {
                if (audiogram[1500] > 70 && audiogram[1500] <= 80)
                    realEarInsertionGain[1500] += 5;
                else if (audiogram[1500] > 80)
                    realEarInsertionGain[1500] += 10;
            }

            // Uses the same bands and steps as 1500 Hz.
            if (audiogram[2000] <= 45)
                realEarInsertionGain[2000] -= 8;
            else if (audiogram[2000] > 45 && audiogram[2000] <= 55)
                realEarInsertionGain[2000] -= 6;
            else if (audiogram[2000] > 55 && audiogram[2000] <= 65)
                realEarInsertionGain[2000] -= 5;
            else if (audiogram[2000] != 70)
            {
                if (audiogram[2000] > 70 && audiogram[2000] <= 80)
                    realEarInsertionGain[2000] += 5;
                else if (audiogram[2000] > 80)
                    realEarInsertionGain[2000] += 10;
            }

            // From 3000 Hz upward each point gets 10 dB whatever the threshold, so these points
            // must exist in the base result.
            realEarInsertionGain[3000] += 10;
            realEarInsertionGain[4000] += 10;
            realEarInsertionGain[6000] += 10;
            realEarInsertionGain[8000] += 10;

            // Set last, after all additions, so gains raised above the rule's usual ceiling are
            // not clipped for this target.
            TargetData.EnforceUpperLimits = false;
        }

    }
}
