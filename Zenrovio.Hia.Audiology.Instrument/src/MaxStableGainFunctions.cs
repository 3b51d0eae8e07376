using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Shared steps of the max stable gain (MSG) feedback checks: which bands and directionality
    /// modes apply, the gain margin (TK gain minus MSG plus the margin of error) and the bands
    /// whose kneepoint gain lies in the MSG region.
    /// </summary>
    public static class MaxStableGainFunctions
    {
        /// <summary>
        /// The bands of the memory with the given index.
        /// </summary>
        public static Bands GetBands(IAudiologyInstrument instrument, int memoryIndex)
        {
            return instrument.GetMemory(memoryIndex).Bands;
        }

        /// <summary>
        /// A band belongs to the channel whose frequency range holds the band's display frequency.
        /// </summary>
        public static bool CheckBandInChannel(Band band, IChannel channel)
        {
            return band.DisplayFrequency >= channel.LowFrequency && band.DisplayFrequency <= channel.HighFrequency;
        }

        /// <summary>
        /// The first channel of the memory that holds the band, or null when none does.
        /// </summary>
        public static IChannel GetChannelContainingBand(IMemory memory, Band band)
        {
            return memory.Channels.FirstOrDefault(channel => CheckBandInChannel(band, channel));
        }

        /// <summary>
        /// Omni comes first (HF directional takes the omni slot), then directional, so on a tie
        /// between modes the omni one wins.
        /// </summary>
        public static IEnumerable<MaxStableGainDirectionalityMode> GetPossibleMSGDirectionalityModes(bool isOmniActive, bool isHFDirectionalActive, bool isDirectionalActive)
        {
            var modes = new List<MaxStableGainDirectionalityMode>();
            if (isOmniActive || isHFDirectionalActive)
            {
                modes.Add(MaxStableGainDirectionalityMode.Omni);
            }

            if (isDirectionalActive)
            {
                modes.Add(MaxStableGainDirectionalityMode.Directional);
            }

            return modes;
        }

        /// <summary>
        /// TK gain minus MSG plus the margin of error, at every MSG frequency the TK curve also
        /// holds; for example TK 40, MSG 35 and margin 3 give 8.
        /// </summary>
        public static Curve GetGainMarginCurve(Curve tkCurve, Curve msgCurve, int maxStableGainMarginOfError)
        {
            var gainMargin = new Curve();
            foreach (int frequency in msgCurve.Keys)
            {
                if (tkCurve.ContainsKey(frequency))
                {
                    gainMargin.Add(frequency, tkCurve[frequency] - msgCurve[frequency] + maxStableGainMarginOfError);
                }
            }

            return gainMargin;
        }

        /// <summary>
        /// The feedback potential curve of each given MSG curve, under the same keys.
        /// </summary>
        public static IDictionary<(MSGCurveIdentifer, bool), Curve> GetCurvesWithFeedbackPotential(
            IMaxStableGainDataProviderFeatureTemplate maxStableGainDataProviderFeatureTemplate,
            IAudiologyInstrument instrument,
            int memoryIndex,
            Curve tkCurve,
            IDictionary<(MSGCurveIdentifer, bool), Curve> msgCurves)
        {
            return maxStableGainDataProviderFeatureTemplate.GetFeedbackPotentialCurves(memoryIndex, tkCurve, msgCurves);
        }

        /// <summary>
        /// The bands of the memory whose kneepoint gain lies in the MSG region of any applicable
        /// curve, each with its feedback potential; empty without a provider or a TK curve.
        /// </summary>
        public static List<FeedbackBand> GetBandsWithPotentialFeedback(
            IMaxStableGainDataProviderFeatureTemplate maxStableGainDataProviderFeatureTemplate,
            IAudiologyInstrument instrument,
            int memoryIndex,
            Curve tkCurve,
            IEnumerable<Curve> applicableMSGCurves)
        {
            var bandsWithPotentialFeedback = new List<FeedbackBand>();
            if (maxStableGainDataProviderFeatureTemplate == null || tkCurve == null || tkCurve.Count == 0)
            {
                return bandsWithPotentialFeedback;
            }

            List<Curve> msgCurves = applicableMSGCurves.ToList();
            foreach (Band band in GetBands(instrument, memoryIndex))
            {
                double feedbackPotential = maxStableGainDataProviderFeatureTemplate.CheckKneepointInMSGRegionWithAdditionalCorrection(band, tkCurve, memoryIndex, msgCurves);
                if (feedbackPotential > 0)
                {
                    bandsWithPotentialFeedback.Add(new FeedbackBand(band, feedbackPotential));
                }
            }

            return bandsWithPotentialFeedback;
        }
    }
}
