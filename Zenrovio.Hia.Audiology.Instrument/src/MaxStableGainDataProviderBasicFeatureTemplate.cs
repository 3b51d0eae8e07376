using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Max stable gain data of an instrument: the TK (kneepoint) gain of each band, taken from the
    /// model's maximum gain per band, and the feedback potential of that gain against MSG curves.
    /// </summary>
    public class MaxStableGainDataProviderBasicFeatureTemplate : IMaxStableGainDataProviderFeatureTemplate
    {
        /// <summary>
        /// Added to a band's feedback potential when its kneepoint is over the MSG region, so gain
        /// moved down until no potential remains ends strictly below the MSG.
        /// </summary>
        private const double AdditionalCorrection = 0.1;

        public MaxStableGainDataProviderBasicFeatureTemplate(IAudiologyInstrument instrument)
        {
            Instrument = instrument;
        }

        protected IAudiologyInstrument Instrument { get; private set; }

        /// <summary>
        /// The margin of error is 0 dB: the feedback potential
        /// is the TK gain minus the MSG.
        /// </summary>
        public virtual int MaxStableGainMarginOfError => 0;

        /// <summary>
        /// Rebuilt from the current gains on every call, keyed by band display frequency.
        /// </summary>
        public virtual Curve GetTKCurve(int memoryIndex)
        {
            return Instrument.Model.GetMaxAcousticGainForEachBand(memoryIndex);
        }

        /// <summary>
        /// The largest amount, over the applicable MSG curves, by which the band's TK gain plus the
        /// margin exceeds the MSG of the band (the highest MSG point inside the band's range, or
        /// the MSG at its display frequency when no point falls inside); 0 when none is exceeded.
        /// </summary>
        public double CheckKneepointInMSGRegion(Band band, Curve tkCurve, int memoryIndex, IEnumerable<Curve> applicableMSGCurves)
        {
            if (tkCurve == null || !tkCurve.ContainsKey(band.DisplayFrequency))
            {
                return 0;
            }

            double tkGain = tkCurve[band.DisplayFrequency];
            double feedbackPotential = 0;
            foreach (Curve msgCurve in applicableMSGCurves)
            {
                if (msgCurve == null || msgCurve.Count == 0)
                {
                    continue;
                }

                feedbackPotential = Math.Max(feedbackPotential, tkGain - GetBandMaxStableGain(msgCurve, band) + MaxStableGainMarginOfError);
            }

            return feedbackPotential;
        }

        public double CheckKneepointInMSGRegionWithAdditionalCorrection(Band band, Curve tkCurve, int memoryIndex, IEnumerable<Curve> applicableMSGCurves)
        {
            double feedbackPotential = CheckKneepointInMSGRegion(band, tkCurve, memoryIndex, applicableMSGCurves);
            return feedbackPotential > 0 ? feedbackPotential + AdditionalCorrection : feedbackPotential;
        }

        /// <summary>
        /// For each MSG curve, the TK gain minus the MSG plus the margin at every TK frequency,
        /// with values below 0 (no feedback potential) given as 0. A missing curve gives an empty
        /// curve under its key.
        /// </summary>
        public IDictionary<(MSGCurveIdentifer curveIdentifier, bool isDirectionalityActive), Curve> GetFeedbackPotentialCurves(int memoryIndex
            , Curve tkCurve
            , IDictionary<(MSGCurveIdentifer curveIdentifier, bool isDirectionalityActive), Curve> applicableMSGCurves)
        {
            var feedbackPotentialCurves = new Dictionary<(MSGCurveIdentifer curveIdentifier, bool isDirectionalityActive), Curve>();
            foreach (var msgCurve in applicableMSGCurves)
            {
                var feedbackPotentialCurve = new Curve();
                if (msgCurve.Value != null && msgCurve.Value.Count > 0 && tkCurve != null)
                {
                    foreach (int frequency in tkCurve.Keys)
                    {
                        double feedbackPotential = tkCurve[frequency] - msgCurve.Value.InterpolateToFrequency(frequency) + MaxStableGainMarginOfError;
                        feedbackPotentialCurve.Add(frequency, Math.Max(0, feedbackPotential));
                    }
                }

                feedbackPotentialCurves.Add(msgCurve.Key, feedbackPotentialCurve);
            }

            return feedbackPotentialCurves;
        }

        /// <summary>
        /// The TK curve is rebuilt on every read, so there is no cached state to clear.
        /// </summary>
        public virtual void Reset()
        {
        }

        public void Dispose()
        {
            Instrument = null;
        }

        private static double GetBandMaxStableGain(Curve msgCurve, Band band)
        {
            double bandMaxStableGain = double.MinValue;
            foreach (int frequency in msgCurve.Keys)
            {
                if (frequency >= band.LowFrequency && frequency <= band.HighFrequency)
                {
                    bandMaxStableGain = Math.Max(bandMaxStableGain, msgCurve[frequency]);
                }
            }

            return bandMaxStableGain == double.MinValue ? msgCurve.InterpolateToFrequency(band.DisplayFrequency) : bandMaxStableGain;
        }
    }
}
