using System;

using Zenrovio.Hia;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
namespace Zenrovio.Hia.Audiology.BestFit
{
    /// <summary>
    /// The BestFit preferences class
    /// </summary>
    public class BestFitPreferences
    {
        /// <summary>
        /// Whether execute target fit process or not
        /// </summary>
        public bool TargetFit { get; set; }

        /// <summary>
        /// A flag stored alongside TargetFit and included in ToString; its use lies outside this
        /// class.
        /// </summary>
        public bool TinnitusTargetFitOnly { get; set; }

        /// <summary>
        /// Whether include max output in target fit or not
        /// </summary>
        public bool IncludeMaxOutput { get; set; } = true;

        /// <summary>
        /// Soft and loud weights default to 0 and the average weight to 1, so by default only
        /// average-level targets carry weight.
        /// </summary>
        private double _softTargetWeight;
        
        public double SoftTargetWeight
        {
            get { return _softTargetWeight; }
            // Assignments pass through validateWeight, so a stored weight is always within 0.0 to
            // 1.0 inclusive.
            set { _softTargetWeight = validateWeight(value); }
        }

        private double _averageTargetWeight = 1;
        public double AverageTargetWeight
        {
            get { return _averageTargetWeight; }
            set { _averageTargetWeight = validateWeight(value); }
        }

        private double _loudTargetWeight;
        public double LoudTargetWeight
        {
            get { return _loudTargetWeight; }
            set { _loudTargetWeight = validateWeight(value); }
        }

        /// <summary>
        /// Both bounds are inclusive. NaN fails both comparisons and is therefore rejected.
        /// </summary>
        private static double validateWeight(double weight)
        {
            if (weight <= 1 && weight >= 0)
                return weight;
            // The message is the useful part of this exception; the inner exception holds no
            // detail.
            throw new AudiologyException("Target weights must be between 0.0 and 1.0", new Exception());
        }        
        /// <summary>
        /// Whether execute best fit rules only, set to true when NoModifyGainSettingEvents = false, set to false when NoModifyGainSettingEvents = true
        /// </summary>
        public bool ExecuteBestfitRulesOnly { get; set; }
        /// <summary>
        /// The offset where fatigue signs are after BestFit
        /// </summary>
        public int ThresholdLTASSOffset { get; set; }
        /// <summary>
        /// Desired reserve gain
        /// </summary>
        public int DesiredReserveGain { get; set; }
        /// <summary>
        /// Use optimized target curves: when some frequencies can't reach target, replace some frequencies to allow others reach target
        /// </summary>
        public bool UseOptimizedTargetCurves { get; set; }
        /// <summary>
        /// Get/Set BestFit process type
        /// </summary>
        public BestFitType BestFitType { get; set; }
        /// <summary>
        /// The increment/decrement change type for Experience Level memorization
        /// </summary>
        public ExperienceManagerChangeType ExperienceManagerLevelChangeType { get; set; }
        /// <summary>
        /// The level of experience for Experience Level memorization
        /// </summary>
        public BestFitExperienceLevel ExperienceManagerLevel { get; set; } = BestFitExperienceLevel.Standard;
        /// <summary>
        /// Then default digital volume control range
        /// </summary>
        public int DefaultDigitalVCRange { get; set; }
        /// <summary>
        /// Then best fit pediatric filter group
        /// </summary>
        public PediatricGroup PediatricGroup { get; set; }
        /// <summary>
        /// Get/Set best fit fitting method
        /// </summary>
        public BestFitFitting BestFitFitting { get; set; }
        /// <summary>
        /// Get/Set isSkipTargetMatch
        /// </summary>
        public bool SkipTargetMatch { get; set; }
        /// <summary>
        /// Get/Set isNonAcousticTargetMatchFromEnvironmentSet
        /// </summary>
        public bool IsNonAcousticTargetMatchFromEnvironmentSet { get; set; }

        /// <summary>
        /// Defaults to true, like IncludeMaxOutput, so a new instance applies auto gain adjust
        /// unless it is turned off.
        /// </summary>
        public bool ApplyAutoGainAdjust { get; set; } = true;

        #region ToString
        /// <summary>
        /// Overridden ToString method
        /// </summary>
        /// <returns>A string representing the BestFitPreferences properties</returns>
        public override string ToString()
        {
            // Uses one property per line so the preferences can be read in logs; a new property
            // must be added here by hand.
            string CRLF = Environment.NewLine;
            return "TargetFit:" + TargetFit.ToString() + CRLF +
                "TinnitusTargetFitOnly:" + TinnitusTargetFitOnly.ToString() + CRLF +
                "SoftTargetWeight: " + SoftTargetWeight + CRLF +
                "AverageTargetWeight: " + AverageTargetWeight + CRLF +
                "LoudTargetWeight: " + LoudTargetWeight + CRLF +
                "IncludeMaxOutput: " + IncludeMaxOutput.ToString() + CRLF +
                "ThresholdLTASSOffset: " + ThresholdLTASSOffset + CRLF +
                "DesiredReserveGain: " + DesiredReserveGain + CRLF +
                "UseOptimizedTargetCurves: " + UseOptimizedTargetCurves.ToString() + CRLF +
                "BestFitType: " + BestFitType + CRLF +
                "ExperienceManagerLevelChangeType: " + ExperienceManagerLevelChangeType + CRLF +
                "ExperienceManagerLevel: " + ExperienceManagerLevel + CRLF +
                "DefaultDigitalVCRange: " + DefaultDigitalVCRange + CRLF +
                "PediatricGroup: " + PediatricGroup + CRLF +                
                "BestFitFitting: " + BestFitFitting + CRLF +
                "SkipTargetMatch: " + SkipTargetMatch.ToString() + CRLF +
                "IsNonAcousticTargetMatchFromEnvironmentSet: " + IsNonAcousticTargetMatchFromEnvironmentSet.ToString() + CRLF +
                "ExecuteBestfitRulesOnly:" + ExecuteBestfitRulesOnly.ToString() + CRLF +
                "ApplyAutoGainAdjust: " + ApplyAutoGainAdjust.ToString();
        }
        #endregion
    }
}
