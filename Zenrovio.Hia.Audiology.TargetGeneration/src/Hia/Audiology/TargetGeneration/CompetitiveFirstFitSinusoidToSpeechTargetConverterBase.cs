using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// Base of the converters that turn a competitor's sinusoid REIG targets into REIG for
    /// speech. They build, per frequency, a gain-versus-input curve from the sinusoid targets.
    /// </summary>
    public abstract class CompetitiveFirstFitSinusoidToSpeechTargetConverterBase
    {
        /// <summary>
        /// Sinusoid REIG targets: input level to (frequency to gain).
        /// </summary>
        protected SortedList<int, SortedList<int, double>> _sinusoidReigTargets;

        /// <summary>
        /// Gain-versus-input curves: frequency to (input level to gain).
        /// </summary>
        protected SortedList<int, SortedList<double, double>> _inputGainCurves;

        /// <summary>
        /// A copy of the gain-versus-input curves, by frequency.
        /// </summary>
        public SortedList<int, SortedList<double, double>> GetInputGainCurves()
        {
            var copy = new SortedList<int, SortedList<double, double>>(_inputGainCurves.Count);
            foreach (KeyValuePair<int, SortedList<double, double>> curve in _inputGainCurves)
            {
                copy.Add(curve.Key, new SortedList<double, double>(curve.Value.ToDictionary(point => point.Key, point => point.Value)));
            }
            return copy;
        }
    }
}
