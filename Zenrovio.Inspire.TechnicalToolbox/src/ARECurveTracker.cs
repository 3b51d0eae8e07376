/*
 * Builds a view-model that plots per-step curve data stored on a Model onto a graph control, with
 * a logarithmic x axis from 100 to 10000 and a y axis from -200 to 100. The constructor sets up
 * the axes, creates refresh commands for the right and left models and a copy command, then calls
 * Refresh. Refresh clears the graph and groups the model's non-null tracker sets into
 * NamedCurveTracker entries. Each dictionary of curves becomes an ARECurveList of ARECurve items,
 * and their hidden graph curves are added to the graph. ARECurve.IsVisible switches the underlying
 * graph curve on and off, the static ColorIndex shared by all lists assigns colours in creation
 * order, and the copy command exports whichever curves are visible as tab-separated text.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;


namespace Zenrovio.Inspire.TechnicalToolbox
{
    /// <summary>
    /// View-model that owns the graph setup and the currently selected model; bindings read
    /// NamedCurveTrackers, CurrentSide and the three commands.
    /// </summary>
    public class ARETechToolBoxDataContext : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as the right model and is replaced only by a RefreshDataCommand. CurrentSide is
        /// not set by the constructor, so it stays null until one of those commands runs.
        /// </summary>
        private Model _CurrentModel;
        private readonly Zenrovio.Graphing.GraphControl.GraphControl _Graph;

        /// <summary>
        /// Axes are configured before the first Refresh, so curves added by Refresh land on a graph
        /// that already has its log x axis and y range. If rightModel is null, the first Refresh
        /// leaves the graph empty and NamedCurveTrackers null.
        /// </summary>
        public ARETechToolBoxDataContext(Model rightModel, Model leftModel, Zenrovio.Graphing.GraphControl.GraphControl graph)
        {
            _CurrentModel = rightModel;
            _Graph = graph;

            InitializeGraph();

            // Each command captures its own model and side label and points back to this context,
            // so executing it swaps the model shown here.
            RefreshRightCommand = new RefreshDataCommand {
                Side = "Right", Model = rightModel, ParentContext = this
            };

            RefreshLeftCommand = new RefreshDataCommand {
                Side = "Left", Model = leftModel, ParentContext = this
            };

            // The copy command holds only the graph, so it exports whatever curves are visible
            // when it runs, whichever side that is.
            CopyVisibleCurvesAsCSV = new CopyVisibleCurvesAsCSVCommand
            {
                Graph = _Graph
            };

            // Initial load of the right model's curves, without going through a command, so
            // CurrentSide is still null afterwards.
            Refresh();
        }

        private void InitializeGraph()
        {
            // Clearing first means the fixed set below replaces any gridlines the control already
            // had. Black lines sit at 125, 250, 500, 1000, 2000, 4000, 8000 and 10000, and light
            // gray lines at 750, 1500, 3000 and 6000. 1500, 6000 and 10000 get empty label text.
            _Graph.XAxis.GridLines.Clear();
            _Graph.XAxis.GridLines.Add(new Zenrovio.Graphing.GraphControl.GridLine(125, new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new Zenrovio.Graphing.GraphControl.GridLineLabel("125", Zenrovio.Inspire.Framework.GlobalResources.FontTheme.GetFont(Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.NormalSmallBold), Zenrovio.Inspire.Framework.GlobalResources.ColorTheme.GetColor(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.DefaultFontColor), 0, new Zenrovio.Graphing.GraphControl.Border(new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center), true));
            _Graph.XAxis.GridLines.Add(new Zenrovio.Graphing.GraphControl.GridLine(250, new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new Zenrovio.Graphing.GraphControl.GridLineLabel("250", Zenrovio.Inspire.Framework.GlobalResources.FontTheme.GetFont(Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.NormalSmallBold), Zenrovio.Inspire.Framework.GlobalResources.ColorTheme.GetColor(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.DefaultFontColor), 0, new Zenrovio.Graphing.GraphControl.Border(new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center), true));
            _Graph.XAxis.GridLines.Add(new Zenrovio.Graphing.GraphControl.GridLine(500, new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new Zenrovio.Graphing.GraphControl.GridLineLabel("500", Zenrovio.Inspire.Framework.GlobalResources.FontTheme.GetFont(Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.NormalSmallBold), Zenrovio.Inspire.Framework.GlobalResources.ColorTheme.GetColor(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.DefaultFontColor), 0, new Zenrovio.Graphing.GraphControl.Border(new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center), true));
            _Graph.XAxis.GridLines.Add(new Zenrovio.Graphing.GraphControl.GridLine(750, new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.Color.LightGray, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new Zenrovio.Graphing.GraphControl.GridLineLabel("750", Zenrovio.Inspire.Framework.GlobalResources.FontTheme.GetFont(Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.NormalSmallBold), Zenrovio.Inspire.Framework.GlobalResources.ColorTheme.GetColor(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.DefaultFontColor), 0, new Zenrovio.Graphing.GraphControl.Border(new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), System.Drawing.SystemColors.ControlLightLight, false, true, false, System.Drawing.StringAlignment.Center), true));
            _Graph.XAxis.GridLines.Add(new Zenrovio.Graphing.GraphControl.GridLine(1000, new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new Zenrovio.Graphing.GraphControl.GridLineLabel("1K", Zenrovio.Inspire.Framework.GlobalResources.FontTheme.GetFont(Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.NormalSmallBold), Zenrovio.Inspire.Framework.GlobalResources.ColorTheme.GetColor(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.DefaultFontColor), 0, new Zenrovio.Graphing.GraphControl.Border(new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center), true));
            _Graph.XAxis.GridLines.Add(new Zenrovio.Graphing.GraphControl.GridLine(1500, new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.Color.LightGray, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new Zenrovio.Graphing.GraphControl.GridLineLabel("", Zenrovio.Inspire.Framework.GlobalResources.FontTheme.GetFont(Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.NormalSmallBold), Zenrovio.Inspire.Framework.GlobalResources.ColorTheme.GetColor(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.DefaultFontColor), 0, new Zenrovio.Graphing.GraphControl.Border(new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center), true));
            _Graph.XAxis.GridLines.Add(new Zenrovio.Graphing.GraphControl.GridLine(2000, new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new Zenrovio.Graphing.GraphControl.GridLineLabel("2K", Zenrovio.Inspire.Framework.GlobalResources.FontTheme.GetFont(Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.NormalSmallBold), Zenrovio.Inspire.Framework.GlobalResources.ColorTheme.GetColor(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.DefaultFontColor), 0, new Zenrovio.Graphing.GraphControl.Border(new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center), true));
            _Graph.XAxis.GridLines.Add(new Zenrovio.Graphing.GraphControl.GridLine(3000, new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.Color.LightGray, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new Zenrovio.Graphing.GraphControl.GridLineLabel("3K", Zenrovio.Inspire.Framework.GlobalResources.FontTheme.GetFont(Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.NormalSmallBold), Zenrovio.Inspire.Framework.GlobalResources.ColorTheme.GetColor(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.DefaultFontColor), 0, new Zenrovio.Graphing.GraphControl.Border(new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), System.Drawing.SystemColors.ControlLightLight, false, true, false, System.Drawing.StringAlignment.Center), true));
            _Graph.XAxis.GridLines.Add(new Zenrovio.Graphing.GraphControl.GridLine(4000, new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new Zenrovio.Graphing.GraphControl.GridLineLabel("4K", Zenrovio.Inspire.Framework.GlobalResources.FontTheme.GetFont(Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.NormalSmallBold), Zenrovio.Inspire.Framework.GlobalResources.ColorTheme.GetColor(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.DefaultFontColor), 0, new Zenrovio.Graphing.GraphControl.Border(new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center), true));
            _Graph.XAxis.GridLines.Add(new Zenrovio.Graphing.GraphControl.GridLine(6000, new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.Color.LightGray, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new Zenrovio.Graphing.GraphControl.GridLineLabel("", Zenrovio.Inspire.Framework.GlobalResources.FontTheme.GetFont(Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.NormalSmallBold), Zenrovio.Inspire.Framework.GlobalResources.ColorTheme.GetColor(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.DefaultFontColor), 0, new Zenrovio.Graphing.GraphControl.Border(new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), System.Drawing.SystemColors.ControlLightLight, false, true, false, System.Drawing.StringAlignment.Center), true));
            _Graph.XAxis.GridLines.Add(new Zenrovio.Graphing.GraphControl.GridLine(8000, new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new Zenrovio.Graphing.GraphControl.GridLineLabel("8K", Zenrovio.Inspire.Framework.GlobalResources.FontTheme.GetFont(Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.NormalSmallBold), Zenrovio.Inspire.Framework.GlobalResources.ColorTheme.GetColor(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.DefaultFontColor), 0, new Zenrovio.Graphing.GraphControl.Border(new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center), true));
            _Graph.XAxis.GridLines.Add(new Zenrovio.Graphing.GraphControl.GridLine(10000, new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new Zenrovio.Graphing.GraphControl.GridLineLabel("", Zenrovio.Inspire.Framework.GlobalResources.FontTheme.GetFont(Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.NormalSmallBold), Zenrovio.Inspire.Framework.GlobalResources.ColorTheme.GetColor(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.DefaultFontColor), 0, new Zenrovio.Graphing.GraphControl.Border(new Zenrovio.Graphing.GraphControl.LineStyle(System.Drawing.SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center), true));
            _Graph.XAxis.GridLines.Visible = true;
            _Graph.XAxis.Label.AntiAliased = true;
            _Graph.XAxis.Label.Visible = true;
            // A logarithmic axis needs a positive minimum. CreateCurve skips points with frequency
            // at or below zero, so no point is plotted where the log scale has no position.
            _Graph.XAxis.Logarithmic = true;
            _Graph.XAxis.Max = 10000;
            _Graph.XAxis.Min = 100;
            _Graph.XAxis.Reversed = false;
            _Graph.XAxis.Visible = true;
            _Graph.LockAspectRatio = true;
            _Graph.XAxis.GridLines.Visible = true;
            _Graph.AspectRatio = 1.5;
            _Graph.YAxis.Label = new Zenrovio.Graphing.GraphControl.AxisLabel
            {
                Value = "",
                AntiAliased = true
            };
            _Graph.YAxis.GridLines.Clear();
            // Min and Max must be set before the loop, because the loop reads its bounds from
            // them. From -200 to 100 in steps of 10 gives 31 gridlines.
            _Graph.YAxis.Min = -200;
            _Graph.YAxis.Max = 100;
            for (int y = (int)_Graph.YAxis.Min; y <= _Graph.YAxis.Max; y += 10)
            {
                var ls = new Zenrovio.Graphing.GraphControl.LineStyle
                {
                    Color = System.Drawing.Color.Black
                };
                var label = new Zenrovio.Graphing.GraphControl.GridLineLabel
                {
                    Value = y.ToString(System.Globalization.CultureInfo.CurrentCulture),
                    AntiAliased = true,
                    Alignment = System.Drawing.StringAlignment.Near
                };
                var l = new Zenrovio.Graphing.GraphControl.GridLine
                {
                    Value = y,
                    LineStyle = ls,
                    Label = label
                };
                _Graph.YAxis.GridLines.Add(l);
            }
        }

        /// <summary>
        /// Rebuilds the whole graph from _CurrentModel. It is called by the constructor and by
        /// every RefreshDataCommand.
        /// </summary>
        private void Refresh()
        {
            // Resetting the shared counter makes every rebuild assign colours from the start of
            // ARECurveList.Colors, so the same model gets the same colours on each refresh.
            ARECurveList.ColorIndex = 0;
            // Without clearing, switching sides would stack the new side's curves on top of the
            // old ones.
            _Graph.Curves.Clear();
            _Graph.Curves.Visible = true;

            // With a null model the graph stays empty and NamedCurveTrackers keeps whatever value
            // it had before.
            if (_CurrentModel != null)
            {
                // Materializing matters because CreateNamedCurveTrackers is a lazy iterator that
                // builds new ARECurveList objects, and advances ColorIndex, on every enumeration.
                // Without the list, the bound ARECurve objects would not be the ones whose curves
                // are on the graph, so toggling visibility would have no effect.
                NamedCurveTrackers = new List<NamedCurveTracker>(CreateNamedCurveTrackers());

                var all = new List<ARECurveList>();
                foreach (var track in NamedCurveTrackers)
                {
                    all.AddRange(track.CurveTracker);
                }

                AddCurvesToGraph(all);
            }

            // A null property name tells WPF bindings that every property may have changed, which
            // covers NamedCurveTrackers and CurrentSide together.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(null));
        }

        /// <summary>
        /// Yields one group per tracker set that is non-null on the current model, always in this
        /// fixed order. The curve lists inside each group keep the listed order, which also decides
        /// colour assignment.
        /// </summary>
        private IEnumerable<NamedCurveTracker> CreateNamedCurveTrackers()
        {
            if (_CurrentModel.LoadAREFromReadCurveTrackers != null)
            {
                yield return new NamedCurveTracker {
                    Name = "Read ARE Data on Startup",
                    CurveTracker = new[] {
                        new ARECurveList("Load ARE Error from device after it is read", _CurrentModel.LoadAREFromReadCurveTrackers.LoadError),
                        new ARECurveList("Load ARE Responses from device after it is read", _CurrentModel.LoadAREFromReadCurveTrackers.LoadResponses)
                    }
                };
            }

            if (_CurrentModel.DeserializeErrorCurveTrackers != null)
            {
                yield return new NamedCurveTracker {
                    Name = "Deserialize Model Error from Session",
                    CurveTracker = new[] {
                        new ARECurveList("Store ARE Error in Engineering", _CurrentModel.DeserializeErrorCurveTrackers.StoreError),
                        new ARECurveList("Load ARE Error back from Engineering", _CurrentModel.DeserializeErrorCurveTrackers.LoadError)
                    }
                };
            }

            if (_CurrentModel.DeserializeResponseCurveTrackers != null)
            {
                yield return new NamedCurveTracker {
                    Name = "Deserialize ARE Responses from Session",
                    CurveTracker = new[] {
                        new ARECurveList("Store ARE Responses in Engineering", _CurrentModel.DeserializeResponseCurveTrackers.StoreResponses),
                        new ARECurveList("Load ARE Responses back from Engineering", _CurrentModel.DeserializeResponseCurveTrackers.LoadResponses)
                    }
                };
            }

            // This group and the next also read the stimulus tracker objects, but their presence
            // is decided only by the measure tracker objects checked here.
            if (_CurrentModel.FirstMeasureAndCalculateErrorCurveTrackers != null)
            {
                yield return new NamedCurveTracker {
                    Name = "ARE Measure #1",
                    CurveTracker = new[] {
                        new ARECurveList("Generate the ARE Input Stimulus", _CurrentModel.AREInputStimulusCurveTrackers1.StimulusFactors),
                        new ARECurveList("Load Responses after Running ARE", _CurrentModel.FirstMeasureAndCalculateErrorCurveTrackers.LoadResponses),
                        new ARECurveList("Calculate Error from Loaded Responses", _CurrentModel.FirstMeasureAndCalculateErrorCurveTrackers.CalculateError),
                        new ARECurveList("Store Calculated Error in Engineering", _CurrentModel.FirstMeasureAndCalculateErrorCurveTrackers.StoreError),
                        new ARECurveList("Load Error back from Engineering", _CurrentModel.FirstMeasureAndCalculateErrorCurveTrackers.LoadError)
                    }
                };
            }

            if (_CurrentModel.SecondMeasureCurveTrackers != null)
            {
                yield return new NamedCurveTracker {
                    Name = "ARE Measure #2",
                    CurveTracker = new[] {
                        new ARECurveList("Generate the ARE Input Stimulus", _CurrentModel.AREInputStimulusCurveTrackers2.StimulusFactors),
                        new ARECurveList("Load Responses after Running ARE", _CurrentModel.SecondMeasureCurveTrackers.LoadResponses)
                    }
                };
            }

            if (_CurrentModel.MeasureOnlyCurveTrackers != null)
            {
                yield return new NamedCurveTracker {
                    Name = "ARE Measure Only",
                    CurveTracker = new[] {
                        new ARECurveList("Generate the ARE Input Stimulus", _CurrentModel.MeasureOnlyCurveTrackers.StimulusFactors),
                        new ARECurveList("Load Responses after Running ARE", _CurrentModel.MeasureOnlyCurveTrackers.LoadResponses)
                    }
                };
            }
        }

        /// <summary>
        /// Lazily flattens every graph curve of every list, in list order and then in each list's
        /// own order.
        /// </summary>
        private static IEnumerable<Zenrovio.Graphing.GraphControl.Curve> GetGraphCurves(IEnumerable<ARECurveList> curveLists)
        {
            foreach (var curveList in curveLists)
            {
                foreach (var curve in curveList.Curves)
                {
                    yield return curve.GraphCurve;
                }
            }
        }

        /// <summary>
        /// Curves are added in group order, then list order, then dictionary enumeration order, so
        /// the graph's curve order matches the order in NamedCurveTrackers.
        /// </summary>
        private void AddCurvesToGraph(IEnumerable<ARECurveList> areCurves)
        {
            foreach(var curve in GetGraphCurves(areCurves))
            {
                _Graph.Curves.Add(curve);
            }
        }

        /// <summary>
        /// Replaced by a new list on each Refresh with a non-null model. Bindings learn of it
        /// through the PropertyChanged raised at the end of Refresh.
        /// </summary>
        public IEnumerable<NamedCurveTracker> NamedCurveTrackers { get; private set; }
        /// <summary>
        /// Holds the Side label of the last executed refresh command.
        /// </summary>
        public string CurrentSide { get; private set; }

        public ICommand RefreshRightCommand { get; private set; }
        public ICommand RefreshLeftCommand { get; private set; }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Switches the context to one fixed model and side label. CanExecute depends only on
        /// Model, which is set once when the command is created, so the command for a missing side
        /// is disabled.
        /// </summary>
        private class RefreshDataCommand : ICommand
        {
            public Model Model { get; set; }
            public string Side { get; set; }
            public ARETechToolBoxDataContext ParentContext { get; set; }
            public bool CanExecute(object parameter) { return Model != null; }
            public event EventHandler CanExecuteChanged;
            public void Execute(object parameter)
            {
                // Side and model are assigned before Refresh, because Refresh reads _CurrentModel
                // and its closing change notification then publishes the new CurrentSide along
                // with the new groups.
                ParentContext.CurrentSide = Side;
                ParentContext._CurrentModel = Model;
                ParentContext.Refresh();
            }
        }

        public ICommand CopyVisibleCurvesAsCSV { get; private set; }

        /// <summary>
        /// Copies the visible curves to the clipboard as a table, with one Frequency column
        /// followed by one column per curve, all tab-separated.
        /// </summary>
        private class CopyVisibleCurvesAsCSVCommand : ICommand
        {
            public Zenrovio.Graphing.GraphControl.GraphControl Graph { get; set; }

            public bool CanExecute(object parameter) => true;

            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                // Keyed by legend text, which is the bare dictionary key from CreateCurve. Two
                // visible curves with the same legend text end up as one column holding the later
                // curve's points.
                var curves = new Dictionary<string, Curve>();

                foreach (Zenrovio.Graphing.GraphControl.Curve gCurve in Graph.Curves)
                {
                    if (!gCurve.Visible)
                        continue;

                    var curve = new Curve();
                    foreach (Zenrovio.Graphing.GraphControl.Symbol symbol in gCurve.Symbols)
                    {
                        // X is truncated to an int key, so for example 1000.7 becomes 1000. If two
                        // symbols truncate to the same key, the later one overwrites the earlier
                        // one.
                        curve[(int)symbol.X] = symbol.Y;
                    }
                    curves[gCurve.LegendText] = curve;
                }

                var sb = new System.Text.StringBuilder();
                // Each header cell, including the last one, is followed by a tab. With no visible
                // curves the output is just this header line.
                sb.Append("Frequency\t");
                // The dictionary is not modified between this loop and the row loop below, so
                // header columns and row cells enumerate keys in the same order.
                foreach (var key in curves.Keys)
                    sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0}\t", key);
                sb.AppendLine();

                // Union of every curve's frequency keys with no duplicates, which is then sorted
                // ascending. For example, A {125: -3, 250: -4} and B {250: 1} give the frequencies
                // 125 and 250.
                var frequencies = curves.Values
                    .Aggregate(
                        new List<int>(),
                        (list, c) => list.Union(c.Keys).Distinct().ToList()
                    );
                frequencies.Sort();

                // Continuing that example, the rows become "125\t-3\t\t" and "250\t-4\t1\t". A
                // curve with no point at a frequency leaves an empty cell, so columns stay
                // aligned.
                foreach (var f in frequencies)
                {
                    sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0}\t", f);
                    foreach (var key in curves.Keys)
                    {
                        if (curves[key].TryGetValue(f, out var value))
                            sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0}", value);
                        sb.Append("\t");
                    }
                    sb.AppendLine();
                }

                System.Windows.Clipboard.SetText(sb.ToString());
            }
        }
    }

    /// <summary>
    /// Display group that pairs a caption with the curve lists recorded for one stage.
    /// </summary>
    public class NamedCurveTracker
    {
        public string Name { get; set; }
        public IEnumerable<ARECurveList> CurveTracker { get; set; }
    }

    /// <summary>
    /// Wraps one named dictionary of curves and turns each entry into a hidden graph curve with its
    /// own colour.
    /// </summary>
    public class ARECurveList
    {
        /// <summary>
        /// Shared by every instance and advanced by each CreateCurve call. Refresh resets it to 0
        /// before rebuilding.
        /// </summary>
        public static int ColorIndex = 0;
        /// <summary>
        /// Seven colours used in turn: the first seven curves take them in order, and the eighth
        /// wraps back to Red through the modulo in CreateCurve.
        /// </summary>
        public static System.Drawing.Color[] Colors = new[] {
            System.Drawing.Color.Red,
            System.Drawing.Color.Orange,
            System.Drawing.Color.YellowGreen,
            System.Drawing.Color.Green,
            System.Drawing.Color.Blue,
            System.Drawing.Color.Purple,
            System.Drawing.Color.Black
        };

        /// <summary>
        /// A null dictionary gives an empty Curves list. Otherwise each entry yields one ARECurve
        /// whose display name adds a point count. For example, key "A" with 12 entries becomes "A
        /// (12 pts)", while the graph legend keeps plain "A".
        /// </summary>
        public ARECurveList(string name, Dictionary<string, Curve> curves)
        {
            Name = name;
            Curves = new List<ARECurve>();

            if (curves != null)
            {
                ((List<ARECurve>)Curves).AddRange(
                    curves.Select(
                        kv => new ARECurve {
                            Name = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} ({1} pts)", kv.Key, kv.Value.Count),
                            GraphCurve = CreateCurve(kv.Key, kv.Value)
                        }
                    ).Cast<ARECurve>()
                );
            }
        }

        /// <summary>
        /// Builds a graph curve whose symbols are the valid points of the dictionary. Each call
        /// takes the next colour from the shared counter.
        /// </summary>
        private Zenrovio.Graphing.GraphControl.Curve CreateCurve(string name, Curve curve)
        {
            var result = new Zenrovio.Graphing.GraphControl.Curve
            {
                LegendText = name,
            };
            result.CurveStyle.Width = 2.0f;
            result.CurveStyle.Color = Colors[ColorIndex++ % Colors.Length];
            // Curves start hidden, so a freshly refreshed graph shows nothing until
            // ARECurve.IsVisible is set. The copy command also exports nothing until then.
            result.Visible = false;
            result.Symbols.Visible = true;

            // Iterates over a snapshot of the keys taken with ToArray.
            foreach (var frequency in curve.Keys.ToArray())
            {
                // Narrowing to float turns values beyond float range into infinity, and the check
                // below then skips those points as well as NaN ones.
                float level = (float)curve[frequency];

                // Frequencies at or below zero cannot be placed on the logarithmic x axis, which
                // starts at 100.
                if (frequency <= 0 || double.IsInfinity(level) || double.IsNaN(level))
                    continue;

                result.Symbols.Add(
                    new Zenrovio.Graphing.GraphControl.Symbol()
                    {
                        X = frequency,
                        Y = level,
                        Visible = false
                    }
                );
            }

            return result;
        }

        public string Name { get; set; }
        public IEnumerable<ARECurve> Curves { get; private set; }
        /// <summary>
        /// Lazy projection: every enumeration re-reads GraphCurve from the current ARECurve
        /// objects.
        /// </summary>
        public IEnumerable<Zenrovio.Graphing.GraphControl.Curve> GraphCurves => Curves.Select(c => c.GraphCurve);
    }

    /// <summary>
    /// Binding-facing wrapper around one graph curve. Its visibility and colour are read from that
    /// curve, not stored in the wrapper.
    /// </summary>
    public class ARECurve
    {
        public Zenrovio.Graphing.GraphControl.Curve GraphCurve { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// A new brush is built on each read from the graph curve's current colour, so it reflects
        /// the colour assigned in CreateCurve.
        /// </summary>
        public System.Windows.Media.Brush Color => new System.Windows.Media.SolidColorBrush(ConvertColor(GraphCurve.CurveStyle.Color));
        /// <summary>
        /// Passes straight through to the graph curve, so a UI toggle shows or hides it on the
        /// graph and includes or excludes it from the copy. This class raises no change
        /// notification of its own.
        /// </summary>
        public bool IsVisible { get { return GraphCurve.Visible; } set { GraphCurve.Visible = value; } }
        /// <summary>
        /// Copies alpha, red, green and blue one to one from the drawing colour to the WPF colour.
        /// </summary>
        private System.Windows.Media.Color ConvertColor(System.Drawing.Color color)
        {
            return new System.Windows.Media.Color { A = color.A, R = color.R, G = color.G, B = color.B };
        }
    }
}
