/*
 * Decides whether an audiogram qualifies for frequency translation, picks candidate range
 * parameter sets for it, and supplies the S-spectrum curves that model speech output for one
 * memory of an instrument. The static methods form a pipeline. The candidate checks filter the
 * audiogram, UniversalFittingAlgorithm estimates a slope corner and a 70 dB point to choose a
 * start index into the shared table from GetRangeParams, and PickFittingSettings expands that
 * index into neighbouring sets. The instance side reads the memory's enabled, range and gain
 * adjustments and looks up a cached S-spectrum. It then runs a model calculation at 65 dB on that
 * curve.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Text;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Framework;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public class FrequencyTranslation : IFrequencyTranslation
    {
        /// <summary>
        /// The instrument whose model and memories are read. The constructor rejects null, so every
        /// instance member can dereference it.
        /// </summary>
        private readonly IAudiologyInstrument _audiologyInstrument;
        /// <summary>
        /// Index of the memory this instance works on. The constructor always overwrites the -1
        /// initializer, and Memory looks the memory up again on every access.
        /// </summary>
        private readonly int _memoryIndex = -1;
        /// <summary>
        /// Unmodeled S-spectrum. It is built lazily by SetSSpectra on the first GetSSpectra call
        /// and reused after that.
        /// </summary>
        private Curve _sSpectra;
        /// <summary>
        /// Per-instance cache of modeled S-spectra, keyed by range parameters and gain position.
        /// SetModeledSSpectras fills it from a CSV file the first time GetModeledSSpectras finds it
        /// empty.
        /// </summary>
        private readonly Dictionary<ModeledSSpectraKey, Curve> _modeledSSpectras = new Dictionary<ModeledSSpectraKey, Curve>();
        /// <summary>
        /// 24 third-octave frequencies up to 10000 Hz. They are the x-axis for the 10 kHz
        /// S-spectrum tables, so each data row for a 10 kHz model must supply 24 values in this
        /// order.
        /// </summary>
        private readonly int[] _frequencies10kHz = { 50, 63, 80, 100, 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000,
                                                    2500, 3150, 4000, 5000, 6300, 8000, 10000 };
        /// <summary>
        /// The same list stopping at 8000 Hz (23 entries), used when the firmware bandwidth is 8000
        /// Hz or less.
        /// </summary>
        private readonly int[] _frequencies8kHz = { 50, 63, 80, 100, 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000,
                                                    2500, 3150, 4000, 5000, 6300, 8000 };

        /// <summary>
        /// When true, OnFrequencyTranslationChanged raises nothing, so callers can make several
        /// changes without notifying after each one.
        /// </summary>
        private bool _suppressFrequencyTranslationChangedEvent;


        #region Member variables for static functions.
        /// <summary>
        /// Shared table of the range parameter sets, keyed 1 to 30. It is filled once by
        /// SetRangeParamSets under m_setRangeParamSets_Lock, and every instance reads the same
        /// dictionary.
        /// </summary>
        private static Dictionary<int, RangeParamSet> _rangeParamSets = new Dictionary<int, RangeParamSet>();
        /// <summary>
        /// Guards the one-time filling of _rangeParamSets.
        /// </summary>
        private static readonly object m_setRangeParamSets_Lock = new object();
        /// <summary>
        /// Static lock taken in GetModeledSSpectras around the check-and-fill of the modeled
        /// S-spectrum cache.
        /// </summary>
        private static readonly object m_ModeledSSpectras_Lock = new object();
        /// <summary>
        /// Static lock held while SetSSpectra builds _sSpectra.
        /// </summary>
        private static readonly object m_setSSpectra_Lock = new object();
        #endregion


        #region internal classes.
        /// <summary>
        /// One frequency-translation range setting: knee frequency, warping ratio, splitting
        /// frequency and the frequency a 4 kHz input is moved to. Instances behave as values:
        /// equality and hash use all four fields.
        /// </summary>
        public class RangeParamSet : ICloneable
        {
            public RangeParamSet(int kneeFrequency, Double warpingRatio, int splittingFrequency, int target4KFrequency)
            {
                KneeFrequency = kneeFrequency;
                WarpingRatio = warpingRatio;
                SplittingFrequency = splittingFrequency;
                Target4kFrequency = target4KFrequency;
            }

            /// <summary>
            /// Copy constructor used by Clone. SplittingFrequency can still be changed after
            /// construction, so copies let callers alter it without touching the shared table
            /// entries.
            /// </summary>
            internal RangeParamSet(RangeParamSet rps)
                : this(rps.KneeFrequency, rps.WarpingRatio, rps.SplittingFrequency, rps.Target4kFrequency)
            { }

            public int KneeFrequency { get; private set; }
            public Double WarpingRatio { get; private set; }
            /// <summary>
            /// The only property settable after construction, and only within the assembly.
            /// PickFittingSettings sets it to 3000 on cloned entries.
            /// </summary>
            public int SplittingFrequency { get; internal set; }
            public int Target4kFrequency { get; private set; }

            /// <summary>
            /// Returns a new independent RangeParamSet with the same four values.
            /// </summary>
            public Object Clone()
            {
                return new RangeParamSet(this);
            }

            /// <summary>
            /// Typed wrapper over Clone, so callers avoid casting the object result.
            /// </summary>
            public RangeParamSet CloneRangeParamSet()
            {
                return (RangeParamSet)Clone();
            }

            /// <summary>
            /// Combines the four fields with the usual 17/31 scheme. Equal sets therefore hash
            /// equally, since Equals compares the same four fields.
            /// </summary>
            public override int GetHashCode()
            {
                int hash = 17;
                // The values are boxed into a list so each one's own GetHashCode, including the
                // double's, feeds the combined hash in a fixed order.
                foreach (object i in new List<object>() { KneeFrequency, SplittingFrequency, Target4kFrequency, WarpingRatio })
                {
                    hash = hash * 31 + i.GetHashCode();
                }
                return hash;
            }

            public override bool Equals(Object obj)
            {
                if (obj is RangeParamSet)
                {
                    RangeParamSet rangeParamSetObj = obj as RangeParamSet;
                    // Exact comparison, including exact double equality of WarpingRatio. A set
                    // built from 4.5 and one built from a value computed near 4.5 differ.
                    return (KneeFrequency == rangeParamSetObj.KneeFrequency &&
                            SplittingFrequency == rangeParamSetObj.SplittingFrequency &&
                            Target4kFrequency == rangeParamSetObj.Target4kFrequency &&
                            WarpingRatio == rangeParamSetObj.WarpingRatio);
                }
                // Null or any other type is never equal.
                return false;
            }
        }
        #endregion internal classes.



        #region internal classes.

        /*This class is used as dictionary key for computing S-Spectra for different combinations of RangeParam and gains.
         */
        public class ModeledSSpectraKey : IEquatable<ModeledSSpectraKey>
        {
            /// <summary>
            /// The key deliberately ignores Target4kFrequency. Sets read from the CSV, which carry
            /// 0 there, therefore match the sets held by the range adjustment whatever their 4 kHz
            /// target.
            /// </summary>
            public ModeledSSpectraKey(RangeParamSet rangeParamSet, int gain)
            {
                // The set is stored by reference, so its values are the ones seen when the key is
                // hashed.
                this.RangeParamSet = rangeParamSet;
                this.Gain = gain;
            }

            public RangeParamSet RangeParamSet { get; private set; }
            public int Gain { get; private set; }

            /*This function is used to generate Hash-Code for this given object.*/
            public override int GetHashCode()
            {
                // Packs knee, splitting frequency, warping ratio (times 1000, truncated) and gain
                // into one int. Example: knee 300, splitting 2500, ratio 4.5, gain 3 gives 3000000
                // + 250000 + 4500 + 3 = 3254503. Distinct keys can still collide, which Equals
                // resolves.
                return (this.RangeParamSet.KneeFrequency * 10000 +
                        this.RangeParamSet.SplittingFrequency * 100 +
                        (int)(this.RangeParamSet.WarpingRatio * 1000.0) +
                        this.Gain);
            }


            /// <summary>
            /// Dictionary lookups use this IEquatable implementation through the default comparer.
            /// It checks the same four fields the hash uses and skips Target4kFrequency, and it
            /// assumes other and its RangeParamSet are non-null.
            /// </summary>
            public bool Equals(ModeledSSpectraKey other)
            {
                if (this.RangeParamSet.KneeFrequency != other.RangeParamSet.KneeFrequency)
                {
                    return false;
                }

                if (this.RangeParamSet.SplittingFrequency != other.RangeParamSet.SplittingFrequency)
                {
                    return false;
                }

                // Exact double comparison, so a ratio parsed from the CSV must equal the
                // adjustment's ratio bit for bit to match.
                if (this.RangeParamSet.WarpingRatio != other.RangeParamSet.WarpingRatio)
                {
                    return false;
                }

                if (this.Gain != other.Gain)
                {
                    return false;
                }

                return true;
            }
        }
        #endregion

        /// <summary>
        /// Raised by OnFrequencyTranslationChanged, unless suppression is on.
        /// </summary>
        public event EventHandler FrequencyTranslationChanged;

        /// <summary>
        /// Binds this object to one memory of one instrument. The memory index is not checked here;
        /// it is only resolved when a memory-based member is used.
        /// </summary>
        public FrequencyTranslation(IAudiologyInstrument ai, int memoryIndex)
        {
            if (ai == null)
            {
                // A null instrument is rejected with an ArgumentException, not an
                // ArgumentNullException.
                throw new ArgumentException("Trying to initialize frequency without specifying the associated instrument.");
            }

            _memoryIndex = memoryIndex;
            _audiologyInstrument = ai;
        }

        /// <summary>
        /// The general candidate check uses the borderline limit of 54 dB, so it accepts more
        /// audiograms than the normal limit of 69 dB.
        /// </summary>
        public static bool IsFrequencyTranslationCandidate(Curve audiogram, PediatricGroup pediatricGroup)
        {
            return IsBorderlineFrequencyTranslationCandidate(audiogram, pediatricGroup);
        }

        public static bool IsNormalFrequencyTranslationCandidate(Curve audiogram, PediatricGroup pediatricGroup)
        {
            // Normal candidates must exceed 69 dB both below 4 kHz (loudest point) and from 4 kHz
            // up (quietest point).
            return IsFTCandidateInternal(audiogram, pediatricGroup, 69);
        }

        public static bool IsBorderlineFrequencyTranslationCandidate(Curve audiogram, PediatricGroup pediatricGroup)
        {
            // Borderline candidates use a 54 dB limit. A worst loss of 60 dB below 4 kHz passes
            // this limit but fails the normal one.
            return IsFTCandidateInternal(audiogram, pediatricGroup, 54);
        }

        /// <summary>
        /// Applies four exclusion rules in order to a copy of the audiogram interpolated onto
        /// Audiogram.FREQUENCIES. Any failure returns false immediately, and true means none of
        /// them fired.
        /// </summary>
        private static bool IsFTCandidateInternal(Curve audiogram, PediatricGroup pediatricGroup, int thresholdLimit)
        {
            // A null audiogram, or one with no valid points, is never a candidate.
            if (audiogram == null || audiogram.CountOfValid == 0)
            {
                return false;
            }

            //pediatric gets is_FT = false
            if (pediatricGroup != PediatricGroup.None)
            {
                // Any pediatric group other than None is excluded before the audiogram is
                // examined.
                return false;
            }

            //copy actual ac audiogram to local valid ac audiogram
            int[] frequencies = Audiogram.FREQUENCIES;
            // The working curve starts filled with -32767.0. Only points whose input value differs
            // from that fill are copied, so skipped points keep it until interpolation fills them.
            Curve validAC = new Curve(frequencies);
            // Filling first means frequencies missing from the input end up with the same value as
            // those the input marks with -32767.0.
            validAC.SetAllTo(-32767.0);
            foreach (var frequency in frequencies)
            {
                if (audiogram.ContainsKey(frequency))
                {
                    if (audiogram[frequency] != -32767.0)
                    {
                        // Copies the threshold at one audiometric frequency. Frequencies outside
                        // Audiogram.FREQUENCIES are ignored.
                        validAC[frequency] = audiogram[frequency];
                    }
                }
            }

            //need at least one valid frequency
            if (validAC.CountOfValid <= 0)
            {
                // With no valid point there is nothing to interpolate from, so the audiogram is
                // rejected.
                return false;
            }


            //interpolate local ac curve from 50 to 10k
            SpectralConverter.ConvertFrequencySet(validAC, ExtensionMethod.Mean, ExtensionMethod.Mean);//interpolate missing ac values

            //Exclude those whose audiograms have no loss greater than 25dB per one octave in the 250 Hz to 2 kHz audiometric zero ranges.
            bool octaveSatisfied = false;
            // Looks for a rise of at least 25 dB from a frequency to the one an octave above,
            // after interpolation has filled the curve. Only starting frequencies up to 2000 Hz
            // are tried. For example, 1000 Hz at 30 dB and 2000 Hz at 55 dB gives 25 and satisfies
            // the rule.
            for (int i = 0; i < frequencies.Length; i++)
            {
                if (frequencies[i] > 2000)
                {
                    break;
                }
                // Reads the curve at twice the current frequency, so the check depends on that
                // doubled frequency being a key of the curve.
                double diff = validAC[frequencies[i] * 2] - validAC[frequencies[i]];
                if (diff >= 25.0)
                {
                    octaveSatisfied = true;
                    break;
                }
            }
            // Without any octave step of 25 dB or more, the slope is too flat and the audiogram is
            // rejected.
            if (!octaveSatisfied)
            {
                return false;
            }


            //Exclude those who have HL above 55dBHL below 1000 Hz.
            var hearingLossLessThan55 = audiogram.GetMaxValue(0, 999);
            // Uses the raw audiogram, not the interpolated copy, so only measured points below
            // 1000 Hz count. Any of them above 55 dB HL excludes the audiogram.
            if (hearingLossLessThan55 > 55.0)
            {
                return false;
            }


            //Exclude those whose thresholds are all below or equal to the threshold limit in the range below 4 kHz or in the 4 kHz to 12 kHz range.
            var hearingLoss250To2K = validAC.GetMaxValue(0, 3999);
            var hearingLoss2KTo8K = validAC.GetMinValue(4000, 12000);
            // Both must exceed the limit: the worst low-to-mid loss and the mildest high-frequency
            // loss. Example with limit 54: 60 dB and 58 dB pass, 60 dB and 50 dB fail.
            if (hearingLoss250To2K <= thresholdLimit ||
                hearingLoss2KTo8K <= thresholdLimit)
            {
                return false;
            }

            return true;
        }

        /*Returns the Range-Param set position used for best-fit normal candidates.
         */
        public static int BestFitNormalCandidateRangePosition
        {
            // A fixed position into the range adjustment.
            get { return 4; }
        }

        /*Returns the Range-Param set position used for best-fit borderline candidates.
         */
        public static int BestFitBorderlineCandidateRangePosition
        {
            // A fixed position into the range adjustment, two below the normal one.
            get { return 2; }
        }

        /*Returns the Gain's position used for best-fit candidates.
         */
        public static int BestFitGainPosition
        {
            // A fixed gain position shared by both kinds of best-fit candidate.
            get { return 3; }
        }

        /// <summary>
        /// Copies the enabled, range and gain adjustment positions from master to slave for every
        /// master memory. This only happens when both instruments support FrequencyTranslation1_0
        /// and the memory is enabled on both; otherwise nothing changes.
        /// </summary>
        public static void ResolveDifferences(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            if (master == null || slave == null)
            {
                // Both instruments are named in the message, so the null one can be seen.
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                    "Instruments must be valid.  Master is {0}, Slave is {1}", master, slave));
            }

            if (master.Definition.SupportsAudiologyFeature(AudiologyFeature.FrequencyTranslation1_0) &&
                slave.Definition.SupportsAudiologyFeature(AudiologyFeature.FrequencyTranslation1_0))
            {
                var adjustmentNames = new[] { "FrequencyTranslationEnabled", "FrequencyTranslationRange", "FrequencyTranslationGain" };

                foreach (var masterMemory in master.GetAllMemories())
                {
                    foreach (var adjName in adjustmentNames)
                    {
                        // Re-evaluated for each adjustment name. The result is the same for all
                        // three, so a memory is either fully copied or skipped.
                        if (DoesEnabledMemoryExistInEachDevice(master, slave, masterMemory.MemoryIndex))
                        {
                            // Positions only are copied. The slave must have each named adjustment
                            // in that memory, or the indexer lookup fails.
                            slave.GetMemory(masterMemory.MemoryIndex).Adjustments[adjName].Position = masterMemory.Adjustments[adjName].Position;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when the memory exists and is enabled on both sides. A null memory on either
        /// side makes the ?. comparison false.
        /// </summary>
        private static bool DoesEnabledMemoryExistInEachDevice(IAudiologyInstrument masterInstrument, IAudiologyInstrument slaveInstrument, int memoryIndex)
        {
            return masterInstrument.GetMemory(memoryIndex)?.Enabled == true && slaveInstrument.GetMemory(memoryIndex)?.Enabled == true;
        }

        /// <summary>
        /// Uses the borderline candidate check, so it behaves exactly like
        /// IsBorderlineBestFitCandidate.
        /// </summary>
        public static bool IsBestFitCandidate(Curve audiogram, PediatricGroup pediatricGroup, AudiogramCurve otherSideACAudiogramCurve, FittingFormula thisSideFittingFormula, FittingFormula otherSideFittingFormula)
        {
            return IsBestFitCandidateInternal(audiogram, pediatricGroup, otherSideACAudiogramCurve, IsBorderlineFrequencyTranslationCandidate, thisSideFittingFormula, otherSideFittingFormula);
        }

        public static bool IsNormalBestFitCandidate(Curve audiogram, PediatricGroup pediatricGroup, AudiogramCurve otherSideACAudiogramCurve, FittingFormula thisSideFittingFormula, FittingFormula otherSideFittingFormula)
        {
            // The same best-fit rule, using the stricter 69 dB candidate check.
            return IsBestFitCandidateInternal(audiogram, pediatricGroup, otherSideACAudiogramCurve, IsNormalFrequencyTranslationCandidate, thisSideFittingFormula, otherSideFittingFormula);
        }

        public static bool IsBorderlineBestFitCandidate(Curve audiogram, PediatricGroup pediatricGroup, AudiogramCurve otherSideACAudiogramCurve, FittingFormula thisSideFittingFormula, FittingFormula otherSideFittingFormula)
        {
            return IsBestFitCandidateInternal(audiogram, pediatricGroup, otherSideACAudiogramCurve, IsBorderlineFrequencyTranslationCandidate, thisSideFittingFormula, otherSideFittingFormula);
        }

        /// <summary>
        /// Decides binaural best fit from three conditions: this side is a candidate, the other
        /// side is a candidate, and the two audiograms lie within 10 dB between 500 and 4000 Hz.
        /// The result is true when at least two of the three hold.
        /// </summary>
        private static bool IsBestFitCandidateInternal(Curve audiogram, PediatricGroup pediatricGroup, AudiogramCurve otherSideACAudiogramCurve, Func<Curve, PediatricGroup, bool> isFreqTranslationCandidate, FittingFormula thisSideFittingFormula, FittingFormula otherSideFittingFormula)
        {
            // DSL5i on either side rules out best fit before anything else is looked at.
            if (thisSideFittingFormula == FittingFormula.DSL5i || otherSideFittingFormula == FittingFormula.DSL5i)
            {
                return false;
            }

            //if this side audiogram is null (and not processed as adults), it can't be in best-fit.
            if (audiogram == null || audiogram.CountOfValid == 0)
            {
                return false;
            }

            //process this side audiogram
            var thisSideGenFittingACAudiogram = Audiogram.TranslateATLCurve(audiogram.ValidDataPointCurve());

            //if both audiograms are similar, use the combined audiogram for both sides
            if (AudiogramProcessor.AreAudiogramsSimilar(thisSideGenFittingACAudiogram, otherSideACAudiogramCurve, thisSideFittingFormula, otherSideFittingFormula))
            {
                // For similar audiograms both sides are replaced by the combined binaural curve.
                // The candidate and 10 dB checks below then compare the combined curve with
                // itself.
                var audiogram1 = AudiogramProcessor.CombinedAudiogram(thisSideGenFittingACAudiogram, otherSideACAudiogramCurve, thisSideFittingFormula);
                otherSideACAudiogramCurve = audiogram1.GetATLCurve(Side.Binaural);
                audiogram = Audiogram.TranslateATLCurve(otherSideACAudiogramCurve);
            }

            //check whether this side is a frequency translation candidate
            var isFtCandiate = isFreqTranslationCandidate(audiogram, pediatricGroup);

            // An empty or missing other-side audiogram counts as a candidate, so best fit then
            // depends only on this side being a candidate.
            var isOtherSideFtCandiate = false;
            if (otherSideACAudiogramCurve == null || otherSideACAudiogramCurve.Count == 0)//first setting the other side instrument
            {
                isOtherSideFtCandiate = true;
            }
            else //there is other instrument
            {
                // The other side's curve is translated, then copied back onto its own key set, so
                // the candidate check sees only the frequencies the other side has.
                var otherSideGenFittingACAudiogram = Audiogram.TranslateATLCurve(otherSideACAudiogramCurve);
                var otherSideGenfittingACAudiogramCurve = new Curve(otherSideACAudiogramCurve.Keys);
                foreach (var freq in otherSideACAudiogramCurve.Keys)
                {
                    otherSideGenfittingACAudiogramCurve[freq] = otherSideGenFittingACAudiogram[freq];
                }

                isOtherSideFtCandiate = isFreqTranslationCandidate(otherSideGenfittingACAudiogramCurve, pediatricGroup);
            }


            // Rebuilds this side as an AudiogramCurve with the same keys, the form that
            // AreAudiogramCurvesWithin10dB takes.
            var thisAudiogram = new AudiogramCurve(audiogram.Keys);
            foreach (var freq in audiogram.Keys)
            {
                thisAudiogram[freq].Value = audiogram[freq];
            }

            var areAudiogramsWithinThreshodle = Audiogram.AreAudiogramCurvesWithin10dB(thisAudiogram, otherSideACAudiogramCurve, 500, 4000);


            // A majority vote. Example: this side is a candidate, the other is not, and the curves
            // are within 10 dB, which gives true. If only one condition holds, the result is
            // false.
            var isBestFitCandidate = (isFtCandiate && isOtherSideFtCandiate) ||
                                     (isFtCandiate && areAudiogramsWithinThreshodle) ||
                                     (isOtherSideFtCandiate && areAudiogramsWithinThreshodle);

            return isBestFitCandidate;
        }


        /// <summary>
        /// Lazily builds the unmodeled S-spectrum. A null or empty cached curve triggers
        /// SetSSpectra again.
        /// </summary>
        public Curve GetSSpectra()
        {
            if (_sSpectra == null || _sSpectra.Count == 0)
            {
                SetSSpectra();
            }
            return _sSpectra;
        }

        double IFrequencyTranslation.SplittingFrequency
        {
            // Taken from the range adjustment of this memory, so it follows the adjustment's
            // current position.
            get { return FrequencyTranslationRangeAdjustment.SplittingFrequency; }
        }

        public double[] TargetRegion
        {
            // Recomputed from the range adjustment's current set on every read. It is null when
            // that adjustment exposes no set.
            get { return GetTargetRegion(FrequencyTranslationRangeAdjustment.RangeParamSet); }
        }


        /// <summary>
        /// Models the speech output for this memory at an input level of 65. With translation off
        /// it uses the unmodeled S-spectrum. Otherwise it uses the cached modeled curve for the
        /// current range set and gain position.
        /// </summary>
        public CurveCalculation ModeledSSpectra
        {
            get
            {
                Curve s;

                if (FrequencyTranslationEnabledAdjustment.Position == (int)OffAndOn.Off)
                {
                    s = GetSSpectra();
                }
                else
                {
                    var key = new ModeledSSpectraKey(FrequencyTranslationRangeAdjustment.RangeParamSet, FrequencyTranslationGainAdjustment.Position);
                    // The dictionary indexer throws KeyNotFoundException when the CSV has no row
                    // for this combination of range set and gain position.
                    s = GetModeledSSpectras()[key];
                }

                // Only level 65 is computed, so the result dictionary holds a single entry, under
                // that key.
                int[] levels = new[] { 65 };
                // The model runs for this memory with speech input and the chosen curve as its
                // input data.
                var calculation = new ModelCalculation(_audiologyInstrument.Model, default(AudiologyModelCalculationType), default(ModelConsumerType), s, 65, Memory.MemoryIndex, false, levels)
                {
                    InputStimulus = InputStimulus.Speech
                };
                var calcs = calculation.Calculate();

                // The description is set on the same object that is returned below.
                CurveCalculation adjustedSCurveCalc = calcs[levels[0]];
                adjustedSCurveCalc.StaticDescription = "Frequency Translation S-Output";

                return calcs[levels[0]];
            }
        }

        /// <summary>
        /// Raises FrequencyTranslationChanged only when there is a subscriber and suppression is
        /// off.
        /// </summary>
        public void OnFrequencyTranslationChanged()
        {
            if (FrequencyTranslationChanged != null && !SuppressFrequencyTranslationChangedEvent)
            {
                FrequencyTranslationChanged.Invoke(this, new EventArgs());
            }
        }

        public bool SuppressFrequencyTranslationChangedEvent
        {
            get { return _suppressFrequencyTranslationChangedEvent; }
            set { _suppressFrequencyTranslationChangedEvent = value; }
        }

        /// <summary>
        /// Resolved again on every access, so it reflects the instrument's current memory for the
        /// stored index.
        /// </summary>
        private IMemory Memory
        {
            get { return _audiologyInstrument.GetMemory(_memoryIndex); }
        }

        private IAdjustment FrequencyTranslationEnabledAdjustment
        {
            get { return Memory.Adjustments["FrequencyTranslationEnabled"]; }
        }

        private IFrequencyTranslationRangeAdjustment FrequencyTranslationRangeAdjustment
        {
            // Cast to the range-specific interface, which exposes the current RangeParamSet and
            // splitting frequency. The adjustment must implement it.
            get { return (IFrequencyTranslationRangeAdjustment)Memory.Adjustments["FrequencyTranslationRange"]; }
        }

        private IAdjustment FrequencyTranslationGainAdjustment
        {
            get { return Memory.Adjustments["FrequencyTranslationGain"]; }
        }

        /// <summary>
        /// Maps the set onto the input frequency band that translation moves. The upper corner is
        /// capped at 7900 Hz before being mapped back through the warping ratio. Example for knee
        /// 700, ratio 5.9, splitting 2500: corner = min(7900, 700 + 1800 × 5.9 = 11320) = 7900,
        /// lower = 700 + 1800 / 5.9 ≈ 1005.1, upper = 700 + 7200 / 5.9 ≈ 1920.3.
        /// </summary>
        private static double[] GetTargetRegion(RangeParamSet rangeParamSet)
        {
            if (rangeParamSet == null)
            {
                return null;
            }

            //Target region
            double splittingFrequency = rangeParamSet.SplittingFrequency;
            // The corner is the splitting frequency pushed out by the warping ratio from the knee,
            // limited to 7900.
            double cornerFrequency = Math.Min(7900, rangeParamSet.KneeFrequency + (rangeParamSet.SplittingFrequency - rangeParamSet.KneeFrequency) * rangeParamSet.WarpingRatio);

            double targetRegionLowerLimit = rangeParamSet.KneeFrequency + (splittingFrequency - rangeParamSet.KneeFrequency) / rangeParamSet.WarpingRatio;
            double targetRegionUpperLimit = rangeParamSet.KneeFrequency + (cornerFrequency - rangeParamSet.KneeFrequency) / rangeParamSet.WarpingRatio;

            return new[] { targetRegionLowerLimit, targetRegionUpperLimit};
        }


        /// <summary>
        /// Chooses a start index in the range table from the audiogram's slope corner and 70 dB
        /// point, clamps it to 5 through 24, and expands it into the settings returned by
        /// PickFittingSettings.
        /// </summary>
        public static RangeParamSet[] UniversalFittingAlgorithm(Curve audiogram)
        {
            int firstFitIndex = -1;
            int cornerFrequency = EstimateFTCornerFreq(audiogram);
            int point70dB = Estimate70dBPoint(audiogram);
            var rangeParamSets = GetRangeParams();

            // An estimate below 50 Hz, or a corner above the 70 dB point, falls back to Count - 6,
            // which is index 24 in the 30-entry table.
            if (cornerFrequency < 50 || point70dB < 50 || cornerFrequency > point70dB)
            {
                firstFitIndex = rangeParamSets.Count - 6;
            }
            else
            {
                // Weights the lower of the two frequencies by two thirds. Example: corner 1000 and
                // 70 dB point 2000 give 666.7 + 666.7 ≈ 1333.3.
                double target4kFrequency = 0.6666666666666667 * Math.Min(cornerFrequency, point70dB) + 0.3333333333333333 * Math.Max(cornerFrequency, point70dB);
                // Scans from key 30 downward and keeps the first set whose 4 kHz target is below
                // the weighted frequency. For 1333.3, keys 17 (1417) and 18 (1352) are too high
                // and key 16 (1259) is chosen. With no match the index stays -1.
                for (int index = rangeParamSets.Count; index >= 1; index--)
                {
                    if (rangeParamSets[index].Target4kFrequency < target4kFrequency)
                    {
                        firstFitIndex = index;
                        break;
                    }
                }
            }

            // The clamp keeps room for the steps PickFittingSettings takes either side. A -1 from
            // an unmatched scan becomes 5.
            firstFitIndex = Math.Max(firstFitIndex, 5);
            firstFitIndex = Math.Min(firstFitIndex, rangeParamSets.Count - 6);

            return PickFittingSettings(firstFitIndex);
        }

        /// <summary>
        /// Interpolates the audiogram onto a 50 Hz grid spanning Audiogram.FREQUENCIES and returns
        /// the first grid frequency at or above 70 dB. An empty audiogram, or one that never
        /// reaches 70 dB, gives 4000.
        /// </summary>
        private static int Estimate70dBPoint(Curve audiogram)
        {
            if (audiogram != null && audiogram.CountOfValid > 0)
            {
                int[] audiogramFrequencies = Audiogram.FREQUENCIES;
                int lowestFrequency = audiogramFrequencies[0];
                int highestFrequency = audiogramFrequencies[audiogramFrequencies.Length - 1];

                var frequencies = new List<int>();
                // Steps of 50 Hz from the lowest to the highest audiometric frequency, so the
                // result is always a multiple of 50 counted from that lowest frequency.
                for (int frequency = lowestFrequency; frequency <= highestFrequency; frequency += 50)
                {
                    frequencies.Add(frequency);
                }

                Curve interpolatedAudiogram = new Curve(frequencies.ToArray());
                interpolatedAudiogram.TransferValuesIn(frequencies.ToArray(),
                    SpectralConverter.ConvertFrequencySet(audiogram.Keys.ToArray(), audiogram.Values.ToArray(), frequencies.ToArray(), ExtensionMethod.Mean, ExtensionMethod.Mean));

                int point70dB = 4000;
                foreach (var frequency in interpolatedAudiogram.Keys)
                {
                    if (interpolatedAudiogram[frequency] >= 70.0)
                    {
                        point70dB = frequency;
                        break;
                    }
                }
                return point70dB;
            }
            return 4000;
        }

        /// <summary>
        /// Returns the lower frequency of the first adjacent pair whose slope, scaled by the
        /// integer ratio frequency / step, reaches 25. Example: 2000 to 3000 Hz gives factor 2000 /
        /// 1000 = 2, so a 13 dB rise scores 26 and returns 2000. Without such a pair the result is
        /// 8000.
        /// </summary>
        private static int EstimateFTCornerFreq(Curve audiogram)
        {
            if (audiogram != null && audiogram.Count > 0)
            {
                int[] frequencies = audiogram.Keys.ToArray();
                for (int i = 0; i < frequencies.Length - 1; i++)
                {
                    int frequencyStep = frequencies[i + 1] - frequencies[i];
                    // Integer division happens before the value becomes a double, so a step wider
                    // than the frequency gives a factor of 0 and can never trigger.
                    double octaveFactor = frequencies[i] / frequencyStep;
                    double slopePerOctave = octaveFactor * (audiogram[frequencies[i + 1]] - audiogram[frequencies[i]]);
                    if (slopePerOctave >= 25.0)
                    {
                        return frequencies[i];
                    }
                }
            }
            return 8000;
        }


        /// <summary>
        /// Builds seven settings in ascending table order. From a first fit at 16 (ratio 5.9), the
        /// array holds keys 22, 20, 18, 16 with splitting 3000, then 16 unchanged, 14, 12. Every
        /// entry is cloned so the shared table is never changed.
        /// </summary>
        private static RangeParamSet[] PickFittingSettings(int firstFitIndex)
        {
            List<RangeParamSet> rangeParamSetList = new List<RangeParamSet>();
            var rangeParamSets = GetRangeParams();

            //First fit
            RangeParamSet currentRps = rangeParamSets[firstFitIndex].CloneRangeParamSet();
            // The first fit itself, with its own splitting frequency, becomes the middle reference
            // as entries are inserted before it.
            rangeParamSetList.Add(currentRps);

            int currentIndex = firstFitIndex;
            //For extra-strong FT, use long vowel
            if (currentRps.WarpingRatio < 5.7)
            {
                // A ratio below 5.7 moves to the next key. For example, key 15 (ratio 4.6) gives
                // 16. Exactly 5.7 does not move.
                currentIndex += 1;
                currentRps = rangeParamSets[currentIndex].CloneRangeParamSet();
            }
            else
            {
                //add a copy to avoid reference issue
                currentRps = currentRps.CloneRangeParamSet();
            }
            // The long-vowel variant always uses a splitting frequency of 3000, whatever the table
            // value.
            currentRps.SplittingFrequency = 3000;
            rangeParamSetList.Insert(0, currentRps);


            //2 steps lower
            int firstFitIndex2 = currentIndex;
            // Each stronger step moves two keys up the table and is inserted at the front, so the
            // strongest setting ends up first.
            currentIndex += 2;

            currentRps = rangeParamSets[currentIndex].CloneRangeParamSet();
            currentRps.SplittingFrequency = 3000;
            rangeParamSetList.Insert(0, currentRps);

            //2 steps lower
            currentIndex += 2;
            // Second stronger step, again with splitting 3000.
            currentRps = rangeParamSets[currentIndex].CloneRangeParamSet();
            currentRps.SplittingFrequency = 3000;
            rangeParamSetList.Insert(0, currentRps);

            //2 steps lower
            currentIndex += 2;
            // Third stronger step. From a start of 24 this reaches key 30, the last table entry.
            currentRps = rangeParamSets[currentIndex].CloneRangeParamSet();
            currentRps.SplittingFrequency = 3000;
            rangeParamSetList.Insert(0, currentRps);



            //2 steps upper
            currentIndex = firstFitIndex2 - 2;
            // Weaker steps count down from the possibly shifted index, two keys at a time, and are
            // appended with their table splitting frequency.
            currentRps = rangeParamSets[currentIndex].CloneRangeParamSet();
            rangeParamSetList.Add(currentRps);

            //2 steps upper
            currentIndex -= 2;
            // Four keys below that index. With the lowest start of 5, this is key 1 or 2.
            currentRps = rangeParamSets[currentIndex].CloneRangeParamSet();
            rangeParamSetList.Add(currentRps);

            return rangeParamSetList.ToArray();
        }



        /// <summary>
        /// Fills the shared table on first use under the lock and returns the live dictionary, not
        /// a copy, so callers must clone entries before changing them.
        /// </summary>
        public static Dictionary<int, RangeParamSet> GetRangeParams()
        {
            lock (m_setRangeParamSets_Lock)
            {
                if (_rangeParamSets.Count <= 0)
                {
                    SetRangeParamSets();
                }
            }
            return _rangeParamSets;
        }
        /// <summary>
        /// Entries are key, knee frequency, warping ratio, splitting frequency and 4 kHz target.
        /// The 4 kHz targets rise with the key except at keys 3, 5, 7, 9, 11, 13, 15, 17, 19 and
        /// 22, and the downward scan in UniversalFittingAlgorithm relies on that ordering.
        /// </summary>
        private static void SetRangeParamSets()
        {
            // knee freq, warpingRatio, splittingFrequency, target 4kHz
            _rangeParamSets.Add(1, new RangeParamSet(0, 6.5, 2500, 615));
            // Called only while m_setRangeParamSets_Lock is held and the table is empty, so each
            // key is added once.
            _rangeParamSets.Add(2, new RangeParamSet(0, 5.7, 2500, 702));
            _rangeParamSets.Add(3, new RangeParamSet(0, 4.4, 2500, 909));
            _rangeParamSets.Add(4, new RangeParamSet(100, 5.7, 2500, 784));
            _rangeParamSets.Add(5, new RangeParamSet(100, 4.4, 2500, 986));
            _rangeParamSets.Add(6, new RangeParamSet(200, 5.7, 2500, 867));
            _rangeParamSets.Add(7, new RangeParamSet(200, 4.5, 2500, 1044));
            _rangeParamSets.Add(8, new RangeParamSet(300, 5.8, 2500, 938));
            _rangeParamSets.Add(9, new RangeParamSet(300, 4.5, 2500, 1122));
            _rangeParamSets.Add(10, new RangeParamSet(400, 5.8, 2500, 1021));
            _rangeParamSets.Add(11, new RangeParamSet(400, 4.5, 2500, 1200));
            _rangeParamSets.Add(12, new RangeParamSet(500, 5.8, 2500, 1103));
            _rangeParamSets.Add(13, new RangeParamSet(500, 4.5, 2500, 1278));
            _rangeParamSets.Add(14, new RangeParamSet(600, 5.8, 2500, 1186));
            _rangeParamSets.Add(15, new RangeParamSet(600, 4.6, 2500, 1339));
            _rangeParamSets.Add(16, new RangeParamSet(700, 5.9, 2500, 1259));
            _rangeParamSets.Add(17, new RangeParamSet(700, 4.6, 2500, 1417));
            _rangeParamSets.Add(18, new RangeParamSet(800, 5.8, 2500, 1352));
            _rangeParamSets.Add(19, new RangeParamSet(800, 4.5, 2500, 1511));
            _rangeParamSets.Add(20, new RangeParamSet(900, 5.5, 2500, 1464));
            _rangeParamSets.Add(21, new RangeParamSet(1000, 6.3, 2500, 1476));
            _rangeParamSets.Add(22, new RangeParamSet(1000, 5, 2500, 1600));
            _rangeParamSets.Add(23, new RangeParamSet(1100, 5.7, 2500, 1609));
            _rangeParamSets.Add(24, new RangeParamSet(1200, 6, 2500, 1667));
            _rangeParamSets.Add(25, new RangeParamSet(1300, 6, 2500, 1750));
            // From key 26 on, the table's own splitting frequency is 3000 instead of 2500.
            _rangeParamSets.Add(26, new RangeParamSet(1400, 5.7, 3000, 1856));
            _rangeParamSets.Add(27, new RangeParamSet(1500, 6.1, 3000, 1910));
            _rangeParamSets.Add(28, new RangeParamSet(1600, 6.4, 3000, 1975));
            _rangeParamSets.Add(29, new RangeParamSet(1600, 5.9, 3000, 2007));
            _rangeParamSets.Add(30, new RangeParamSet(1800, 5.7, 3000, 2186));
        }

        private IDictionary<ModeledSSpectraKey, Curve> GetModeledSSpectras()
        {
            // The lock is static but the dictionary belongs to each instance, so it serialises
            // loading across all instances.
            lock (m_ModeledSSpectras_Lock)
            {
                if (_modeledSSpectras.Count <= 0)
                {
                    SetModeledSSpectras();
                }
                // The cache dictionary itself is returned. Lookups after this point happen outside
                // the lock.
                return _modeledSSpectras;
            }
        }


        /// <summary>
        /// Loads one curve per CSV row. Columns 0 to 3 are knee, warping ratio, splitting frequency
        /// and gain position; the remaining columns are values matched to the model's frequency set
        /// in order. Reading stops at the first empty line or empty first field.
        /// </summary>
        private void SetModeledSSpectras()
        {
            bool is8KHzModel = Is8KHzFrequencySet;
            // The frequency set and the file are chosen together, so row lengths must match 23
            // values for 8 kHz models and 24 values for 10 kHz models.
            int[] _frequencySet = is8KHzModel ? _frequencies8kHz : _frequencies10kHz;

            string fileName = is8KHzModel ? "FTModeledSSpectra.csv" : "FT10kModeledSSpectra.csv";

            // The file is read from the configured SDK folder. If it is missing, opening it throws
            // and the cache stays empty.
            string filePath = Path.Combine(SDKAppSettings.ConfigPath, fileName);

            using (StreamReader reader = new StreamReader(filePath, Encoding.Default))
            {
                while (reader.EndOfStream == false)
                {
                    string line = reader.ReadLine();

                    // EOF 
                    if (string.IsNullOrEmpty(line))
                    {
                        // A blank line ends loading. Rows after it are not read.
                        return;
                    }

                    string[] aRows = line.Split(',');
                    if (aRows.Length == 0)
                    {
                        break;
                    }

                    // EOF 
                    if (string.IsNullOrEmpty(aRows[0]))
                    {
                        return;
                    }

                    // Target4kFrequency is set to 0 because the key ignores it.
                    RangeParamSet rangeParamSet = new RangeParamSet(Convert.ToInt32(aRows[0], CultureInfo.InvariantCulture),
                                                                    Convert.ToDouble(aRows[1], CultureInfo.InvariantCulture),
                                                                    Convert.ToInt32(aRows[2], CultureInfo.InvariantCulture),
                                                                    0);

                    // A repeated combination of range values and gain makes Dictionary.Add throw,
                    // leaving the cache partly filled.
                    ModeledSSpectraKey key = new ModeledSSpectraKey(rangeParamSet, Convert.ToInt32(aRows[3], CultureInfo.InvariantCulture));

                    var _data = new List<double>();


                    for (int i = 4; i < aRows.Length; ++i)
                    {
                        _data.Add(Convert.ToDouble(aRows[i], CultureInfo.InvariantCulture));
                    }


                    // Values are paired with frequencies by position, starting at column 4.
                    Curve modeledSSpectra = new Curve(_frequencySet, _data.ToArray());

                    _modeledSSpectras.Add(key, modeledSSpectra);
                }
            }
        }

        /// <summary>
        /// A firmware bandwidth of 8000 or below selects the 8 kHz tables; 8001 and above select
        /// the 10 kHz ones.
        /// </summary>
        private bool Is8KHzFrequencySet
        {
            get { return _audiologyInstrument.Model.FrequencySetProvider.FirmwareBandwidth < 8001; }
        }
        /// <summary>
        /// Builds the unmodeled S-spectrum from a fixed table matching the model's bandwidth. Each
        /// table has exactly one value per frequency in its set.
        /// </summary>
        private void SetSSpectra()
        {
            lock (m_setSSpectra_Lock)
            {
                if (Is8KHzFrequencySet)//8k
                {
                    //8 kHz model frequencies
                    int[] _frequencySet = _frequencies8kHz;
                    // convert value from excel file to polynomial and insert data in Curve object
                    var _data = new[] { 12.10,
                                        13.30,
                                        13.70,
                                        14.80,
                                        16.30,
                                        17.00,
                                        18.30,
                                        19.20,
                                        19.90,
                                        21.10,
                                        22.20,
                                        23.10,
                                        24.20,
                                        25.00,
                                        26.30,
                                        27.20,
                                        28.10,
                                        29.10,
                                        30.30,
                                        42.30,
                                        62.60,
                                        61.30,
                                        33.80 };


                    // 23 values for the 23 frequencies from 50 to 8000 Hz.
                    _sSpectra = new Curve(_frequencySet, _data);
                }
                else //10k
                {
                    //10 kHz model frequencies
                    int[] _frequencySet = _frequencies10kHz;

                    // convert value from excel file to polynomial and insert data in Curve object
                    var _data = new[] { 11.82446577,
                                        12.88875102,
                                        15.14304203,
                                        16.07180997,
                                        17.37489481,
                                        17.74520741,
                                        19.23596729,
                                        20.03622784,
                                        20.85829128,
                                        22.13506402,
                                        23.03005436,
                                        23.99476639,
                                        25.40501314,
                                        26.02157759,
                                        27.33564040,
                                        28.17972083,
                                        29.05431906,
                                        30.01591464,
                                        33.74592357,
                                        50.89231515,
                                        61.99641489,
                                        61.30169279,
                                        49.78760465,
                                        24.22720749 };

                    // 24 values for the 24 frequencies from 50 to 10000 Hz.
                    _sSpectra = new Curve(_frequencySet, _data);
                }
            }
        }
    }
}
