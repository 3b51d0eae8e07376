/*
 * Data types for the frequency range grid: a FrequencyRange is one selectable band with Min,
 * Center and Max frequencies and per-side modeling data, and a FrequencyRangeGroup is a named,
 * selectable set of bands. Building a group sets ParentFrequencyRangeGroup on each of its bands,
 * so a band points to the last group built with it.
 */
using Zenrovio.Hia.Audiology;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Zenrovio.Inspire.FittingViews.WPF.FrequencyRangeSelection
{
    public class FrequencyRange : SelectableBase
    {
        public FrequencyRange(int index, int min, int center, int max)
        {
            Index = index;
            Min = min;
            Center = center;
            Max = max;
        }

        internal FrequencyRangeGroup ParentFrequencyRangeGroup { get; set; }

        public int Min { get; private set; }
        public int Center { get; private set; }
        public int Max { get; private set; }
        public int Index { get; private set; }

        private IEnumerable<ModelingData> _LeftModeling;
        private IEnumerable<ModelingData> _RightModeling;

        public IEnumerable<ModelingData> LeftModeling
        {
            get
            {
                return _LeftModeling;
            }
            set
            {
                // The setter raises a change notification on every assignment, even when the value
                // is unchanged.
                _LeftModeling = value;
                OnPropertyChanged("LeftModeling");
            }
        }

        public IEnumerable<ModelingData> RightModeling
        {
            get
            {
                return _RightModeling;
            }
            set
            {
                _RightModeling = value;
                OnPropertyChanged("RightModeling");
            }
        }
    }

    public class FrequencyRangeGroup : SelectableBase
    {
        public FrequencyRangeGroup(string name, IEnumerable<FrequencyRange> frequencyRanges)
        {
            Name = name;
            _FrequencyRanges = new List<FrequencyRange>(frequencyRanges);
            foreach (var range in _FrequencyRanges)
            {
                range.ParentFrequencyRangeGroup = this;
            }
        }

        public string Name { get; private set; }
        public string SelectionToolTip
        {
            get
            {
                if (FrequencyRangeCount > 0)
                {
                    // Example: bands 250–500 and 500–1000 fill the translated format with 250 and
                    // 1000 in the current culture. An empty group returns an empty string instead,
                    // since Min and Max throw on an empty sequence.
                    return String.Format(System.Globalization.CultureInfo.CurrentCulture, Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.FrequencyRangeSelectionToolTipMinMaxFrequency), GetFrequencyRanges().Min(range => range.Min), GetFrequencyRanges().Max(range => range.Max));
                }

                return String.Empty;
            }
        }

        private readonly IEnumerable<FrequencyRange> _FrequencyRanges;

        public int FrequencyRangeCount { get { return _FrequencyRanges.Count(); } }

        /// <summary>
        /// Returns a new list, so callers cannot change the group's own collection.
        /// </summary>
        internal IEnumerable<FrequencyRange> GetFrequencyRanges() { return new List<FrequencyRange>(_FrequencyRanges); }
    }
}
