/*
 * Shows automated real-ear measurement curves for one ear at a time on a graph, with commands to
 * switch ears and export curves. The constructor styles the graph axes once, builds two refresh
 * commands that each hold one side's model and instrument, and draws the right side first. Each
 * refresh clears the graph and rebuilds named curve groups from whichever of four data sources are
 * non-null. It then adds their graph curves and raises PropertyChanged for all properties. A
 * separate command turns the curves visible at that moment into a CSV table, writes it to a
 * numbered file in Documents and opens it.
 */
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Zenrovio.Inspire.Framework.GlobalResources;
using Curve = Zenrovio.Hia.Audiology.Curve;

namespace Zenrovio.Inspire.TechnicalToolbox
{
	/// <summary>
	/// Keeps one shared "current" model and instrument pair; the refresh commands overwrite this
	/// pair and then redraw, so the graph and NamedCurveTrackers always reflect the last side
	/// chosen.
	/// </summary>
	public class AutoRemTechToolBoxDataContext : INotifyPropertyChanged
	{
		/// <summary>
		/// Read by Refresh; when null, the graph is left empty.
		/// </summary>
		private Model _CurrentModel;
		private FittingInstrument _CurrentFittingInstrument;
		private GraphControl _Graph;

		/// <summary>
		/// _Graph must be assigned before InitializeGraph, which dereferences it. CurrentSide stays
		/// null until one of the refresh commands runs, even though right-side data is drawn from
		/// the start.
		/// </summary>
		public AutoRemTechToolBoxDataContext(Model rightModel, Model leftModel, FittingInstrument rightInstrument, FittingInstrument leftInstrument, GraphControl graph)
		{
			_CurrentModel = rightModel;
			_Graph = graph;
			_CurrentFittingInstrument = rightInstrument;

			InitializeGraph();

			RefreshRightCommand = new RefreshAutoRemDataCommand
			{
				Side = "Right",
				Model = rightModel,
				Instrument = rightInstrument,
				ParentContext = this
			};

			RefreshLeftCommand = new RefreshAutoRemDataCommand
			{
				Side = "Left",
				Model = leftModel,
				Instrument = leftInstrument,
				ParentContext = this
			};

			CopyVisibleCurvesAsCSV = new CopyVisibleCurvesAsCSVCommand { Graph = _Graph };

			Refresh();
		}

