/*
 * Event data for a visual cue update. It carries the target side, the side the change came from, a
 * curve input level, per-side lists of selected, hovered and weakly selected indices, and optional
 * highlighted frequency ranges. The constructor stores the caller's dictionaries and list as they
 * are passed, not copies, so both the caller and the handlers see the same objects. The Left and
 * Right properties read a side's entry straight from the dictionary.
 */
using Zenrovio.Hia.Audiology;
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class VisualCuesUpdatedEventArgs : EventArgs
    {
        private readonly Side _side;
        private readonly Side _setFromSide;
        /// <summary>
        /// The new dictionaries created here are replaced by the constructor's arguments, so each
        /// field ends up holding what the caller passed, null included.
        /// </summary>
        private Dictionary<Side, List<int>> _selectedIndices = new Dictionary<Side, List<int>>();
        private readonly Dictionary<Side, List<int>> _hoveredIndices = new Dictionary<Side, List<int>>();
        private readonly Dictionary<Side, List<int>> _weakSelectedIndices = new Dictionary<Side, List<int>>();
        private readonly List<FrequencyHighlightRange> _highlightedFrequencyRanges = new List<FrequencyHighlightRange>();

        public VisualCuesUpdatedEventArgs(Side side, Side setFromSide, CurveInputLevel curveInputLevel, Dictionary<Side, List<int>> selectedIndices, Dictionary<Side, List<int>> hoveredIndices, Dictionary<Side, List<int>> weakSelectedIndices, List<FrequencyHighlightRange> highlightedFrequencyRanges)
        {
            _side = side;
            _setFromSide = setFromSide;
            _selectedIndices = selectedIndices;
            _hoveredIndices = hoveredIndices;
            _weakSelectedIndices = weakSelectedIndices;
            _highlightedFrequencyRanges = highlightedFrequencyRanges;
            this.CurveInputLevel = curveInputLevel;
            // For Side.Both, the selected list of the source side is copied by reference to the
            // other side's key, which changes the caller's dictionary. Example: Right holds [2, 5]
            // and setFromSide is Right, so Left now points to that same list, and later edits to
            // either side show in both. Any other setFromSide leaves the dictionary as it was. The
            // source key must be present.
            if (_side == Side.Both)
            {
                switch (_setFromSide)
                {
                    case Side.Right:
                        this._selectedIndices[Side.Left] = this._selectedIndices[Side.Right];
                        break;

                    case Side.Left:
                        this._selectedIndices[Side.Right] = this._selectedIndices[Side.Left];
                        break;
                }
            }
        }

        /// <summary>
        /// Passes null for the ranges, so HighlightedFrequencyRanges returns null for objects built
        /// this way.
        /// </summary>
        public VisualCuesUpdatedEventArgs(Side side, Side setFromSide, CurveInputLevel curveInputLevel, Dictionary<Side, List<int>> selectedIndices, Dictionary<Side, List<int>> hoveredIndices, Dictionary<Side, List<int>> weakSelectedIndices) :
            this(side, setFromSide, curveInputLevel, selectedIndices, hoveredIndices, weakSelectedIndices, null)
        {
        }

        public Side Side
        {
            get { return _side; }
        }

        public Side SetFromSide
        {
            get { return _setFromSide; }
        }

        public Dictionary<Side, List<int>> SelectedIndices
        {
            get { return _selectedIndices; }
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException when the side has no entry.
        /// </summary>
        public List<int> LeftSelectedIndices
        {
            get { return this.SelectedIndices[Side.Left]; }
        }

        public List<int> RightSelectedIndices
        {
            get { return this.SelectedIndices[Side.Right]; }
        }

        public Dictionary<Side, List<int>> HoveredIndices
        {
            get { return _hoveredIndices; }
        }

        /// <summary>
        /// Same lookup rule as the selected lists: the side's key must be present.
        /// </summary>
        public List<int> LeftHoveredIndices
        {
            get { return this.HoveredIndices[Side.Left]; }
        }

        public List<int> RightHoveredIndices
        {
            get { return this.HoveredIndices[Side.Right]; }
        }

        public Dictionary<Side, List<int>> WeakSelectedIndices
        {
            get { return _weakSelectedIndices; }
        }

        public List<int> LeftWeakSelectedIndices
        {
            get { return this.WeakSelectedIndices[Side.Left]; }
        }

        public List<int> RightWeakSelectedIndices
        {
            get { return this.WeakSelectedIndices[Side.Right]; }
        }

        public List<FrequencyHighlightRange> HighlightedFrequencyRanges
        {
            get { return _highlightedFrequencyRanges; }
        }

        /// <summary>
        /// Set only in the constructor.
        /// </summary>
        public CurveInputLevel CurveInputLevel { get; private set; }
    }
}
