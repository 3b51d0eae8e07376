/*
 * Draws one curve per hearing-instrument memory on a logarithmic frequency graph, plus extra
 * highlight curves that cover chosen frequency ranges. Decorate builds one wrapper per memory,
 * fills the symbols from the model curves, sets up the X axis, then re-stacks the curves so those
 * of the current memory are drawn on top. The AppliedDecoration flag gates all work:
 * HighlightFrequencyRanges does nothing until Decorate has set it, and UnDecorate must clear the
 * highlights before it resets the flag. Property-change events and fitting-target preference
 * events then recolor, re-stack, re-show or refill the existing curves in place instead of
 * rebuilding them.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Main.Directors;
using System.ComponentModel;
using InspireStringEnums;
using Curve = Zenrovio.Graphing.GraphControl.Curve;

namespace Zenrovio.Inspire.Main
{
    public class MulticurveDecorator : FrequencyAxisGraphDecorator, IContextMenuDecoratorHandles
    {
        public MulticurveDecorator(IGraphingData graphingData, Side side, Zenrovio.Graphing.GraphControl.GraphControl graphControl)
            : base(graphingData, side, graphControl)
        {
        }

        /// <summary>
        /// Set at the end of Decorate and cleared at the end of UnDecorate, so repeated Decorate or
        /// UnDecorate calls return early instead of adding duplicate wrappers or detaching the
        /// handler twice.
        /// </summary>
        bool AppliedDecoration;

        /// <summary>
        /// Pairs one graph Curve with the memory it plots, keeping its line style, color and legend
        /// text in step with that memory and the current multicurve level.
        /// </summary>
        class MultiCurveWrapper
        {
            /// <summary>
            /// The field initializer has already created _Curve, so the color setter can style it
            /// here, and _MemoryIndex is assigned before MulticurveLevel because that setter picks
            /// the legend format by MemoryIndex.
            /// </summary>
            public MultiCurveWrapper(int memoryIndex, System.Drawing.Color curveColor, int multicurveLevel)
            {
                _MemoryIndex = memoryIndex;
                CurveColor = curveColor;
                MulticurveLevel = multicurveLevel;

                StyleCurveAccordingToMemoryIndex(_Curve, memoryIndex);

                // The tag is offset from the memory index, so memory 2 gets a descriptor built
                // from 72.
                _Curve.Tag = new GraphObjectDescriptor(70 + _MemoryIndex);
            }

            /// <summary>
            /// Shared with the highlight curves so that a highlight segment is drawn with the same
            /// width and dash as the full curve of its memory; indices above 3 keep the curve's
            /// default width and dash.
            /// </summary>
            public static void StyleCurveAccordingToMemoryIndex(Curve curve, int memoryIndex)
            {
                switch (memoryIndex)
                {
                    case 0: curve.CurveStyle.Width = 3f; break;
                    case 1: curve.CurveStyle.Width = 2f; curve.CurveStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash; break;
                    case 2: curve.CurveStyle.Width = 3f; curve.CurveStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot; break;
                    case 3: curve.CurveStyle.Width = 3f; curve.CurveStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot; break;
                }
                curve.Visible = true;
                curve.CurveStyle.AntiAliased = true;
            }


            /// <summary>
            /// Only hides the curve; the owning decorator removes it from the graph control
            /// separately.
            /// </summary>
            public void UnDecorate()
            {
                _Curve.Visible = false;
            }

            int _multicurveLevel;
            /// <summary>
            /// Setting the level also rewrites the legend: memories 0 to 3 show the level and a
            /// one-based memory number (index 2 shows as 3), any other index uses a second format
            /// that takes the level alone.
            /// </summary>
            public int MulticurveLevel
            {
                get { return _multicurveLevel; }
                set
                {
                    _multicurveLevel = value;
                    if (MemoryIndex < 4)
                        _Curve.LegendText = String.Format(System.Globalization.CultureInfo.CurrentCulture, LegendTextFormat,
                            _multicurveLevel, MemoryIndex + 1);
                    else
                        _Curve.LegendText = String.Format(System.Globalization.CultureInfo.CurrentCulture,
                            UITranslator.GetString(InspireStringKeys.DispatcherGraphingMultiCurveFilter),
                            _multicurveLevel);
                }
            }

            string _legendTextFormat;
            /// <summary>
            /// Looked up once per wrapper on first use and then reused for every later level
            /// change.
            /// </summary>
            string LegendTextFormat
            {
                get
                {
                    if (_legendTextFormat == null)
                        _legendTextFormat = UITranslator.GetString(InspireStringKeys.DispatcherGraphingMultiCurveEarlaNumber);
                    return _legendTextFormat;
                }
            }


            public Curve Curve
            {
                get { return _Curve; }
            }
            Curve _Curve = new Curve();


            int _MemoryIndex = -1;
            public int MemoryIndex { get { return _MemoryIndex; } }

            public System.Drawing.Color CurveColor
            {
                set { _Curve.CurveStyle.Color = value; }
            }

        }

        /// <summary>
        /// Replays the last list passed to HighlightFrequencyRanges; when that list is the same
        /// reference as the currently highlighted one, the call returns at the reference check
        /// without rebuilding anything.
        /// </summary>
        private void UnsafeHighlightFrequencyRanges()
        {
            HighlightFrequencyRanges(_unsafeCacheOfRangesToHighlight);
        }
        List<FrequencyHighlightRange> _unsafeCacheOfRangesToHighlight;

        /// <summary>
        /// Key of the highlight dictionary; it does not override equality, so each instance is a
        /// distinct key, and one entry exists for every (range, memory) pair built.
        /// </summary>
        class HighlightCurveData
        {
            public int MemoryIndex { get; private set; }
            public FrequencyHighlightRange HighlightRange { get; private set; }

            public HighlightCurveData(FrequencyHighlightRange highlightRange, int memoryIndex)
            {
                this.HighlightRange = highlightRange;
                this.MemoryIndex = memoryIndex;
            }

        }

        /// <summary>
        /// Supplies the multicurve level that drives both legend text and curve color, and raises
        /// the event this decorator subscribes to while decorated.
        /// </summary>
        private readonly FittingTargetUserPreferencesFacade userPreferences = new FittingTargetUserPreferencesFacade();

        /// <summary>
        /// One entry per instrument memory, in the order of GraphingData.Instrument.Memories; the
        /// initial capacity is only a hint and the list grows for more memories.
        /// </summary>
        readonly List<MultiCurveWrapper> _MultiCurves = new List<MultiCurveWrapper>(3);

        readonly Dictionary<HighlightCurveData, Curve> _HighlightCurves = new Dictionary<HighlightCurveData, Curve>();

        /// <summary>
        /// Starts as an empty list rather than null, so the first call with null still passes the
        /// reference check and clears the highlight state.
        /// </summary>
        List<FrequencyHighlightRange> _CurrentlyHighlightedRanges = new List<FrequencyHighlightRange>();

        /// <summary>
        /// AppliedDecoration is set before AutoCenterGraph and SynchronizeCurvesToCurrentMemory,
        /// since the highlight replay they lead to returns early on an undecorated instance. The
        /// wrapper curves enter the graph control only through that final synchronization.
        /// </summary>
        protected override void Decorate()
        {
            if (AppliedDecoration || !GraphingData.IsSideSupported)
                return;

            foreach (IMemory memory in GraphingData.Instrument.Memories)
            {
                var memoryIndex = memory.MemoryIndex;

                // Color and legend both come from the preference level that holds at construction;
                // later level changes are applied by userPreferences_FittingTargetsChanged.
                MultiCurveWrapper multiCurveWrapper = new MultiCurveWrapper(memoryIndex, GetMultiCurveColor(memoryIndex), userPreferences.TargetPrefs.MulticurveLevel);
                _MultiCurves.Add(multiCurveWrapper);
            }

            UpdateModelCurves(); 
            OnShowingGainChanged();
            UpdateCurveVisibility();


            userPreferences.FittingTargetsChanged += userPreferences_FittingTargetsChanged;
            GraphControl.YAxis.Label.Value = GraphingData.YAxisLabelValue;
            AppliedDecoration = true;
            base.Decorate();

            AutoCenterGraph();
            SynchronizeCurvesToCurrentMemory();
        }





        /// <summary>
        /// Reverses Decorate, but only after a successful Decorate; the highlight curves are
        /// cleared through HighlightFrequencyRanges(null) while the flag is still true, otherwise
        /// that call would return early and leave them on the graph.
        /// </summary>
        protected override void UnDecorate()
        {
            if (!AppliedDecoration)
                return;

            foreach (var multiCurveWrapper in _MultiCurves)
            {
                multiCurveWrapper.UnDecorate();
                RemoveCurveFromGraphControl(multiCurveWrapper.Curve);
            }
            _MultiCurves.Clear();

            HighlightFrequencyRanges(null);

            userPreferences.FittingTargetsChanged -= userPreferences_FittingTargetsChanged;

            AppliedDecoration = false;
            base.UnDecorate();
        }

        #region Styling Highlights
        /// <summary>
        /// Replaces every highlight curve with a new set: null clears them and turns
        /// anti-highlighting off. A list builds one curve per range per memory, so 2 ranges and 3
        /// memories give 6 curves. Curves are built only when this decorator is on the current
        /// side, though anti-highlighting is switched on either way.
        /// </summary>
        internal void HighlightFrequencyRanges(List<FrequencyHighlightRange> rangesToHighlight)
        {
            if (!AppliedDecoration)
                return;

            // Passing the same list instance again is a no-op, even if its contents changed since
            // the last call.
            if (ReferenceEquals(rangesToHighlight, _CurrentlyHighlightedRanges))
                return;
            _CurrentlyHighlightedRanges = rangesToHighlight;

            // Old highlight curves are removed from the graph before the dictionary is cleared,
            // since afterwards nothing else refers to them.
            foreach (Curve curve in _HighlightCurves.Values)
            {
                RemoveCurveFromGraphControl(curve);
            }
            _HighlightCurves.Clear();

            _unsafeCacheOfRangesToHighlight = rangesToHighlight;

            if (rangesToHighlight == null)
            {
                SetAntiHighlighted(false);
                return;
            }

            SetAntiHighlighted(true);

            if (IsCurrentSide)
            {
                foreach (FrequencyHighlightRange highlightRange in rangesToHighlight)
                {
                    foreach (IMemory memory in GraphingData.Instrument.Memories)
                    {
                        var memoryIndex = memory.MemoryIndex;

                        Curve curve = new Curve();
                        curve.CurveStyle.Color = GetMultiCurveColor(memoryIndex);
                        MultiCurveWrapper.StyleCurveAccordingToMemoryIndex(curve, memoryIndex);
                    

                        HighlightCurveData highlightCurveData = new HighlightCurveData(highlightRange, memoryIndex);
                        // Each HighlightCurveData is new, so this indexer always adds an entry
                        // rather than overwriting one.
                        _HighlightCurves[highlightCurveData] = curve;
                    }
                }

                foreach (Curve curve in _HighlightCurves.Values)
                {
                    RegisterCurveForAutoEnableDisable(curve);
                    GraphControl.Curves.Add(curve);
                }

                // Visibility and symbols are set only after the curves are in the graph;
                // UpdateModelCurves fills the highlight symbols from the model curve of each key's
                // memory.
                UpdateCurveVisibility();
                UpdateModelCurves();
            }
        }
#endregion

        #region Updating Symbols
        /// <summary>
        /// Copies the model curves into the graph symbols. The X positions come from model curve 0
        /// and the Y values from each wrapper's own memory curve, matched by index. The call
        /// returns without changes while the model curves are null.
        /// </summary>
        private void UpdateModelCurves()
        {
            MulticurveCurves modelCurves = GraphingData.ModelMulticurveCurves;
            if (modelCurves == null)
            {
                return;
            }

            TickCountLogger.Instance.Start("Check Symbol Counts");
            // The symbol count of the first wrapper stands for all of them; when it differs from
            // the model (say 10 symbols against 12 frequencies), every wrapper is cleared so the
            // next block rebuilds them all to the same length.
            if (_MultiCurves[0].Curve.Symbols.Count != modelCurves[0].Count)
            {
                foreach (MultiCurveWrapper multiCurveWrapper in _MultiCurves)
                {
                    multiCurveWrapper.Curve.Symbols.Clear();
                }
            }

            // Also true on the first call, when wrappers have no symbols yet; each wrapper gets
            // its own Symbol object at the shared frequency.
            if (_MultiCurves[0].Curve.Symbols.Count == 0)
            {
                for (int symbolIndex = 0; symbolIndex < modelCurves[0].Count; symbolIndex++)
                {
                    Symbol symbol = null;

                    foreach (MultiCurveWrapper multiCurveWrapper in _MultiCurves)
                    {
                        symbol = new Symbol();
                        symbol.X = modelCurves[0].GetKey(symbolIndex);
                        multiCurveWrapper.Curve.Symbols.Add(symbol);
                    }
                }
            }

            foreach (KeyValuePair<HighlightCurveData, Curve> curveItem in _HighlightCurves)
            {
                CreateSymbolsForAudiologyHighlightPoints(curveItem.Value, modelCurves[curveItem.Key.MemoryIndex], curveItem.Key.HighlightRange);
            }
            TickCountLogger.Instance.End("Check Symbol Counts");

            TickCountLogger.Instance.Start("Update Symbols");
            // Only Y is written on this pass, which relies on every wrapper holding exactly
            // modelCurves[0].Count symbols in the same frequency order.
            for (int symbolIndex = 0; symbolIndex < modelCurves[0].Count; symbolIndex++)
            {
                foreach (MultiCurveWrapper multiCurveWrapper in _MultiCurves)
                {
                    multiCurveWrapper.Curve.Symbols[symbolIndex].Y = (float)modelCurves[multiCurveWrapper.MemoryIndex].GetByIndex(symbolIndex);
                }
            }
            TickCountLogger.Instance.End("Update Symbols");

            UpdateXAxisLabelValue();

            TickCountLogger.Instance.Start("Graph Update");
            GraphControl.Update();
            TickCountLogger.Instance.End("Graph Update");
        }

        /// <summary>
        /// Fits a graph curve to the part of an audiology curve between the range bounds. A bound
        /// that is not a key of the curve gets an extra symbol whose Y is interpolated. Example:
        /// keys 500, 1000, 2000, 4000 and range 750 to 3000; if the in-range values are those at
        /// 1000 and 2000, the count is 2 + 1 + 1 = 4, giving X = 750, 1000, 2000, 3000.
        /// </summary>
        public static void CreateSymbolsForAudiologyHighlightPoints(Curve graphCurve, Hia.Audiology.Curve audiologyCurve, FrequencyHighlightRange range)
        {
            if (audiologyCurve == null)
                return;

            double[] audValues = audiologyCurve.GetValuesInFrequencyRange(range.MinFrequency, range.MaxFrequency);
            // Despite its name, this ends up as the full symbol count needed: the in-range values
            // plus one for each bound that needs interpolating.
            int numExtraFrequencies = audValues.Length;

            bool needExtraFrequencyAtMin = !audiologyCurve.ContainsKey(range.MinFrequency);
            bool needExtraFrequencyAtMax = !audiologyCurve.ContainsKey(range.MaxFrequency);

            if (needExtraFrequencyAtMin)
                numExtraFrequencies += 1;
            if (needExtraFrequencyAtMax)
                numExtraFrequencies += 1;

            // Symbols are rebuilt only when the required count changes; otherwise only Y values
            // are rewritten, which keeps the X positions from the last rebuild.
            if (graphCurve.Symbols.Count != numExtraFrequencies)
            {
                // The curve is hidden while its symbols are replaced, then put back to its earlier
                // visibility, so it does not change whether the curve is shown.
                bool visibilityValue = graphCurve.Visible;
                graphCurve.Visible = false;
                graphCurve.Symbols.Clear();

                int[] freqs = audiologyCurve.GetKeysInFrequencyRange(range.MinFrequency, range.MaxFrequency);

                if (needExtraFrequencyAtMin)
                {
                    Symbol txtMin = new Symbol();
                    txtMin.X = range.MinFrequency;
                    graphCurve.Symbols.Add(txtMin);
                }

                foreach (int freq in freqs)
                {
                    Symbol txtMin = new Symbol();
                    txtMin.X = freq;
                    graphCurve.Symbols.Add(txtMin);
                }

                if (needExtraFrequencyAtMax)
                {
                    Symbol txtMax = new Symbol();
                    txtMax.X = range.MaxFrequency;
                    graphCurve.Symbols.Add(txtMax);
                }

                // A frequency of 0 is moved to 1, because the X axis is logarithmic and cannot
                // place zero.
                foreach (Symbol s in graphCurve.Symbols)
                {
                    if (s.X == 0)
                        s.X += 1;
                }
                
                graphCurve.Visible = visibilityValue;
            }

            // Y values are written in the same order the symbols were added (lower bound, in-range
            // keys, upper bound), so the running index lines each value up with its frequency.
            int index = 0;

            if (needExtraFrequencyAtMin)
            {
                graphCurve.Symbols[index++].Y = (float)audiologyCurve.InterpolateToFrequency(range.MinFrequency);
            }

            foreach (double db in audValues)
            {
                graphCurve.Symbols[index++].Y = (float)db;
            }

            if (needExtraFrequencyAtMax)
            {
                graphCurve.Symbols[index++].Y = (float)audiologyCurve.InterpolateToFrequency(range.MaxFrequency);
            }
        }
        #endregion

        /// <summary>
        /// Only the current memory gets a level color: a level of 80 or more is Loud, 55 or less is
        /// Soft, and anything between (for example 65) is Avg; every other memory is gray.
        /// </summary>
        private System.Drawing.Color GetMultiCurveColor(int memoryIndex)
        {
            System.Drawing.Color color = System.Drawing.Color.Gray;

            if (memoryIndex == GraphingData.CurrentMemoryIndex)
            {
                if (userPreferences.TargetPrefs.MulticurveLevel >= 80)
                    color = GraphCurveColors.Loud;
                else if (userPreferences.TargetPrefs.MulticurveLevel <= 55)
                    color = GraphCurveColors.Soft;
                else
                    color = GraphCurveColors.Avg;
            }

            return color;
        }

        /// <summary>
        /// Runs only when the level actually changed, judged against the first wrapper; both the
        /// color and the legend depend on the level, so each wrapper and highlight curve is
        /// updated.
        /// </summary>
        void userPreferences_FittingTargetsChanged()
        {
            if(_MultiCurves.Count > 0 && _MultiCurves[0].MulticurveLevel != userPreferences.TargetPrefs.MulticurveLevel)
            {
                foreach (MultiCurveWrapper multiCurveWrapper in _MultiCurves)
                {
                    multiCurveWrapper.CurveColor = GetMultiCurveColor(multiCurveWrapper.MemoryIndex);
                    multiCurveWrapper.MulticurveLevel = userPreferences.TargetPrefs.MulticurveLevel;
                }

                foreach (KeyValuePair<HighlightCurveData, Curve> item in _HighlightCurves)
                {
                    item.Value.CurveStyle.Color = GetMultiCurveColor(item.Key.MemoryIndex);
                }
            }
        }
        /// <summary>
        /// Re-stacks the curves so that those of the current memory are added last and are
        /// therefore drawn on top. Colors are recomputed on the way, because only the current
        /// memory gets a level color. Painting stays suspended throughout and resumes in the
        /// finally block even if a step throws.
        /// </summary>
        private void SynchronizeCurvesToCurrentMemory()
        {
            GraphControl.SuspendPainting();
            try
            {
                // Collects the curves of the current memory; they are held back from the first
                // re-add and added at the end.
                var curvesWeShowed = new List<Curve>(2);

                //remove all curves
                foreach (var item in _HighlightCurves)
                {
                    item.Value.CurveStyle.Color = GetMultiCurveColor(item.Key.MemoryIndex);
                    if (item.Key.MemoryIndex == GraphingData.CurrentMemoryIndex)
                        curvesWeShowed.Add(item.Value);
                    RemoveCurveFromGraphControl(item.Value);
                }
                foreach (var multiCurveWrapper in _MultiCurves)
                {

                    multiCurveWrapper.CurveColor = GetMultiCurveColor(multiCurveWrapper.MemoryIndex);
                    if (multiCurveWrapper.MemoryIndex == GraphingData.CurrentMemoryIndex)
                        curvesWeShowed.Add(multiCurveWrapper.Curve);
                    RemoveCurveFromGraphControl(multiCurveWrapper.Curve);
                }

                //add back the ones not currently showed
                foreach (var item in _HighlightCurves)
                {
                    // Curves of other memories go back in their earlier order: highlight curves
                    // first, then full curves.
                    if (!FoundCurveInList(item.Value, curvesWeShowed))
                    {
                        GraphControl.Curves.Add(item.Value);
                        RegisterCurveForAutoEnableDisable(item.Value, true);
                    }
                }
                foreach (var multiCurveWrapper in _MultiCurves)
                {
                    if (!FoundCurveInList(multiCurveWrapper.Curve, curvesWeShowed))
                    {
                        GraphControl.Curves.Add(multiCurveWrapper.Curve);
                        RegisterCurveForAutoEnableDisable(multiCurveWrapper.Curve, true);
                    }
                }

                //move the ones we need to the last so they are ontop
                foreach (var c in curvesWeShowed)
                {
                    GraphControl.Curves.Add(c);
                    RegisterCurveForAutoEnableDisable(c, true);
                }



                // The highlight ranges are replayed after re-stacking; see
                // UnsafeHighlightFrequencyRanges for when this call changes nothing.
                UnsafeHighlightFrequencyRanges();
            }
            finally
            {
                GraphControl.ResumePainting(true);
            }
        }

        /// <summary>
        /// Compares by reference, so a different Curve with equal content does not count as found.
        /// </summary>
        private bool FoundCurveInList(Curve inGraphCurve, IEnumerable<Curve> graphCurveList)
        {
            foreach (Curve graphCurve in graphCurveList)
            {
                if (ReferenceEquals(inGraphCurve, graphCurve))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the X-axis grid from scratch: fixed lines from 125 to 10000, with empty labels
        /// at 1500, 6000 and 10000. It then makes the axis logarithmic from 100 to 10000 and locks
        /// the graph to a 1:1 aspect ratio.
        /// </summary>
        private void OnShowingGainChanged()
        {
            Axis axis = GraphControl.XAxis;

            // Cleared first, so calling this again from a property change does not add duplicate
            // grid lines.
            axis.GridLines.Clear();
            axis.GridLines.Add(new GridLine(125,
                        new LineStyle(System.Drawing.Color.FromArgb(228, 228, 228), 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"),
                        new GridLineLabel("125", FontTheme.GetFont(ThemeFont.Theme80), ColorTheme.GetColor(ThemeColor.Theme220), 0, new Border(new LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"), false),
                        System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center), true));
            axis.GridLines.Add(new GridLine(250,
                                    new LineStyle(System.Drawing.Color.FromArgb(228, 228, 228), 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"),
                                    new GridLineLabel("250", FontTheme.GetFont(ThemeFont.Theme80), ColorTheme.GetColor(ThemeColor.Theme220), 0, new Border(new LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"), false),
                                    System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center), true));
            axis.GridLines.Add(new GridLine(500,
                                    new LineStyle(System.Drawing.Color.FromArgb(228, 228, 228), 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"),
                                    new GridLineLabel("500", FontTheme.GetFont(ThemeFont.Theme80), ColorTheme.GetColor(ThemeColor.Theme220), 0, new Border(new LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"), false),
                                    System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center), true));
            axis.GridLines.Add(new GridLine(750,
                                    new LineStyle(System.Drawing.Color.FromArgb(228, 228, 228), 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"),
                                    new GridLineLabel("750", FontTheme.GetFont(ThemeFont.Theme80), ColorTheme.GetColor(ThemeColor.Theme220), 0, new Border(new LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"), false),
                                    System.Drawing.SystemColors.ControlLightLight, false, true, false, System.Drawing.StringAlignment.Center), true));
            axis.GridLines.Add(new GridLine(1000,
                                    new LineStyle(System.Drawing.Color.FromArgb(228, 228, 228), 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"),
                                    new GridLineLabel("1K", FontTheme.GetFont(ThemeFont.Theme80), ColorTheme.GetColor(ThemeColor.Theme220), 0, new Border(new LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"), false),
                                    System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center), true));
            axis.GridLines.Add(new GridLine(1500,
                                    new LineStyle(System.Drawing.Color.FromArgb(228, 228, 228), 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"),
                                    new GridLineLabel("", FontTheme.GetFont(ThemeFont.Theme80), ColorTheme.GetColor(ThemeColor.Theme220), 0, new Border(new LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"), false),
                                    System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center), true));
            axis.GridLines.Add(new GridLine(2000,
                                    new LineStyle(System.Drawing.Color.FromArgb(228, 228, 228), 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"),
                                    new GridLineLabel("2K", FontTheme.GetFont(ThemeFont.Theme80), ColorTheme.GetColor(ThemeColor.Theme220), 0, new Border(new LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"), false),
                                    System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center), true));
            axis.GridLines.Add(new GridLine(3000,
                                    new LineStyle(System.Drawing.Color.FromArgb(228, 228, 228), 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"),
                                    new GridLineLabel("3K", FontTheme.GetFont(ThemeFont.Theme80), ColorTheme.GetColor(ThemeColor.Theme220), 0, new Border(new LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"), false),
                                    System.Drawing.SystemColors.ControlLightLight, false, true, false, System.Drawing.StringAlignment.Center), true));
            axis.GridLines.Add(new GridLine(4000,
                                    new LineStyle(System.Drawing.Color.FromArgb(228, 228, 228), 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"),
                                    new GridLineLabel("4K", FontTheme.GetFont(ThemeFont.Theme80), ColorTheme.GetColor(ThemeColor.Theme220), 0, new Border(new LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"), false),
                                    System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center), true));
            axis.GridLines.Add(new GridLine(6000,
                                    new LineStyle(System.Drawing.Color.FromArgb(228, 228, 228), 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"),
                                    new GridLineLabel("", FontTheme.GetFont(ThemeFont.Theme80), ColorTheme.GetColor(ThemeColor.Theme220), 0, new Border(new LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"), false),
                                    System.Drawing.SystemColors.ControlLightLight, false, true, false, System.Drawing.StringAlignment.Center), true));
            axis.GridLines.Add(new GridLine(8000,
                                    new LineStyle(System.Drawing.Color.FromArgb(228, 228, 228), 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"),
                                    new GridLineLabel("8K", FontTheme.GetFont(ThemeFont.Theme80), ColorTheme.GetColor(ThemeColor.Theme220), 0, new Border(new LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"), false),
                                    System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center), true));
            axis.GridLines.Add(new GridLine(10000,
                                    new LineStyle(System.Drawing.Color.FromArgb(228, 228, 228), 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"),
                                    new GridLineLabel("", FontTheme.GetFont(ThemeFont.Theme80), ColorTheme.GetColor(ThemeColor.Theme220), 0, new Border(new LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1"), false),
                                    System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center), true));

            axis.GridLines.Visible = true;
            axis.Label.AntiAliased = true;
            axis.Label.Visible = true;
            axis.Logarithmic = true;
            axis.Max = 10000;
            axis.Min = 100;
            axis.Reversed = false;
            axis.Visible = true;

            UpdateXAxisLabelValue();

            GraphControl.LockAspectRatio = true;
            GraphControl.YAxis.Visible = true;
            GraphControl.YAxis.Label.Value = GraphingData.YAxisLabelValue;
            GraphControl.AspectRatio = 1D;
        }

        /// <summary>
        /// A full memory curve shows whenever its memory is enabled. A highlight curve also needs
        /// its memory to be the current one or linked to it, so highlights on unrelated memories
        /// stay hidden.
        /// </summary>
        private void UpdateCurveVisibility()
        {
            foreach (MultiCurveWrapper multiCurveWrapper in _MultiCurves)
            {
                multiCurveWrapper.Curve.Visible = GraphingData.Instrument.GetMemory(multiCurveWrapper.MemoryIndex).Enabled;
            }

            foreach (KeyValuePair<HighlightCurveData, Curve> curveItem in _HighlightCurves)
            {
                curveItem.Value.Visible = (GraphingData.CurrentMemoryIndex == curveItem.Key.MemoryIndex || IsLinkedToCurrentMemoryIndex(curveItem.Key.MemoryIndex))
                                          && GraphingData.Instrument.GetMemory(curveItem.Key.MemoryIndex).Enabled;
            }
        }

        /// <summary>
        /// True only when both the given memory and the current memory are in the instrument's
        /// linked set.
        /// </summary>
        private bool IsLinkedToCurrentMemoryIndex(int memoryIndex)
        {
            LinkedMemories linked = GraphingData.Instrument.Memories.LinkedMemories;
            return linked.Contains(GraphingData.Instrument.GetMemory(memoryIndex)) && linked.Contains(GraphingData.CurrentMemory);
        }

        /// <summary>
        /// Routes each changed property name to the refresh it needs. For "ModelCurves" and
        /// "GraphDisplayType", visibility is set before the symbols are refilled. Other names
        /// receive only the base handling.
        /// </summary>
        protected override void GraphingData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.GraphingData_PropertyChanged(sender, e);

            if (e.PropertyName == "ModelCurves")
            {
                UpdateCurveVisibility();
                UpdateModelCurves();
            }
            else if (e.PropertyName == "AutoCenterStrategy")
            {
                AutoCenterGraph();
            }
            else if (e.PropertyName == "CurrentMemoryIndex")
            {
                // A memory switch re-stacks the curves only when this decorator's side is part of
                // the current side selection.
                if (new SideHelper(GraphingData.CurrentSide).IsSideIncluded(Side))
                {
                    SynchronizeCurvesToCurrentMemory();
                    UpdateCurveVisibility();
                }
            }
            else if (e.PropertyName == "ShowingGain")
            {
                OnShowingGainChanged();
            }
            else if (e.PropertyName == "GraphDisplayType")
            {
                UpdateCurveVisibility();
                UpdateModelCurves();
                GraphControl.YAxis.Label.Value = GraphingData.YAxisLabelValue;
            }
        }

        /// <summary>
        /// Does nothing while the side is unsupported or there are no model curves yet. Otherwise
        /// GraphingData computes the centered Y range first and the graph control is then given
        /// those limits.
        /// </summary>
        public override void AutoCenterGraph()
        {
            if (!GraphingData.IsSideSupported || GraphingData.ModelCurves == null)
                return;
            GraphingData.CalculateAutoCenter();
            LegacyMainGraphDecorator.ApplyAutoCenter(GraphControl, GraphingData.CenteredYAxisMin, GraphingData.CenteredYAxisMax);

        }
    }
}