		/// <summary>
		/// Sets up a logarithmic x axis from 100 to 10000 with fixed grid lines and a linear y axis
		/// from -200 to 100. Only styling is set here, no curves.
		/// </summary>
		private void InitializeGraph()
		{
			_Graph.Title.Value = "Auto Real Ear Measurement Graph";
			var xAxis = _Graph.XAxis;
			xAxis.GridLines.Clear();
			// The x grid lines at 750, 1500, 3000 and 6000 are drawn light gray, and those at
			// 1500, 6000 and 10000 have empty label text, so only the main frequencies are
			// labelled.
			xAxis.GridLines.Add(new GridLine(125, new LineStyle(Color.Black, 1, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), new GridLineLabel("125", FontTheme.GetFont(ThemeFont.NormalSmall), ColorTheme.GetColor(ThemeColor.DefaultFontColor), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, true), true));
			xAxis.GridLines.Add(new GridLine(250, new LineStyle(Color.Black, 1, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), new GridLineLabel("250", FontTheme.GetFont(ThemeFont.NormalSmall), ColorTheme.GetColor(ThemeColor.DefaultFontColor), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, true), true));
			xAxis.GridLines.Add(new GridLine(500, new LineStyle(Color.Black, 1, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), new GridLineLabel("500", FontTheme.GetFont(ThemeFont.NormalSmall), ColorTheme.GetColor(ThemeColor.DefaultFontColor), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, true), true));
			xAxis.GridLines.Add(new GridLine(750, new LineStyle(Color.LightGray, 1, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), new GridLineLabel("750", FontTheme.GetFont(ThemeFont.NormalSmall), ColorTheme.GetColor(ThemeColor.DefaultFontColor), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true), true));
			xAxis.GridLines.Add(new GridLine(1000, new LineStyle(Color.Black, 1, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), new GridLineLabel("1K", FontTheme.GetFont(ThemeFont.NormalSmall), ColorTheme.GetColor(ThemeColor.DefaultFontColor), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, true), true));
			xAxis.GridLines.Add(new GridLine(1500, new LineStyle(Color.LightGray, 1, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), new GridLineLabel("", FontTheme.GetFont(ThemeFont.NormalSmall), ColorTheme.GetColor(ThemeColor.DefaultFontColor), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, true), true));
			xAxis.GridLines.Add(new GridLine(2000, new LineStyle(Color.Black, 1, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), new GridLineLabel("2K", FontTheme.GetFont(ThemeFont.NormalSmall), ColorTheme.GetColor(ThemeColor.DefaultFontColor), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, true), true));
			xAxis.GridLines.Add(new GridLine(3000, new LineStyle(Color.LightGray, 1, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), new GridLineLabel("3K", FontTheme.GetFont(ThemeFont.NormalSmall), ColorTheme.GetColor(ThemeColor.DefaultFontColor), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true), true));
			xAxis.GridLines.Add(new GridLine(4000, new LineStyle(Color.Black, 1, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), new GridLineLabel("4K", FontTheme.GetFont(ThemeFont.NormalSmall), ColorTheme.GetColor(ThemeColor.DefaultFontColor), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, true), true));
			xAxis.GridLines.Add(new GridLine(6000, new LineStyle(Color.LightGray, 1, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), new GridLineLabel("", FontTheme.GetFont(ThemeFont.NormalSmall), ColorTheme.GetColor(ThemeColor.DefaultFontColor), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true), true));
			xAxis.GridLines.Add(new GridLine(8000, new LineStyle(Color.Black, 1, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), new GridLineLabel("8K", FontTheme.GetFont(ThemeFont.NormalSmall), ColorTheme.GetColor(ThemeColor.DefaultFontColor), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, true), true));
			xAxis.GridLines.Add(new GridLine(10000, new LineStyle(Color.Black, 1, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), new GridLineLabel("", FontTheme.GetFont(ThemeFont.NormalSmall), ColorTheme.GetColor(ThemeColor.DefaultFontColor), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, true), true));

			xAxis.GridLines.Visible = true;
			xAxis.Label.AntiAliased = true;
			xAxis.Label.Visible = true;
			xAxis.Logarithmic = true;
			xAxis.Max = 10000;
			xAxis.Min = 100;
			xAxis.Reversed = false;
			xAxis.Visible = true;

			// With the ratio locked, the plot keeps a width-to-height ratio of 1.5 when the
			// control is resized.
			_Graph.LockAspectRatio = true;
			_Graph.XAxis.GridLines.Visible = true;
			_Graph.AspectRatio = 1.5;

			var yAxis = _Graph.YAxis;
			yAxis.Label = new AxisLabel { Value = "", AntiAliased = true };
			yAxis.GridLines.Clear();
			yAxis.Min = -200;
			yAxis.Max = 100;

			// Runs from -200 to 100 inclusive in steps of 10, giving 31 horizontal grid lines.
			// Labels use the current culture, unlike the CSV export, which uses the invariant
			// culture.
			for (int i = (int) yAxis.Min; i <= yAxis.Max; i += 10)
			{
				var gridLineStyle = new LineStyle
				{
					Color = Color.Black,
				};

				var label = new GridLineLabel
				{
					Value = i.ToString(CultureInfo.CurrentCulture),
					AntiAliased = true,
					Alignment = StringAlignment.Near
				};
				var gridLine = new GridLine
				{
					Value = i,
					LineStyle = gridLineStyle,
					Label = label
				};
				yAxis.GridLines.Add(gridLine);
			}
		}

		/// <summary>
		/// Sets ColorIndex back to 0 before any new ARECurveList is built, then replaces every
		/// curve on the graph.
		/// </summary>
		private void Refresh()
		{
			ARECurveList.ColorIndex = 0;

			_Graph.Curves.Clear();
			_Graph.Curves.Visible = true;

			// When the current model is null, the graph stays empty, and NamedCurveTrackers keeps
			// its earlier value, which is null before any data has been shown.
			if (_CurrentModel != null)
			{
				// The iterator is copied into a list so it runs once. Each new enumeration would
				// build new ARECurveList objects that differ from the ones whose curves were added
				// to the graph.
				NamedCurveTrackers = new List<NamedCurveTracker>(CreateNamedCurveTrackers());
				var curveLists = new List<ARECurveList>();
				foreach (var curveTracker in NamedCurveTrackers)
				{
					curveLists.AddRange(curveTracker.CurveTracker);
				}
				AddCurvesToGraph(curveLists);
			}

			// A null property name tells bindings that every property may have changed, which
			// covers NamedCurveTrackers and CurrentSide together.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(null));
			}
		}
		public IEnumerable<NamedCurveTracker> NamedCurveTrackers { get; private set; }

