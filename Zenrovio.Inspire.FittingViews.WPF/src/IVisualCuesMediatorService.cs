/*
 * Takes visual cue state for adjustments: callers push selected, hovered and weak-selected indices
 * per adjustment name and side, read frequencies selected in basic, store frequency ranges, and
 * highlight ranges or whole curves on multicurve or standard graphs, while
 * VisualCuesMediatorUpdated notifies listeners.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.FrequencyRangeSelection;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    public interface IVisualCuesMediatorService
    {
        /// <summary>
        /// Each pair of overloads differs the same way: the longer one also names the side that
        /// shows symbols, and this one adds increase and decrease flags.
        /// </summary>
        void SetSelectedAdjustmentIndices(string adjustment, Side sideToShowSymbols, Side setFromSide, List<int> selectedFrequencies, bool showIncrease, bool showDecrease);
        void SetSelectedAdjustmentIndices(string adjustment, Side setFromSide, List<int> indices);
        void SetHoveredAdjustmentIndices(string adjustment, Side sideToShowSymbols, Side setFromSide, List<int> hoveredFrequencies);
        void SetHoveredAdjustmentIndices(string adjustment, Side setFromSide, List<int> indices);
        void SetWeakSelectedAdjustmentIndices(string adjustment, Side sideToShowSymbols, Side setFromSide, List<int> weakSelectedFrequencies);
        void SetWeakSelectedAdjustmentIndices(string adjustment, Side setFromSide, List<int> indices);
        /// <summary>
        /// Takes an adjustment name and a flag for whether losing graph focus clears its selection.
        /// </summary>
        void ClearSelectionWhenGraphLosesFocus(string adjustment, bool value);
        List<FrequencyRange> FrequenciesSelectedInBasic(string adjustmentName);
        event EventHandler<VisualCuesUpdatedEventArgs> VisualCuesMediatorUpdated;
        bool ShowingMulticurve { get; }
        void StoreSelectedFrequencyRangesToController(List<FrequencyRange> selectedFrequencyRanges);
        void HighlightMulticurveFrequencyRanges(List<FrequencyHighlightRange> highlightRanges);
        void HighlightStandardCurveFrequencyRanges(List<FrequencyHighlightRange> highlightRanges);
        /// <summary>
        /// This overload narrows highlighting to one curve input level.
        /// </summary>
        void HighlightStandardCurveFrequencyRanges(CurveInputLevel inputLevel, List<FrequencyHighlightRange> highlightRanges);
        void SetFullyHighlightedCurves(CurveInputLevel curveInputLevelToFullyHighlight);
        void SetFullyHighlightedCurves(List<CurveInputLevel> curveInputLevelsToFullyHighlight);
        /// <summary>
        /// Sets or clears full highlight for one input level, unlike the two overloads above, which
        /// only take levels to highlight.
        /// </summary>
        void SetFullyHighlightedCurve(CurveInputLevel curveInputLevelToFullyHighlight, bool hilite);
    }
}
