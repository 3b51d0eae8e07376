using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// Used to provide functions for processing Audiograms
    /// </summary>
    public static class AudiogramProcessor
    {
        /// <summary>
        /// App setting key. A missing key leaves processing enabled; a value bool.Parse cannot read
        /// makes every check throw FormatException.
        /// </summary>
        private const string AUDIOGRAM_SETTING_FOR_SUITE = "FillInInvalidAudiograms";


        /// <summary>
        /// Do audiogram processing.
        /// </summary>
        /// <param name="audiogram"></param>
        /// <param name="side"></param>
        /// <param name="fittingFormula"></param>
        public static void DoAudiogramProcessing(Audiogram audiogram, Side side, FittingFormula fittingFormula)
        {
            //bail if the audiogram doesn't exist
            if (audiogram == null)
                return;

            //bail if we aren't allowed to do audiogram processing
            if (!AllowedToDoAudiogramProcessing)
                return;

            //loop if side is both
            foreach (Side singleSide in side.GetSingleSideIterator())
                //if the audiogram isn't valid
                if (!audiogram.Valid(singleSide, fittingFormula))
                {
                    //if we are using Bone Conduction Audiogram Points then do it for Bones/BAHAs
                    if (fittingFormula.UsesBoneConductionAudiogramPoints())
                    {
                        // Only one curve per side is filled: bone thresholds when the formula uses
                        // bone conduction points, otherwise the air curve.
                        // FillInMissingAudiometricThresholds changes the curve it is given and
                        // returns that same instance.
                        AudiogramCurve boneCurve = FillInMissingAudiometricThresholds(audiogram.GetBoneThresholdCurve(singleSide), fittingFormula);
                        audiogram.SetBoneThresholdCurve(singleSide, boneCurve);
                        
                    }
                    //otherwise do it for HAs
                    else
                    {
                        AudiogramCurve atlCurve = FillInMissingAudiometricThresholds(audiogram.GetATLCurve(singleSide), fittingFormula);
                        audiogram.SetATLCurve(singleSide, atlCurve);
                    }
                }
        }

        /// <summary>
        /// checks to see if an audiogram passes the criteria for being similar
        /// </summary>
        /// <param name="leftAudiogram">Left Audiogram curves</param>
        /// <param name="rightAudiogram">Right Audiogram curves</param>
        /// <param name="leftFittingFormula">Fitting formula of the Left device.</param>
        /// <param name="rightFittingFormula">Fitting formula of the Right device.</param>
        /// <returns>True if Audiograms are similar, otherwise False.</returns>
        /// <remarks>This will be used to see if we need to program the two Bhd devices in a binaural fitting with a common fitting profile.</remarks>
        public static bool AreAudiogramsSimilar(AudiogramCurve leftAudiogram,
                                                AudiogramCurve rightAudiogram,
                                                FittingFormula leftFittingFormula,
                                                FittingFormula rightFittingFormula)
        {
            return Audiogram.AreAudiogramsSimilar(leftAudiogram, rightAudiogram, leftFittingFormula, rightFittingFormula);
        }

        /// <summary>
        /// Given an audiogramToPopulate and a FittingFormula, create a combined Audiogram from left and right audiograms if the audiograms are similar enough.
        /// </summary>
        /// <param name="audiogramToPopulate">An audiogram to populate with audiometricCurves</param>
        /// <param name="leftAudiogram">Left Audiogram curves</param>
        /// <param name="rightAudiogram">Right Audiogram curves</param>
        /// <param name="fittingFormula">Fitting formula of a Device.</param>
        /// <returns></returns>
        /// <remarks>This method will return the LEFT audiogram if the two Audiograms aren't similar.</remarks>
        public static Audiogram CombinedAudiogram(Audiogram audiogramToPopulate,
                                                AudiogramCurve leftAudiogram,
                                                AudiogramCurve rightAudiogram,
                                                FittingFormula fittingFormula)
        {
            return Audiogram.CombinedAudiogram(audiogramToPopulate, leftAudiogram, rightAudiogram, fittingFormula);
        }


        /// <summary>
        /// Given a FittingFormula, create a combined Audiogram from left and right audiograms if the audiograms are similar enough.
        /// </summary>
        /// <param name="leftAudiogram">Left Audiogram curves</param>
        /// <param name="rightAudiogram">Right Audiogram curves</param>
        /// <param name="fittingFormula">Fitting formula of a Device.</param>
        /// <returns></returns>
        /// <remarks>This method will return the LEFT audiogram if the two Audiograms aren't similar.</remarks>
        public static Audiogram CombinedAudiogram(AudiogramCurve leftAudiogram,
                                                AudiogramCurve rightAudiogram,
                                                FittingFormula fittingFormula)
        {
            // Always starts from a new Audiogram, so no curves from an earlier fitting carry over.
            return Audiogram.CombinedAudiogram(new Audiogram(), leftAudiogram, rightAudiogram, fittingFormula);
        }

        /// <summary>
        /// This method is for the 'wizard' to undo repatient as we do not save off what was estimated.
        /// That the thresholds that we estimated need to be removed from the audiogram when the user
        /// moves to the next page because the audiogram will be used for pre-loading in the fitting
        /// module and patient module.
        /// </summary>
        /// <param name="audiogram"></param>
        /// <param name="side"></param>
        public static void UnprocessAudiogram(Audiogram audiogram, Side side)
        {
            //bail if the audiogram doesn't exist
            if (audiogram == null)
                return;

            //bail if we aren't allowed to do audiogram processing
            if (!AllowedToDoAudiogramProcessing)
                return;

            //loop if side is both
            foreach (Side singleSide in side.GetSingleSideIterator())
            {
                // Both curves are cleaned whatever the formula, because either one may have been
                // filled by DoAudiogramProcessing.
                AudiogramCurve atlCurve = audiogram.GetATLCurve(singleSide);
                AudiogramCurve boneCurve = audiogram.GetBoneThresholdCurve(singleSide);

                //remove Estimated points
                RemoveEstimatedPoints(atlCurve);
                RemoveEstimatedPoints(boneCurve);

                audiogram.SetATLCurve(singleSide, atlCurve);
                audiogram.SetBoneThresholdCurve(singleSide, boneCurve);
            }
        }

        /// <summary>
        /// This removes values in the audiogramcurve if they are estimated.
        /// </summary>
        /// <param name="audiogramCurve"></param>
        private static void RemoveEstimatedPoints(AudiogramCurve audiogramCurve)
        {
            // Removing from a SortedList while enumerating its Keys throws
            // InvalidOperationException, so the loop walks a copied key list.
            List<int> copyAndListOfKeys = audiogramCurve.Keys.ToList();
            foreach (int key in copyAndListOfKeys)
            {
                if (audiogramCurve[key].AudiogramPointType == AudiogramPointType.Estimated)
                    audiogramCurve.Remove(key);
            }
        }

        /// <summary>
        /// Fill in the audiogram values with either:
        /// 1) a default value of 10dB or 40dB, depending on the fitting formula, if they have a completely empty audiogram
        /// 2) an interpolated value
        /// </summary>
        /// <param name="audiogramCurve"></param>
        /// <param name="fittingFormula"></param>
        /// <returns></returns>
        private static AudiogramCurve FillInMissingAudiometricThresholds(AudiogramCurve audiogramCurve, FittingFormula fittingFormula)
        {
            // Worked out from the curve as passed in, before any estimated point is added.
            IEnumerable<int> missingThresholds = GetMissingThresholdsForCurve(audiogramCurve, fittingFormula);

            //setup a Curve to interpolate values from
            Curve curve = new Curve(audiogramCurve.Keys.ToArray(), audiogramCurve.Values.Select(p => p.Value).ToArray());
            
            // The empty check must run before the placeholders below are added, because they would
            // make Count non-zero.
            bool emptyAudiogram;
            if(curve.Count == 0)
                emptyAudiogram = true;
            else
                emptyAudiogram = false;

            //add thresholds to our Curve and set a dummy value
            foreach (int frequency in missingThresholds)
            {
                // Placeholder -32767.0 is the same value AudiogramCurve uses for a frequency with
                // no measured point.
                curve.Add(frequency, -32767.0);
            }

            //loop through the missing frequencies and interpolate and add them to the audiogramCurve
            foreach (int frequency in missingThresholds)
            {
                double thresholdLevel;

                //if we have nothing then default it to 40dB or 10dB depending on the fitting formula
                if (emptyAudiogram)
                {
                    // Fixed default: 40 dB for every formula except Medtronic, which gets 10 dB.
                    thresholdLevel = (fittingFormula != FittingFormula.Medtronic) ? 40 : 10;
                }
                //otherwise interpolate from what is available
                else
                {
                    //interpolate Missing levels
                    curve.InterpolateMissingUsingLog10();

                    //interpolate to frequency
                    thresholdLevel = curve.InterpolateToFrequency(frequency);
                    //Round to nearest 5dB because patient-live's audiogram only allows thresholds in 5dB steps.
                    thresholdLevel = Math.Round(thresholdLevel / 5) * 5;
                }

                // Add throws ArgumentException if audiogramCurve already holds this frequency.
                audiogramCurve.Add(frequency, new AudiogramPoint(thresholdLevel, AudiogramPointType.Estimated));
            }

            return audiogramCurve;
        }

        /// <summary>
        /// Method calculates the missing thresholds depending on Fitting Formula and what points are valid
        /// </summary>
        /// <param name="audiogramCurve"></param>
        /// <param name="fittingFormula"></param>
        /// <returns></returns>
        private static IEnumerable<int> GetMissingThresholdsForCurve(AudiogramCurve audiogramCurve, FittingFormula fittingFormula)
        {
            IList<int> missingThresholds = new List<int>();

            // DSL v5 adds at most two frequencies, while the other formulas can add up to four.
            if (fittingFormula == FittingFormula.Dslio5Rule)
            {
                //DSLIOv5
                var validPoints = audiogramCurve.Where(k => k.Key >= 250 && k.Key <= 6000);
                // Every key in 250..6000 counts, whatever its point type. With none in that range,
                // 500 and 2000 are used as seed frequencies.
                if (audiogramCurve.Count == 0 || validPoints.Count() == 0)
                {
                    // if audiogram is empty, we need to add key frequencies to use for the permutations
                    missingThresholds.Add(500);
                    missingThresholds.Add(2000);
                }
                else
                {
                    //add the missing frequency in regards to proximity to the available frequency
                    var freq = validPoints.First();

                    // Uses the lowest key in range. At 6000 the nearest lower
                    // Audiogram.FREQUENCIES entry is taken, otherwise the nearest higher one; for
                    // a lowest key of 1000 that is the next listed frequency above 1000.
                    // First/Last throw if no such entry exists.
                    if(freq.Key == 6000)
                    {
                        missingThresholds.Add(
                            Audiogram.FREQUENCIES
                                .Where(f => f < freq.Key)
                                .Last());
                    }
                    else
                    {
                        missingThresholds.Add(
                            Audiogram.FREQUENCIES
                                .Where(f => f > freq.Key)
                                .First());
                    }
                }
            }
            else
            {
                //Old Formula
                foreach (int hz in new int[] { 500, 1000, 2000, 4000 })
                    if (!audiogramCurve.ContainsKey(hz))
                        missingThresholds.Add(hz);
            }

            return missingThresholds;
        }

        /// <summary>
        /// Setting that indicates whether fill in audiograms should be ran or not.  Only used internally to PLC.  Other applications will not have this setting.
        /// If the setting doesn't exist then we want to assume we return true to do audio processing
        /// </summary>
        private static bool AllowedToDoAudiogramProcessing
        {
            get
            {
                // The null check short-circuits, so bool.Parse runs only when the key exists. It
                // accepts "true"/"false" in any case.
                return (ConfigurationManager.AppSettings[AUDIOGRAM_SETTING_FOR_SUITE] == null ||  bool.Parse(ConfigurationManager.AppSettings[AUDIOGRAM_SETTING_FOR_SUITE]));
            }
        }
    }
}