		/// <summary>
		/// Yields up to four groups, in a fixed order: REUG, model error, first measurement, second
		/// measurement. Each group holds a single ARECurveList. For example, if only the model
		/// error and the first measurement exist, two groups come back.
		/// </summary>
		private IEnumerable<NamedCurveTracker> CreateNamedCurveTrackers()
		{
			// The null-conditional check skips this group when either the custom REUG object or
			// its display curve is missing.
			if (_CurrentModel.CustomREUGCurveForAutoREM?.CustomDisplayCurve != null)
			{
				var curveData = new Dictionary<string, Curve>
				{
					{ "REUG", _CurrentModel.CustomREUGCurveForAutoREM.CustomDisplayCurve }
				};

				yield return new NamedCurveTracker
				{
					Name = "REUG Data",
					CurveTracker = new []
					{
						new ARECurveList("REUG curve", curveData)
					}
				};
			}

			if (_CurrentModel.AutoRealEarModelError != null)
			{
				var curveData = new Dictionary<string, Curve>
				{
					{ "Model Error", _CurrentModel.AutoRealEarModelError }
				};

				yield return new NamedCurveTracker
				{
					Name = "Model Error",
					CurveTracker = new[]
					{
						new ARECurveList("Model Error", curveData)
					}
				};
			}

			// The instrument is not null-checked here. Whenever the model is non-null, the
			// matching instrument and its AutoRealEarMeasurementDataManager must be present.
			if (_CurrentFittingInstrument.AutoRealEarMeasurementDataManager.AutoRealEarFirstMeasurementResponses != null)
			{
				yield return new NamedCurveTracker
				{
					Name = "Auto Real Ear Measured Responses After First Measurement",
					CurveTracker = new[]
					{
						new ARECurveList("Pre-adjustment", 
						_CurrentFittingInstrument.AutoRealEarMeasurementDataManager.AutoRealEarFirstMeasurementResponses.LoadResponses)
					}
				};
			}

			if (_CurrentFittingInstrument.AutoRealEarMeasurementDataManager.AutoRealEarSecondMeasurementResponses != null)
			{
				yield return new NamedCurveTracker
				{
					Name = "Auto Real Ear Measured Responses After Second Measurement",
					CurveTracker = new[]
					{
						new ARECurveList("REM Target Match",
							_CurrentFittingInstrument.AutoRealEarMeasurementDataManager.AutoRealEarSecondMeasurementResponses.LoadResponses)
					}
				};
			}
		}

		/// <summary>
		/// Flattens the curve lists into the graph control's own curve objects, in list order and
		/// then curve order.
		/// </summary>
		private static IEnumerable<Zenrovio.Graphing.GraphControl.Curve> GetGraphCurves(IEnumerable<ARECurveList> curveLists)
		{
			foreach (var c in curveLists)
			{
				foreach (var cr in c.Curves)
				{
					yield return cr.GraphCurve;
				}
			}
		}

		private void AddCurvesToGraph(IEnumerable<ARECurveList> areCurves)
		{
			foreach (Zenrovio.Graphing.GraphControl.Curve c in GetGraphCurves(areCurves))
			{
				_Graph.Curves.Add(c);
			}
		}

		public ICommand RefreshRightCommand { get; private set; }
		public ICommand RefreshLeftCommand { get; private set; }
		public string CurrentSide { get; private set; }

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Running it points the parent at one side's data and redraws.
		/// </summary>
		private class RefreshAutoRemDataCommand : ICommand
		{
			public Model Model { get; set; }
			public FittingInstrument Instrument { get; set; }
			public string Side { get; set; }
			public AutoRemTechToolBoxDataContext ParentContext { get; set; }

			/// <summary>
			/// Model is set only when the command is created, and this class never raises
			/// CanExecuteChanged. The result therefore depends only on whether that side's model
			/// was passed to the constructor.
			/// </summary>
			public bool CanExecute(object parameter)
			{
				return Model != null;
			}

			public event EventHandler CanExecuteChanged;

