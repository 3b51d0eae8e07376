using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    public partial class FrequencyTranslationCurveViewModel
    {
        /// <summary>
        /// Whether the instrument of this side supports frequency translation and its current memory has
        /// frequency translation data.
        /// </summary>
        public bool IsFrequencyTranslationSupported
        {
            get
            {
                IMemory memory = GetCurrentMemory();
                return memory != null && memory.FrequencyTranslation != null &&
                       FittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FrequencyTranslation);
            }
        }

        /// <summary>
        /// Whether frequency translation is on in the current memory (the memory's FT enabled flag as
        /// CalculateFTEnabledMemories records it).
        /// </summary>
        public bool IsFrequencyTranslationEnabled
        {
            get
            {
                IMemory memory = GetCurrentMemory();
                return memory != null && _ftEnabledMemories != null &&
                       _ftEnabledMemories.TryGetValue(memory.MemoryIndex, out bool enabled) && enabled;
            }
        }

        /// <summary>
        /// Reads the current memory's frequency translation: the modelled and the entered s curves, the
        /// splitting frequency and the target region (its left edge and width in Hz), then the FT enabled
        /// flags and the curves' visibility.
        /// </summary>
        private void RefreshPoints()
        {
            IMemory memory = GetCurrentMemory();
            IFrequencyTranslation frequencyTranslation = memory?.FrequencyTranslation;
            if (frequencyTranslation != null)
            {
                ModeledSCurve = frequencyTranslation.ModeledSSpectra?.GetResult() is SortedList<int, double> modeled
                    ? new SortedList<int, double>(modeled)
                    : new SortedList<int, double>();
                SortedList<int, double> input = frequencyTranslation.GetSSpectra();
                InputSCurve = input != null ? new SortedList<int, double>(input) : new SortedList<int, double>();
                SplittingFrequency = frequencyTranslation.SplittingFrequency;
                double[] targetRegion = frequencyTranslation.TargetRegion;
                if (targetRegion != null && targetRegion.Length >= 2)
                {
                    TargetRectangleLeft = targetRegion[0];
                    TargetRectangleWidth = targetRegion[1] - targetRegion[0];
                }
            }
            else
            {
                ModeledSCurve = new SortedList<int, double>();
                InputSCurve = new SortedList<int, double>();
            }

            UpdateFTEnabledProperties();
            UpdateCurveVisibility();
        }

        private IMemory GetCurrentMemory()
        {
            IAudiologyInstrument instrument = FittingInstrument?.Instrument;
            return instrument?.GetMemory(FittingInstrument.CurrentMemoryIndex);
        }
    }
}
