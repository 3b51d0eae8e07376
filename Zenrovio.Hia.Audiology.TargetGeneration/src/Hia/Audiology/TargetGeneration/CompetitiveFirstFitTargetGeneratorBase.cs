using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// Base of the generators that reproduce a competitor's first-fit targets from fitted
    /// formulas. It holds the audiogram, the air-conduction thresholds the formulas read (AC250 to
    /// AC8000, their 500/1000/2000 Hz average PTA512 and its degree-of-loss flags), the REIG result
    /// of each frequency, and the sinusoid REIG targets by input level. The formula functions
    /// (If, round, min, less, ...) follow the usual symbolic-regression definitions: a comparison
    /// gives 1 when it holds and 0 otherwise, and If(x, a, b) gives a when x is above 0.
    /// </summary>
    public abstract class CompetitiveFirstFitTargetGeneratorBase
    {
        /// <summary>
        /// Upper bounds (dB HL) of the degrees of loss by pure-tone average: normal up to 25,
        /// mild up to 40, moderate up to 70, severe above.
        /// </summary>
        private const double NormalUpperBound = 25;
        private const double MildUpperBound = 40;
        private const double ModerateUpperBound = 70;

        protected CompetitiveFirstFitTargetGeneratorBase(AudiogramCurve audiogramCurve)
        {
            if (audiogramCurve == null)
            {
                throw new ArgumentNullException("audiogramCurve");
            }

            _internalAudiogram = audiogramCurve;
            _TargetInputLevels = new Dictionary<string, int>();
            _CompetitorTargetFrequencies = new SortedSet<int>();
            _calculatedSinusoidReigTargets = new SortedList<int, SortedList<int, double>>();
        }

        #region Fields

        /// <summary>
        /// The audiogram the targets are for.
        /// </summary>
        protected AudiogramCurve _internalAudiogram;

        /// <summary>
        /// The competitor's input levels, by name (Soft, Average, Loud).
        /// </summary>
        protected Dictionary<string, int> _TargetInputLevels;

        /// <summary>
        /// The frequencies of the competitor's targets.
        /// </summary>
        protected SortedSet<int> _CompetitorTargetFrequencies;

        /// <summary>
        /// Sinusoid REIG targets: input level to (frequency to gain).
        /// </summary>
        protected SortedList<int, SortedList<int, double>> _calculatedSinusoidReigTargets;

        #endregion

        #region Formula inputs and results

        public double AC250 { get; protected set; }
        public double AC500 { get; protected set; }
        public double AC1000 { get; protected set; }
        public double AC2000 { get; protected set; }
        public double AC4000 { get; protected set; }
        public double AC8000 { get; protected set; }

        /// <summary>
        /// The input level the formulas are being evaluated for.
        /// </summary>
        public double Level { get; protected set; }

        /// <summary>
        /// Average of the 500, 1000 and 2000 Hz thresholds.
        /// </summary>
        public double PTA512
        {
            get { return (AC500 + AC1000 + AC2000) / 3.0; }
        }

        public double isNormal
        {
            get { return PTA512 <= NormalUpperBound ? 1 : 0; }
        }

        public double isMild
        {
            get { return PTA512 > NormalUpperBound && PTA512 <= MildUpperBound ? 1 : 0; }
        }

        public double isModerate
        {
            get { return PTA512 > MildUpperBound && PTA512 <= ModerateUpperBound ? 1 : 0; }
        }

        public double isSevere
        {
            get { return PTA512 > ModerateUpperBound ? 1 : 0; }
        }

        public double REIG250 { get; protected set; }
        public double REIG500 { get; protected set; }
        public double REIG750 { get; protected set; }
        public double REIG1100 { get; protected set; }
        public double REIG1500 { get; protected set; }
        public double REIG2000 { get; protected set; }
        public double REIG3000 { get; protected set; }
        public double REIG4000 { get; protected set; }
        public double REIG6000 { get; protected set; }
        public double REIG8000 { get; protected set; }

        #endregion

        #region Targets

        /// <summary>
        /// REIG for speech at the requested input levels and frequencies: input level to
        /// (frequency to gain).
        /// </summary>
        public abstract SortedList<int, SortedList<int, double>> GetReigSpeechTargetCurves(int[] requestedInputLevels, int[] requestedFrequencies);

        /// <summary>
        /// The sinusoid REIG targets the formulas gave: input level to (frequency to gain).
        /// </summary>
        public abstract SortedList<int, SortedList<int, double>> GetREIGSinusoidTargets();

        /// <summary>
        /// True when any target is NaN or infinite.
        /// </summary>
        protected static bool TargetCurvesContainInvalidValues(SortedList<int, SortedList<int, double>> targetCurves)
        {
            return targetCurves.Values.SelectMany(curve => curve.Values).Any(gain => double.IsNaN(gain) || double.IsInfinity(gain));
        }

        /// <summary>
        /// Keeps the sinusoid targets from crossing: taking the three lowest input levels as soft,
        /// average and loud, soft is raised to at least average and loud lowered to at most
        /// average, at every frequency.
        /// </summary>
        protected void CorrectOverlappingTargets()
        {
            if (_calculatedSinusoidReigTargets.Count < 3)
            {
                return;
            }

            SortedList<int, double> soft = _calculatedSinusoidReigTargets.Values[0];
            SortedList<int, double> average = _calculatedSinusoidReigTargets.Values[1];
            SortedList<int, double> loud = _calculatedSinusoidReigTargets.Values[2];

            foreach (int frequency in average.Keys.ToArray())
            {
                soft[frequency] = Math.Max(soft[frequency], average[frequency]);
                loud[frequency] = Math.Min(loud[frequency], average[frequency]);
            }
        }

        #endregion

        #region Formula functions

        protected double If(double condition, double whenAboveZero, double otherwise)
        {
            return condition > 0 ? whenAboveZero : otherwise;
        }

        protected static double round(double value)
        {
            return Math.Round(value, MidpointRounding.AwayFromZero);
        }

        protected static double floor(double value)
        {
            return Math.Floor(value);
        }

        protected static double ceil(double value)
        {
            return Math.Ceiling(value);
        }

        /// <summary>
        /// Natural logarithm.
        /// </summary>
        protected static double log(double value)
        {
            return Math.Log(value);
        }

        protected static double min(double first, double second)
        {
            return Math.Min(first, second);
        }

        protected static double max(double first, double second)
        {
            return Math.Max(first, second);
        }

        protected static double less(double first, double second)
        {
            return first < second ? 1 : 0;
        }

        protected static double less_or_equal(double first, double second)
        {
            return first <= second ? 1 : 0;
        }

        protected static double greater(double first, double second)
        {
            return first > second ? 1 : 0;
        }

        protected static double greater_or_equal(double first, double second)
        {
            return first >= second ? 1 : 0;
        }

        #endregion
    }
}