			/// <summary>
			/// The fields must be set before Refresh, because Refresh reads them to choose what to
			/// draw.
			/// </summary>
			public void Execute(object parameter)
			{
				ParentContext.CurrentSide = Side;
				ParentContext._CurrentModel = Model;
				ParentContext._CurrentFittingInstrument = Instrument;
				ParentContext.Refresh();
			}
		}

		public ICommand CopyVisibleCurvesAsCSV { get; private set; }

		/// <summary>
		/// Exports only the curves visible at the moment it runs, not the data the graph was built
		/// from.
		/// </summary>
		private class CopyVisibleCurvesAsCSVCommand : ICommand
		{
			public GraphControl Graph { get; set; }

			public bool CanExecute(object parameter)
			{
				return true;
			}

			public event EventHandler CanExecuteChanged;

			/// <summary>
			/// Symbol X values are truncated to int keys, so 1000.7 becomes 1000. Within one curve,
			/// a repeated key keeps the last Y. Curves are keyed by legend text, so a later curve
			/// replaces an earlier one with the same text.
			/// </summary>
			public void Execute(object parameter)
			{
				//get visible curves
				var visibleCurvesByName = new Dictionary<string, Curve>();
				foreach (Zenrovio.Graphing.GraphControl.Curve curve in Graph.Curves)
				{
					if (curve.Visible)
					{
						var c = new Curve();
						foreach (Symbol symbol in curve.Symbols)
							c[(int) symbol.X] = symbol.Y;

						visibleCurvesByName[curve.LegendText] = c;
					}
				}

				// The header and every row loop over the Keys of the same unchanged dictionary, so
				// the columns line up.
				var sb = new StringBuilder();
				sb.Append("Frequency,");

				foreach (var name in visibleCurvesByName.Keys)
				{
					sb.AppendFormat(CultureInfo.InvariantCulture, "{0},", name);
				}
				sb.AppendLine();

				// Unions the frequency keys of all curves and sorts them ascending. For example,
				// keys {250, 500} and {500, 1000} give rows 250, 500 and 1000.
				var frequencies = visibleCurvesByName.Values.Aggregate(new List<int>(), 
				                                                       (list, c) => list.Union(c.Keys).Distinct().ToList());
				frequencies.Sort();
				foreach (var frequency in frequencies)
				{
					sb.AppendFormat(CultureInfo.InvariantCulture, "{0},", frequency);
					// A curve without a value at this frequency leaves an empty cell but still
					// writes its comma. If A = 3.5 and B is missing at 250, the row is
					// "250,3.5,,".
					foreach (var name in visibleCurvesByName.Keys)
					{
						double gain;
						if (visibleCurvesByName[name].TryGetValue(frequency, out gain))
						{
							// The invariant culture keeps '.' as the decimal mark whatever the
							// user's locale, so the decimal never collides with the comma
							// separators.
							sb.AppendFormat(CultureInfo.InvariantCulture, "{0}", gain);
						}
						sb.Append(",");
					}
					sb.AppendLine();
				}

				// Process.Start receives the path of the written file, so the file opens in the
				// application associated with .csv.
				var csv = sb.ToString();

				// save csv in file
				System.Diagnostics.Process.Start(SaveToCSV(csv));
			}
		}

		/// <summary>
		/// Picks the next number after the highest existing AutoRealEarMeasurementData&lt;N&gt;.csv
		/// in Documents. The match is unanchored and runs on the full path. With no match,
		/// DefaultIfEmpty(1) makes the first file number 2. Existing 2 and 5 give 6.
		/// </summary>
		private static string SaveToCSV(string csv)
		{
			// Find the Personal (Documents) folder for the current user.
			var docPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			// Find the set of CSV files in Documents for the user.
			var pattern = new Regex("AutoRealEarMeasurementData(\\d+)\\.csv");
			var fileNames
				= from s in Directory.GetFiles(docPath)
				  let match = pattern.Match(s)
				  where match.Success
				  select int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
			// Now find the highest number, or one if there is none.
			var max_n = fileNames.DefaultIfEmpty(1).Max();
			// Compute the filename with the next higher number.
			var filename = Path.Combine(docPath, String.Format(CultureInfo.InvariantCulture, "AutoRealEarMeasurementData{0}.csv", (max_n) + 1));
			// Save the CSV data to the file.
			File.WriteAllText(filename, csv);

			// The full path is returned so the caller can open the file.
			return filename;
		}
	}
}
