using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Model
{
    /// <summary>
    /// Maps per-band digital noise gains to 2cc dB SPL and back, using each band's average device
    /// response plus a fixed calibration offset per band.
    /// </summary>
    public class TinnitusModel
    {
        private readonly IFrequencySetProvider _frequencySetProvider;

        protected ITinnitusModelInputData m_tinnitusModelInputData;
        private double[] m_acousticPlumbingItemOffsets;
        private double[] m_digitalToAcousticCalibrationOffsets;
        private double[] m_withinBandAverageResponses;

        public TinnitusModel(ITinnitusModelInputData tinnitusModelInputData, IFrequencySetProvider frequencySetProvider)
        {
            _frequencySetProvider = frequencySetProvider;

            m_tinnitusModelInputData = tinnitusModelInputData;

            // Sized by band count and indexed by band.Index, so band indexes must run 0..count-1
            // with no gaps.
            m_withinBandAverageResponses = new double[_frequencySetProvider.TinnitusBands.Count()];
            // Starts with one zero offset per input-data point so the averages below can be
            // computed before any plumbing item is set.
            m_acousticPlumbingItemOffsets = Enumerable.Repeat(0, tinnitusModelInputData.Count()).Select(x => (double)x).ToArray();
            // Must run after the offsets array exists, since it reads
            // m_acousticPlumbingItemOffsets per input point.
            CalculateAndSetDeviceSpecificWithinBandAverageResponses();
            SetDigitalToAcusticCalibrationOffsets();
        }

        /// <summary>
        /// Assumes curve frequencies are multiples of 100 starting at 100: 100 maps to 0, 1000 to
        /// 9. Other frequencies land on the wrong slot or go out of range.
        /// </summary>
        private int FindIndexOfFrequency(int frequency)
        {
            return (frequency / 100) - 1;
        }

        /// <summary>
        /// The array must have at least as many entries as the input data, or the average
        /// calculation throws. Averages are recomputed right away, but calibration offsets are not
        /// touched.
        /// </summary>
        public void SetAcousticPlumbingItemOffsets(double[] AcousticPlumbingItemOffsets)
        {
            m_acousticPlumbingItemOffsets = AcousticPlumbingItemOffsets;
            CalculateAndSetDeviceSpecificWithinBandAverageResponses();
        }

        private void SetDigitalToAcusticCalibrationOffsets()
        {
            // -10·log10(16) ≈ -12.04 dB, the per-band share when power is split over 16 bands.
            double maxChannelOutputAdjustment = -10 * Math.Log10(16); // Removes appropriate scaling for number of bands// 12.04
            const double pressureOfFullScaleOutputLevelAdjustment = -41.75; // Scales to units of 2cc dB SPL
            const double pToMaxDigitalConversion = 74;
            double digitalToPressure = maxChannelOutputAdjustment + pressureOfFullScaleOutputLevelAdjustment;

            m_digitalToAcousticCalibrationOffsets = new double[_frequencySetProvider.TinnitusBands.Count()];
            foreach (var band in _frequencySetProvider.TinnitusBands)
            {
                // Width in the provider's frequency units; band 0 counts twice, so a 100-wide band
                // 0 gives 10·log10(200) ≈ 23 dB.
                double bandwidthAdjustment = 10 * Math.Log10(CalculateWidthOfTinnitusBand(band)); // Removes band width // 33
                double totalAdjustment = digitalToPressure + pToMaxDigitalConversion + bandwidthAdjustment;

                // Band 0 gets the wide-band term and a further 20·log10(0.5) ≈ -6.02 dB, so it is
                // both widened and halved in amplitude.
                m_digitalToAcousticCalibrationOffsets[band.Index] = totalAdjustment + AccountForDoubleWideZerothBand(band);
            }
        }
        protected virtual double CalculateWidthOfTinnitusBand(TinnitusBandDefinition band)
        {
            var width = band.Width;
            if (band.Index == 0)
            {
                width += band.Width; //Account for double width at band 0
            }
            return width;
        }

        protected virtual double AccountForDoubleWideZerothBand(TinnitusBandDefinition band)
        {
            if (band.Index != 0)
            {
                return 0d;
            }
            return 20 * Math.Log10(0.5);
        }

        public double[] GetAcousticNoiseSpectrum(double[] digitalValues)
        {
            return Enumerable.Range(0, digitalValues.Length)
                .Select(i => DigitalToAcousticTranslation(digitalValues[i], i))
                .ToArray();
        }

        /// <summary>
        /// Exact inverse of AcousticToDigitalTranslation for the same band; bandIndex past the band
        /// count throws.
        /// </summary>
        public double DigitalToAcousticTranslation(double digitalValue, int bandIndex)
        {
            double result = digitalValue + m_withinBandAverageResponses[bandIndex] + m_digitalToAcousticCalibrationOffsets[bandIndex];
            return result;
        }

        public double AcousticToDigitalTranslation(double acousticValue, int bandIndex)
        {
            double result = acousticValue - m_withinBandAverageResponses[bandIndex] - m_digitalToAcousticCalibrationOffsets[bandIndex];
            return result;
        }

        private void CalculateAndSetDeviceSpecificWithinBandAverageResponses()
        {
            // One combined response per input point, each shifted by the plumbing offset at the
            // same index.
            var combinedResponses = Enumerable.Range(0, m_tinnitusModelInputData.Count())
                                              .Select(x => m_tinnitusModelInputData.CombinedInputResponse(x) + m_acousticPlumbingItemOffsets[x])
                                              .ToArray();

            foreach (var band in _frequencySetProvider.TinnitusBands)
            {
                // Bounds are exclusive, so curve frequencies on a band edge count toward no band.
                var frequenciesInThisBand = _frequencySetProvider.CurveFrequencies.Where(f => band.LowFrequency < f && f < band.HighFrequency).ToArray();
                m_withinBandAverageResponses[band.Index] = GetWithinBandAverage(combinedResponses, frequenciesInThisBand);
            }
        }

        private double GetWithinBandAverage(double[] responses, int[] frequenciesInThisBand)
        {
            // Min, Max and Average throw on an empty sequence, so every band needs at least one
            // curve frequency strictly inside it.
            var responseValuesInThisBand = frequenciesInThisBand.Select(i => FindIndexOfFrequency(i)).Select(x => responses[x]);
            var minResponseInBand = responseValuesInThisBand.Min();
            var maxResponseInBand = responseValuesInThisBand.Max();
            var averageResponseInBand = responseValuesInThisBand.Average();

            // Wow, this is disturbing. In some cases you would prefer min or max as the within bandAverage in order to be robust against
            // device to device variation. Introducing it artificially to respect PCD for now.
            return averageResponseInBand;
        }


        /// <summary>
        /// Expects band 0 first in the array; an empty array throws on the index.
        /// </summary>
        public double GetOverallNoiseLevel(double[] acousticValuesDbSpl)
        {
            //In TATRA, the integration of the total SPL from the acoustic levels is performing assuming even width of 1/2 octave bands is uniform.
            //We have preserved the current state by reducing the 0th band by the equivalent dB amount for which it is too wide
            //Also considered updating the overall noise calculation to account for the uneven band widths but this would require ETS-30/31
            //to change fitting and CyberCom to fix it's presentation.
            //This should only have an impact if we adjust THAT too much from it's default value.
            double[] acousticValuesEvenWidth = acousticValuesDbSpl.ToArray();
            // 10·log10(2) ≈ 3.01 dB, the power excess of a band twice as wide as the others.
            double reductionInDbForDoubleWidth = 10 * Math.Log10(2);
            acousticValuesEvenWidth[0] -= reductionInDbForDoubleWidth;
            return GetOverallNoiseLevelForEqualWidthBands(acousticValuesEvenWidth);
        }

        /// <summary>
        /// Power sum of the bands: two bands at 60 dB SPL give 20·log10(√2·1000) ≈ 63.01 dB.
        /// </summary>
        private double GetOverallNoiseLevelForEqualWidthBands(double[] acousticValuesDbSpl)
        {
            // Ok, lets start by tagging this one up before we even begin: WARNING grade goofiness follows... 

            // Convert dB to pressure...
            var pressureValues = acousticValuesDbSpl.Select(x => ConvertDbSplToPressure(x));

            // Sum pressures...
            var pressureSum = SumSoundPressures(pressureValues, 2.0);

            // Convert back to dB...
            return (ConvertPressureToDbSpl(pressureSum));
        }

        private double ConvertPressureToDbSpl(double pressure)
        {
            return 20 * Math.Log10(pressure);
        }

        private double ConvertDbSplToPressure(double spl)
        {
            return Math.Pow(10.0, spl / 20.0);
        }

        private double SumSoundPressures(IEnumerable<double> soundPressures, double exponent)
        {
            return P_Norm(soundPressures, exponent);
        }

        /// <summary>
        /// Returns (Σ x^p)^(1/p); with p = 2 this is the root of the summed squared pressures. An
        /// empty input gives 0, whose log is negative infinity.
        /// </summary>
        private double P_Norm(IEnumerable<double> xValues, double p)
        {
            var xSum = 0.0;
            foreach (var x in xValues)
            {
                xSum += Math.Pow(x, p);
            }

            return Math.Pow(xSum, 1.0 / p);
        }
    }
}
