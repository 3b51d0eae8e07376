/*
 * Computes sinusoid REIG targets for 40, 60 and 80 dB inputs at ten frequencies from 250 to 8000
 * Hz, all inside the constructor. The audiogram is reduced to six air-conduction values, AC250
 * through AC8000, with any missing frequency filled and each level clamped to 5–90 dB. Those
 * values, together with PTA512 and the isNormal, isMild, isModerate and isSevere values, feed one
 * formula set per level. Each set writes the REIG fields, which CalculateReigValues then stores in
 * _calculatedSinusoidReigTargets. GetReigSpeechTargetCurves later passes the stored targets to
 * ElrotoSinusoidToSpeechTargetConverter, scales the result by 0.6 and forces soft ≥ average ≥ loud
 * at each frequency.
 */
using Zenrovio.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    public class ElrotoTargetGenerator : CompetitiveFirstFitTargetGeneratorBase
    {
        #region Public Member Functions
        /// <summary>
        /// Order matters: the AC values must be set before any formula runs, and every level must
        /// be computed before the invalid-value check on _calculatedSinusoidReigTargets.
        /// </summary>
        public ElrotoTargetGenerator(AudiogramCurve audiogramCurve)
            : base(audiogramCurve)
        {
            // Competito Ref; Access.h PubDefToInput
            // this represents the level of the signal that is entering the microphone of the hearing instrument.
            _TargetInputLevels["Soft"] = 40;
            _TargetInputLevels["Average"] = 60;
            _TargetInputLevels["Loud"] = 80;
            // These match the ten keys CalculateReigValues writes, one per REIG field.
            _CompetitorTargetFrequencies = new SortedSet<int> { 250, 500, 750, 1100, 1500, 2000, 3000, 4000, 6000, 8000 };

            // The thresholds and the exception message both use _internalAudiogram, not the
            // audiogramCurve argument.
            CalculateAirConductionThresholds(_internalAudiogram);

            foreach (int targetInputLevel in _TargetInputLevels.Values)
            {
                // Each level adds one entry keyed by that level; a repeated level would make the
                // Add in CalculateReigValues throw.
                CalculateReigValues(targetInputLevel);
            }

            // Any invalid target makes construction throw an AudiologyException carrying the
            // audiogram text, so no instance is returned with such targets.
            bool containsNan = TargetCurvesContainInvalidValues(_calculatedSinusoidReigTargets);

            if (containsNan)
            {
                string message = "The Elroto Targets contain some invalid values for the audiogram: " + _internalAudiogram.ToString();
                throw new AudiologyException(message);
            }

            // This parameterless call is not the overload below, which takes explicit curves; it
            // runs only once the check has passed.
            CorrectOverlappingTargets();
        }

        #endregion

        #region ConstructAudiogramCurve
        /// <summary>
        /// One goal is to limit the high frequency extrapolation. The model definition was modified to include
        /// all PTS analysis data, and extrapolation to 6000 and 8000 do not exceed 10.5 dB with PTA512 = 16. We have
        /// sufficient frequencies to extrapolate for the audiogram between 250 and 8000.
        /// </summary>
        /// <param name="audiogramCurve"></param>
        private void CalculateAirConductionThresholds(AudiogramCurve audiogramCurve)
        {
            // Only points of type Normal whose value is not -32767 are kept, before any filling.
            SortedList<int, double> audiogram = new Curve();

            foreach (KeyValuePair<int, AudiogramPoint> audiogramPoint in audiogramCurve)
            {
                if ((audiogramPoint.Value.AudiogramPointType == AudiogramPointType.Normal)
                    && (audiogramPoint.Value.Value != -32767))
                {
                    audiogram.Add(audiogramPoint.Key, audiogramPoint.Value.Value);
                }
            }

            // All six frequencies must be present before the AC fields are read. Each missing one
            // is filled from the kept points by SpectralConverter.ConvertFrequencySet, and the
            // results are paired with missingFrequencies by index.
            int[] requiredFrequencies = new int[] { 250, 500, 1000, 2000, 4000, 8000 };
            int[] missingFrequencies = requiredFrequencies.Except(audiogram.Keys).ToArray();

            if (missingFrequencies.Length > 0)
            {
                // do the extrapolation (levels move but this guarantees
                // that there are sufficient frequency points for 250-8000 analysis).

                double[] extrapolatedLevels = SpectralConverter.ConvertFrequencySet(audiogram.Keys.ToArray(), audiogram.Values.ToArray(),
                    missingFrequencies, ExtensionMethod.Sinusoid, ExtensionMethod.Sinusoid);

                for (int index = 0; index < missingFrequencies.Length; index++)
                {
                    int frequency = missingFrequencies[index];
                    audiogram.Add(frequency, extrapolatedLevels[index]);
                }
            }

            int lowestFrequency = audiogram.Keys.Min();
            int highestFrequency = audiogram.Keys.Max();

            #region Hearing level adjustment to keep the target in a range from 5 to 90 HL

            // Clamping comes after filling, so filled levels are bounded too; for example, -10
            // becomes 5 and 100 becomes 90. The lower bound also keeps the divisors AC250, AC500
            // and AC8000 in the formulas nonzero.
            LimitAudiogramToBetweenFiveAndNinety(audiogram);

            // get the constituent ACs to fit
            this.AC250 = audiogram[250];
            this.AC500 = audiogram[500];
            this.AC1000 = audiogram[1000];
            this.AC2000 = audiogram[2000];
            this.AC4000 = audiogram[4000];
            this.AC8000 = audiogram[8000];

            #endregion
        }


        // applies the strict bounds to the audiogram.
        private void LimitAudiogramToBetweenFiveAndNinety(SortedList<int, double> audiogram)
        {
            // Keys are copied first because the loop writes back into the same SortedList, which
            // would break a live enumeration of its keys.
            int[] frequencies = audiogram.Keys.ToArray();

            foreach (int frequency in frequencies)
            {
                audiogram[frequency] = Math.Max(audiogram[frequency], 5);
                audiogram[frequency] = Math.Min(audiogram[frequency], 90);
            }
        }


        #endregion

        #region CalculateReigValues
        /// <summary>
        /// Any level other than 40, 60 or 80 matches no case, so the REIG fields keep what the
        /// previous call left. The ten values are copied into a new list keyed by frequency, so
        /// later formula runs do not change stored targets.
        /// </summary>
        private void CalculateReigValues(int targetInputLevel)
        {
            switch (targetInputLevel)
            {
                case 40:
                    CalculateReigValues_40_dB(targetInputLevel);
                    break;
                case 60:
                    CalculateReigValues_60_dB(targetInputLevel);
                    break;
                case 80:
                    CalculateReigValues_80_dB(targetInputLevel);
                    break;
            }

            SortedList<int, double> sinusoidReigTargets = new SortedList<int, double>(_CompetitorTargetFrequencies.Count);
            sinusoidReigTargets[250] = REIG250;
            sinusoidReigTargets[500] = REIG500;
            sinusoidReigTargets[750] = REIG750;
            sinusoidReigTargets[1100] = REIG1100;
            sinusoidReigTargets[1500] = REIG1500;
            sinusoidReigTargets[2000] = REIG2000;
            sinusoidReigTargets[3000] = REIG3000;
            sinusoidReigTargets[4000] = REIG4000;
            sinusoidReigTargets[6000] = REIG6000;
            sinusoidReigTargets[8000] = REIG8000;

            _calculatedSinusoidReigTargets.Add(targetInputLevel, sinusoidReigTargets);
        }

        /// <summary>
        /// Writes all ten REIG fields for the 40 dB input. The isNormal, isMild, isModerate and
        /// isSevere values, and the results of greater, less and similar helpers, are used as
        /// numbers: added, subtracted or multiplied into the terms.
        /// </summary>
        private void CalculateReigValues_40_dB(int targetInputLevel)
        {
            // The targetInputLevel parameter is not read in this method; Level is set to the
            // matching constant instead.
            this.Level = 40;

            REIG250 = round(0.006833244309 * this.AC250 * this.PTA512) +
                min(this.If(this.isSevere, 16.00003406, (0.1999996762 * this.AC250)), 0.004443921434 * this.AC250 * this.AC500 +
                0.004443921434 * this.AC250 * this.If(this.isSevere, -4.993516021, this.AC250)) - round(0.1262685049 * max(AC1000, AC2000 - 0.1262685049 * this.PTA512));

            REIG500 = round(0.002087998785 * this.AC250 * this.If(this.isSevere, 85.07467754, this.AC500) + 0.005217820748 * this.AC500 * max(this.PTA512 + 0.1674151573 * this.AC4000, 64.25769993));

            REIG750 = round(3.073624111 * this.isSevere + 0.2102145376 * this.AC1000 + 2.637686827 / this.AC500 + 0.005085842991 * this.AC500 * this.PTA512);

            REIG1100 = round(this.isMild + 0.1990238072 * this.AC1000 + 0.05015006578 * this.AC4000 * this.isSevere + 0.004417159787 * this.AC1000 * this.PTA512 +
                0.03471271433 * max(this.AC2000, this.AC1000 + this.isMild + round(0.05015006578 * this.AC4000 * this.isSevere)));

            REIG1500 = round(0.3161288503 * this.AC2000 + 0.004616683532 * max(this.AC1000, 0.3161288503 * this.AC2000) *
                max(this.PTA512, this.AC4000 - 40.47757392) - this.isModerate - greater(25.45798498, this.AC1000) - 0.08232843819 * this.PTA512);

            REIG2000 = round(0.0009338537075 * this.AC1000 * this.PTA512 + 0.05306740799 * min(this.AC4000, 84.61764692) +
                min(19.09917979 + this.AC500, this.isSevere + 0.4940020222 * this.AC2000)) - 7;

            REIG3000 = round(round(0.2505990058 * this.AC4000 + this.If(this.isModerate, 0.6719241261, this.isMild) + min(this.AC500, 0.2646290312 * this.AC2000) -
                3.112550994 - greater_or_equal(50.89493098, this.AC4000)) - 0.02847372265 * this.AC4000 * this.isSevere);

            // REIG4000 is not rounded as a whole: a quotient over 180.0537884 + 6.607683648·AC8000
            // is added to a rounded part, so it can carry a fraction.
            REIG4000 = -(this.AC8000 * less(this.AC500, 0.2442766656 * this.AC4000) * min(this.AC2000, this.AC8000 + -180.0537884 / this.AC8000)) / (180.0537884 + 6.607683648 * this.AC8000) +
                round(-180.0537884 / this.AC8000 + 0.500014873 * min(80.5692008, this.AC4000) - 6.607683648 * this.isSevere) - this.isNormal;

            REIG6000 = 2 * this.isSevere * greater(max(0.08703426373 * this.AC250 * this.PTA512 - 248.4641672, 50.93179322), this.AC4000) +
                ceil((2.347101415 + this.AC8000 - 0.07467243396 * this.PTA512) / (2.672861028 + this.isSevere * greater(max(0.08703426373 * this.AC250 * this.PTA512 - 248.4641672, 50.93179322), this.AC4000))) -
                3 * greater(max(0.08703426373 * this.AC250 * this.PTA512 - 248.4641672, 50.93179322), this.AC4000);

            REIG8000 = round(min(max(181.874957 / this.PTA512, 73.25068988 + this.AC500 - this.AC4000), 90.93747849 / this.PTA512 + 0.3949944893 * min(this.AC8000, 82.4891163) - 14.72074811)) -
                9.999988895 * this.isSevere;
        }

        private void CalculateReigValues_60_dB(int targetInputLevel)
        {
            // Set before the formulas because REIG250 below reads Level inside less_or_equal.
            this.Level = 60;

            // REIG 250 Hz Target Calculation for 60 dB
            REIG250 = round(4.476462789 + 0.006951188949 * this.AC250 * this.PTA512 + greater(max(this.PTA512, this.AC250), min(60.82078357, this.PTA512)) - 0.1075194999 * max(this.AC2000, this.AC1000)) -
                min(this.AC2000 / this.AC250, 4) * less_or_equal(this.Level + this.AC500, this.AC4000);

            // REIG 500 Hz Target Calculation for 60 dB
            REIG500 = floor(0.002102917873 * this.AC500 * max(107.6901491 + this.AC250, 2.064645266 * this.PTA512 + min(7.868899152 + this.AC4000, this.AC250 + 13.66315463 * this.isSevere)));

            // REIG 750 Hz Target
            REIG750 = round(0.1542273197 * this.AC1000 + 0.05313490179 * this.AC4000 * this.isSevere + 0.003793888029 * this.AC500 * max(this.PTA512 + this.isSevere, this.AC1000) +
                greater_or_equal(this.AC500, this.PTA512 + 0.1542273197 * this.AC1000));

            REIG1100 = this.isMild + ceil(0.005815517301 * this.AC1000 * this.PTA512 + max(0.03661095277 * this.AC4000, 2.905367759) - this.isNormal) -
                less(this.isSevere, less_or_equal(this.If(this.isModerate, this.AC250, this.AC1000), this.AC500));

            // REIG1500 Target in Hz
            REIG1500 = round(2.189554726 * this.isSevere + 0.003390188145 * this.AC1000 * this.AC2000 + 0.01407552708 * this.If(this.isModerate, this.AC2000, this.AC1000) * greater_or_equal(this.If(this.isModerate, this.AC2000, this.AC1000), this.AC2000) +
                0.1575036782 * max(this.If(this.isModerate, this.AC2000 - 0.003390188145 * this.AC1000 * this.AC2000, this.AC2000), this.PTA512));

            // REIG 2000Hz Target
            REIG2000 = round(this.isSevere + max(8.290963487, 0.4064945446 * this.AC2000)) + floor(0.0006222163131 * max(this.AC4000 - this.AC2000, this.AC1000) * max(this.AC500 + this.AC4000 - this.AC2000, this.If(this.isSevere, 8.290963487, this.AC4000))) - 4.999999906;

            // REIG3000Hz Target
            REIG3000 = 0.1999963999 * this.If(this.isSevere, 59.99985634, min(55.00019401 + this.AC500, this.AC4000)) + min(0.7999945188 * this.AC500, 0.1999963999 * this.AC2000 + this.If(less(min(this.PTA512, this.AC500), 59.99985634), greater_or_equal(this.AC4000, 59.99985634), -0.999863837)) - 4.999622186;

            // REIG 4000 Hz Target
            REIG4000 = (21.01228877 * this.AC4000 - 351.164849) / (max(max(52.66224336, this.PTA512 + 0.399001019 * this.AC4000 + -1410.890647 / this.AC250 - 6.668247051), this.AC4000 + this.PTA512 - this.AC500 - this.AC1000) - log(this.AC250));

            // 60 dB REIG 6000 Target
            REIG6000 = floor(min(this.AC4000, 60.17219723) / (1 + this.PTA512)) + min(13.00000199 * this.isSevere + floor(0.2554171384 * this.AC8000) + greater_or_equal(this.If(this.PTA512 - 60.17219723, 0.2554171384, this.AC4000),
                60.17219723) - this.isSevere * floor(0.2554171384 * this.AC8000) - less(this.If(this.PTA512 - 60.17219723, 0.2554171384, this.AC4000), 60.17219723), this.AC500) - 2 * less(this.If(this.PTA512 - 60.17219723, 0.2554171384, this.AC4000), 48.32702301);

            // 60 dB REIG 8000 Target
            REIG8000 = ceil(min(less_or_equal(this.PTA512, 79.81208287), this.isNormal + 0.2561571632 * this.AC8000 + greater_or_equal(38.16854306, this.PTA512) - 13.76565993) - this.isSevere) - less(79.81208287, this.PTA512);
        }

        /// <summary>
        /// REIG500 here divides by AC250 - 287.3623831, which after the 5–90 clamp always lies
        /// between about -282.36 and -197.36.
        /// </summary>
        private void CalculateReigValues_80_dB(int targetInputLevel)
        {
            this.Level = 80;
            // 80 dB REIG 250 Target
            REIG250 = 4 + less(this.AC250, this.AC500) + round(0.006189182472 * this.AC250 * this.PTA512 - 0.4302364482 * this.isModerate) - round(0.1927146354 * max(this.AC2000 + this.AC4000 - 45.17253309 - this.PTA512, this.If(this.isSevere, this.AC250, this.PTA512)));

            // REIG500 80dB Target
            REIG500 = round((min(16.45065864 * max(this.AC2000, this.AC1000) - 644.9580817, 644.9580817) - this.PTA512 * max(16.45065864, this.AC500)) / (this.AC250 - 287.3623831));

            // REIG750 80 dB Target
            REIG750 = round(0.003857709374 * this.AC500 * this.AC1000 + max(1.564010555, -218.7670842 / this.PTA512 + 0.08559872111 * this.AC4000 * this.isSevere));

            // REIG 1100 Hz Target Creation
            REIG1100 = ceil(this.isSevere + this.AC1000 / this.PTA512 + 0.004113716177 * this.AC1000 * this.PTA512 - 0.1674216643 - this.isModerate - greater_or_equal(19.88228117, this.PTA512));

            // 80 dB REIG 1500 Target
            REIG1500 = round(0.7403958914 + 2.735730463 * this.isSevere + 0.002432154012 * this.AC1000 * this.AC2000 + 0.06979441548 * max(this.PTA512, this.AC2000 + this.isSevere)) - this.isNormal;

            // 80 dB REIG 2000 Target
            REIG2000 = round(0.135242097 * this.AC2000 + 0.1363735416 * min(1.320730494 * this.PTA512, this.AC2000 + 60.41176702 / this.PTA512)) - 4;

            // 80 dB REIG 3000 Target
            REIG3000 = round(0.1333680742 * min(this.AC4000, 11.40371016 * this.AC500 * this.AC500 / this.AC2000)) +
                floor(0.07957372963 * this.If(this.isSevere, 11.40371016 + this.AC2000 - this.AC4000, 1.444149235 * this.AC2000 - 0.4441492353 * this.AC500)) - 3;
        
            // REIG 4000 80 dB Target
            REIG4000 = this.If(greater(this.PTA512, 59.95041496), this.If(this.isModerate, 419.9974988 * this.AC4000 / (this.PTA512 * min(this.PTA512, this.AC250)), 1.999955492), round(5.492922568 + 0.2670869325 * min(this.AC500, this.AC4000 - 45.00259128)));
       
            // 80 dB REIG 6000 Target
            REIG6000 = ceil(0.09542857226 * this.AC8000 + 1.601031861 * greater(this.AC4000, 57.24079934) - 4.127342525 - 2.173763546 * less(63.1944567, this.PTA512)) - this.isSevere * floor(0.001308936571 * this.AC250 * this.AC4000);
            
            // REIG8000 80 dB Target
            REIG8000 = greater(6356.835875, this.AC4000 * min(this.AC250, this.PTA512)) - 16; 
        }

        private void PopulateReigCurve(int targetInputLevel)
        {
            SortedList<int, double> sinusoidReigTargets = new SortedList<int, double>(10);

            sinusoidReigTargets.Add(250, REIG250);
            sinusoidReigTargets.Add(500, REIG500);
            sinusoidReigTargets.Add(750, REIG750);
            sinusoidReigTargets.Add(1100, REIG1100);
            sinusoidReigTargets.Add(1500, REIG1500);
            sinusoidReigTargets.Add(2000, REIG2000);
            sinusoidReigTargets.Add(3000, REIG3000);
            sinusoidReigTargets.Add(4000, REIG4000);
            sinusoidReigTargets.Add(6000, REIG6000);
            sinusoidReigTargets.Add(8000, REIG8000);

            _calculatedSinusoidReigTargets.Add(targetInputLevel, sinusoidReigTargets);
        }

        #endregion

        #region Methods for converting the REIG input to gain curves into REIG @ speech curves

        /// <summary>
        /// Each call builds a new converter from the stored targets, then scales and corrects its
        /// curves in that order. requestedInputLevels needs at least three distinct levels, because
        /// CorrectOverlappingTargets reads Keys[2].
        /// </summary>
        public override SortedList<int, SortedList<int, double>> GetReigSpeechTargetCurves(int[] requestedInputLevels, int[] requestedFrequencies)
        {
            SortedList<int, SortedList<int, double>> reigSpeechCurves =
                new SortedList<int, SortedList<int, double>>(requestedInputLevels.Count());

            ElrotoSinusoidToSpeechTargetConverter sinusoidToSpeechTargetConverter =
                new ElrotoSinusoidToSpeechTargetConverter(_calculatedSinusoidReigTargets);

            reigSpeechCurves = sinusoidToSpeechTargetConverter.GetReigSpeechCurves(requestedInputLevels, requestedFrequencies);

            ApplyCompetitiveTargetExperienceOffset(reigSpeechCurves);

            CorrectOverlappingTargets(reigSpeechCurves);

            return reigSpeechCurves;
        }

        /// <summary>
        /// The nested lists are rebuilt, so a caller changing the result leaves
        /// _calculatedSinusoidReigTargets unchanged.
        /// </summary>
        public override SortedList<int, SortedList<int, double>> GetREIGSinusoidTargets()
        {
            SortedList<int, SortedList<int, double>> sinusoidReigTargets = new SortedList<int, SortedList<int, double>>();

            foreach (KeyValuePair<int, SortedList<int, double>> val in _calculatedSinusoidReigTargets)
            {
                SortedList<int, double> reigTargets = new SortedList<int, double>();
                foreach (int freqKey in val.Value.Keys)
                {
                    reigTargets.Add(freqKey, val.Value[freqKey]);
                }
                sinusoidReigTargets.Add(val.Key, reigTargets);
            }

            return sinusoidReigTargets;
        }

        /// <summary>
        /// A fresh converter is built on every call, so the curves reflect any change made to the
        /// stored targets after construction, such as by the method at the end of this class.
        /// </summary>
        public SortedList<int, SortedList<double, double>> GetInputGainCurves(int[] requestedInputLevels)
        {
            ElrotoSinusoidToSpeechTargetConverter sinusoidToSpeechTargetConverter =
                new ElrotoSinusoidToSpeechTargetConverter(_calculatedSinusoidReigTargets);

            SortedList<int, SortedList<double, double>> inputGainCurves = sinusoidToSpeechTargetConverter.GetInputGainCurves();

            return inputGainCurves;
        }

        /// <summary>
        /// Multiplies every gain by 0.6 in place; for example, 20 dB becomes 12 dB. Frequencies
        /// come from the first level's curve, and all levels share them because each was sampled at
        /// the same requestedFrequencies. An empty targetCurves makes inputLevels[0] throw.
        /// </summary>
        private void ApplyCompetitiveTargetExperienceOffset(SortedList<int, SortedList<int, double>> targetCurves)
        {
            int[] inputLevels = targetCurves.Keys.ToArray();
            int[] frequencies = targetCurves[inputLevels[0]].Keys.ToArray();

            foreach (int inputLevel in inputLevels)
            {
                foreach (int frequency in frequencies)
                {
                    targetCurves[inputLevel][frequency] = 0.6 * targetCurves[inputLevel][frequency];
                }
            }
        }


        /// <summary>
        /// Keys are sorted, so Keys[0], [1] and [2] are the three lowest levels, taken as soft,
        /// average and loud. Any higher level is left unchanged, and fewer than three throws
        /// ArgumentOutOfRangeException. At each frequency of the average curve, soft is raised to
        /// average and loud is lowered to average. For example, soft 10, average 12 and loud 14
        /// become 12, 12 and 12.
        /// </summary>
        protected void CorrectOverlappingTargets(SortedList<int, SortedList<int, double>> targetCurves)
        {
            int inputSofKey = targetCurves.Keys[0];
            int inputAvgKey = targetCurves.Keys[1];
            int InputLoudKey = targetCurves.Keys[2];

            SortedList<int, double> soft = targetCurves[inputSofKey];
            SortedList<int, double> avg = targetCurves[inputAvgKey];
            SortedList<int, double> loud = targetCurves[InputLoudKey];

            int[] softFreqs = avg.Keys.ToArray();

            foreach (int freq in softFreqs)
            {
                if (soft[freq] < avg[freq])
                {
                    soft[freq] = avg[freq];
                }
            }

            foreach (int freq in softFreqs)
            {
                if (loud[freq] > avg[freq])
                {
                    loud[freq] = avg[freq];
                }
            }
        }


        #endregion

        #region debug strings
        /// <summary>
        /// Replaces the stored sinusoid targets with fixed values: one ten-value array each for
        /// levels 40, 60 and 80, written by position onto the sorted frequency keys 250 through
        /// 8000. Any other level reuses the array chosen last, starting with the 40 dB one. Each
        /// stored curve needs at least ten frequencies, or Keys[index] throws.
        /// </summary>
        public void Debug_Force_Adrian_30_40_50_60_REIG_Values()
        {
            double[] sof = new double[] { 2.999994, 11, 15, 18, 20, 22, 26, 27, 26, 15 };
            double[] mod = new double[] { 5, 8, 11, 14, 15, 16, 17.99998, 17.70933, 17, 1 };
            double[] loud = new double[] { 2, 4, 6, 8, 9, 10, 9, 9, 5, -15 };

            double[] adrianReigValues = sof;

            int[] inputLevels = _calculatedSinusoidReigTargets.Keys.ToArray();

            foreach (int inputLevel in inputLevels)
            {
                if (inputLevel == 40)
                {
                    adrianReigValues = sof;
                }
                else if (inputLevel == 60)
                {
                    adrianReigValues = mod;
                }
                else if (inputLevel == 80)
                {
                    adrianReigValues = loud;
                }

                for (int index = 0; index < adrianReigValues.Length; index++)
                {
                    int frequency = _calculatedSinusoidReigTargets[inputLevel].Keys[index];

                    _calculatedSinusoidReigTargets[inputLevel][frequency] = adrianReigValues[index];
                }
            }
        }
        #endregion
    }
}
