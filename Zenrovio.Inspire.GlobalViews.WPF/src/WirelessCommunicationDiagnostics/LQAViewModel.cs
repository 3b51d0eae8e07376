/*
 * Plots live link-quality scores for the channels of a detected wireless programmer and logs them
 * to a CSV file under the local application data folder. SetupGraphAndTimers finds the programmer,
 * builds the channel legend and CSV header, then starts three dispatcher timers. One polls channel
 * scores into per-channel buffers and a CSV row, one averages those buffers into plotted points
 * and slides the time axis, and one scrolls the vertical gridlines. The chosen scale sets the plot
 * period, from which the window and gridline spacing follow, and changing it rebuilds everything.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;

using Zenrovio.Framework;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UnhandledExceptions;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using Zenrovio.Inspire.FittingViews.WPF.WirelessCommunicationDiagnostics;
using Zenrovio.Shared.Controls.WPF;


namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics
{
	public class LQAViewModel : PropertyChangedViewModel, IDisposable
	{
		/// <summary>
		/// The service is used only in Dispose. The factory opens the export dialog, and the dialog
		/// passed in is the one that OK and sending files close. ConfigureGraphDimensions must run
		/// first because setup reads the window and spacing it computes.
		/// </summary>
		public LQAViewModel(IWirelessCommDiagnosticsService service, Func<string, bool, object, ResizeMode, int, int, IWPFDialog> createDialog, object content, IWPFDialog dialog)
		{
			_createDialog = createDialog;
			_dialog = dialog;

			this.OkCommand = new DelegateCommand(ExecuteOK);
			this.SendFilesCommand = new DelegateCommand(ExecuteSendFiles);

			_service = service;
			_scaleSelectedOption = UITranslator.GetString(StandardLQAApp.ScaleTight);
			ConfigureGraphDimensions();
			SetupGraphAndTimers();
		}

		#region File Logging Methods
		private static readonly string _usersPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
		private static readonly string _inspireOSPath = Path.Combine(_usersPath, "Zenrovio Laboratories\\InspireOS");
		private static readonly string _filename = Path.Combine(_inspireOSPath, "WirelessQualityAssessmentDiagnostics.csv");
		private static readonly string _csvDelimeter = ",";

		private bool LogFileExists()
		{
			return File.Exists(_filename);
		}

		/// <summary>
		/// Failures are ignored. The next header is then written only if the file is really gone.
		/// </summary>
		private void DeleteLogFile()
		{
			try
			{
				File.Delete(_filename);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Any IO failure is swallowed, so a failed write never stops the polling tick.
		/// </summary>
		private void LogToCSV(string logEntry)
		{
			try
			{
				logEntry += Environment.NewLine;
				File.AppendAllText(_filename, logEntry);
			}
			catch
			{
			}
		}
		#endregion

		#region Timer and Axis Setup
		private DispatcherTimer _sharcTimer = null;
		private DispatcherTimer _graphTimer = null;
		private DispatcherTimer _gridlineTimer = null;
		private DateTime _startTime;
		private IWPFDialog _dialog;
		/// <summary>
		/// The 60 s and 10 s initial values are replaced by ConfigureGraphDimensions before any
		/// use.
		/// </summary>
		private TimeSpan _timeRange = TimeSpan.FromSeconds(60);
		private TimeSpan _gridlineSpacing = TimeSpan.FromSeconds(10);
		/// <summary>
		/// The poll period stays at 2 s on every scale while the plot period changes, so on the
		/// wide scale each point averages about seven or eight polls.
		/// </summary>
		private TimeSpan _sharcPollFrequency = TimeSpan.FromSeconds(2);
		private TimeSpan _graphPlotFrequency = TimeSpan.FromSeconds(2);
		private ObservableCollection<ChannelItem> _channelSource;
		private string _scaleSelectedOption;
		private LinearAxis _xAxis = new LinearAxis();
		/// <summary>
		/// Passed as the width argument to every SetAxisData call.
		/// </summary>
		private const int _graphWidth = 400;
		Func<string, bool, object, ResizeMode, int, int, IWPFDialog> _createDialog;
		private IWirelessCommDiagnosticsService _service;
		private ICommunicationsMgr _commMgr = null;

		private void SetupGraphAndTimers()
		{
			// The axis starts at 0 to the window end, for example 0 to 120000 ms on the tight
			// scale.
			LinearAxis xAxis = new LinearAxis();
			xAxis.SetAxisData(0, _timeRange.TotalMilliseconds, _graphWidth);
			XAxis = xAxis;

			XmlNodeList channels = null;

			string headers;
			try
			{
				bool foundPrimary = false;
				// Takes the first wireless programmer whose handle contains either name. With no
				// match, a null communications manager or an exception, setup returns before the
				// legend, the log header and the timers are created.
				foreach (IDetectedProgrammer p in MachineConfigurationData.Instance.DetectedProgrammers)
				{
					if (p.IsWireless)
					{
						if (p.Handle.IndexOf("USBWirelessProgrammer") != -1 || p.Handle.IndexOf("Sharc2Programmer") != -1)
						{
							string programmerHandle = p.Handle;
							_commMgr = CommunicationsMgr.FromProgrammerHandle(programmerHandle);
							if (_commMgr == null)
							{
								break;
							}

							channels = _commMgr.Agent.GetWirelessProgrammerChannelData().SelectNodes("/WirelessChannels/Channel");
							foundPrimary = true;
							break;
						}
					}
				}

				if (!foundPrimary)
				{
					return;
				}
			}
			catch
			{
				return;
			}

			headers = UITranslator.GetString(StandardLQAApp.CsvTimestampHeader) + _csvDelimeter;

			// The channel list is rebuilt on every setup, and colours are assigned by position.
			_channelSource = new ObservableCollection<ChannelItem>();
			int i = 0;
			foreach (XmlNode c in channels)
			{
				string name = UITranslator.GetString(StandardLQAApp.AppName) + " " + GetMaskedChannelName(c.Attributes[0].Value);
				_channelSource.Add(new ChannelItem(name, GetUniqueColor(i++), true));
				headers += name + _csvDelimeter;
			}

			// A header is written only when the file is absent. After DeleteLogFile, the next
			// rebuild writes a fresh header.
			if (!LogFileExists())
			{
				LogToCSV(headers);
			}

			SetupVerticalGridlines();

			_sharcTimer = new DispatcherTimer();
			_sharcTimer.Interval = _sharcPollFrequency;
			_sharcTimer.Tick += new EventHandler(sharc_Timer_Tick);
			_sharcTimer.Start();

			_graphTimer = new DispatcherTimer();
			_graphTimer.Interval = _graphPlotFrequency;
			_graphTimer.Tick += new EventHandler(graph_Timer_Tick);
			_graphTimer.Start();

			// Reset on every setup, so each rebuild restarts the time axis at 0.
			_startTime = DateTime.Now;

			// Called directly so that the first sample and point appear at once rather than after
			// the first interval. The sample comes first so the plot can average it.
			sharc_Timer_Tick(this, null);
			graph_Timer_Tick(this, null);
		}

		/// <summary>
		/// Non-numeric values come back unchanged. Numeric ones keep only their low ten bits, so
		/// "1025" gives "1" and "300" stays "300".
		/// </summary>
		private string GetMaskedChannelName(string unmasked)
		{
			int channel;
			if (!int.TryParse(unmasked, NumberStyles.Integer, CultureInfo.InvariantCulture, out channel))
			{
				return unmasked;
			}

			channel = channel & 0x3FF;

			return channel.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Each timer is stopped, unhooked and cleared only if present, so a second call or a call
		/// before setup does nothing more.
		/// </summary>
		private void DisposeGraphAndTimers()
		{
			if (_sharcTimer != null)
			{
				_sharcTimer.Stop();
				_sharcTimer.Tick -= new EventHandler(sharc_Timer_Tick);
				_sharcTimer = null;
			}

			if (_graphTimer != null)
			{
				_graphTimer.Stop();
				_graphTimer.Tick -= new EventHandler(graph_Timer_Tick);
				_graphTimer = null;
			}

			if (_gridlineTimer != null)
			{
				_gridlineTimer.Stop();
				_gridlineTimer.Tick -= _gridline_Timer_Tick;
				_gridlineTimer = null;
			}
		}

		/// <summary>
		/// For example, a 2 s plot period gives 20 s gridlines and a 120 s window, 15 s gives 150 s
		/// and 900 s, and 60 s gives 600 s and 3600 s.
		/// </summary>
		private void ConfigureGraphDimensions()
		{
			_gridlineSpacing = TimeSpan.FromSeconds(_graphPlotFrequency.TotalSeconds * 10);
			_timeRange = TimeSpan.FromSeconds(_graphPlotFrequency.TotalSeconds * 60);
		}

		/// <summary>
		/// Lays a line at each spacing step from 0 to the window end inclusive. For example, 0,
		/// 20000 and so on up to 120000 ms gives seven lines, and the timer then fires once per
		/// step.
		/// </summary>
		private void SetupVerticalGridlines()
		{
			VerticalGridlines = new DoubleCollection();

			for (double x = 0; x <= (double)_timeRange.TotalMilliseconds; x += _gridlineSpacing.TotalMilliseconds)
			{
				VerticalGridlines.Add(x);
			}

			_gridlineTimer = new DispatcherTimer();
			_gridlineTimer.Interval = _gridlineSpacing;
			_gridlineTimer.Tick += _gridline_Timer_Tick;
			_gridlineTimer.Start();
		}

		/// <summary>
		/// Does nothing until elapsed time passes the window plus half a spacing, which is 130 s on
		/// the tight scale. After that it drops the oldest line and appends one at the current
		/// elapsed time, so the count stays constant.
		/// </summary>
		private void _gridline_Timer_Tick(object sender, EventArgs e)
		{
			if (DateTime.Now.Subtract(_startTime).TotalMilliseconds <= _timeRange.TotalMilliseconds + _gridlineSpacing.TotalMilliseconds / 2)
			{
				return;
			}

			// A new collection is built because the VerticalGridlines setter raises nothing, so
			// the explicit change below carries a new instance.
			VerticalGridlines = new DoubleCollection(VerticalGridlines);
			VerticalGridlines.RemoveAt(0);
			VerticalGridlines.Add(DateTime.Now.Subtract(_startTime).TotalMilliseconds);

			RaisePropertyChanged(() => VerticalGridlines);
		}

		/// <summary>
		/// Each poll writes the raw score text to a CSV row after the timestamp, and buffers scores
		/// that parse as integers on the matching ChannelItem for the next plot. If reading channel
		/// data throws, all three timers stop and the graph freezes.
		/// </summary>
		private void sharc_Timer_Tick(object sender, EventArgs e)
		{
			XmlNodeList channels;
			try
			{
				channels = _commMgr.Agent.GetWirelessProgrammerChannelData().SelectNodes("/WirelessChannels/Channel");
			}
			catch
			{
				_gridlineTimer.Stop();
				_graphTimer.Stop();
				_sharcTimer.Stop();
				return;
			}

			int uscore;

			string csvRow = DateTime.Now.ToString(CultureInfo.CurrentCulture) + _csvDelimeter;

			foreach (XmlNode c in channels)
			{
				string score = c["Score"].InnerText;
				csvRow += score + _csvDelimeter;
				if (int.TryParse(score, NumberStyles.Integer, CultureInfo.InvariantCulture, out uscore))
				{
					string channelId = GetMaskedChannelName(c.Attributes[0].Value);
					// The match is on the whole legend name built the same way as in setup.
					string channelName = UITranslator.GetString(StandardLQAApp.AppName) + " " + channelId;
					var channel = _channelSource.Where(i => i.Name == channelName).FirstOrDefault();
					// A reported channel absent from the legend causes the log to be deleted and
					// UpdateScale to rebuild the legend. With the file gone, the rebuild writes a
					// new header row.
					if (channel == null)
					{
						DeleteLogFile();
						UpdateScale();
					}

					if (channel != null)
					{
						channel.AddScoreToTemp(uscore);
					}
				}
			}

			// The row is written even when some scores did not parse, so it keeps one column per
			// reported channel.
			LogToCSV(csvRow);
		}

		/// <summary>
		/// Turns buffered samples into one point per channel, keyed by milliseconds since
		/// _startTime. A channel whose mean is negative, including the -1 returned for an empty
		/// buffer, gets no point.
		/// </summary>
		private void graph_Timer_Tick(object sender, EventArgs e)
		{
			UpdateAxis();

			int span = (int)DateTime.Now.Subtract(_startTime).TotalMilliseconds;

			foreach (ChannelItem channel in _channelSource)
			{
				double average = channel.GetMeanScoreOfTemp();
				channel.ClearTemp();
				if (average < 0)
				{
					continue;
				}

				// The list is copied and reassigned so that the Data setter raises a change with a
				// new instance. A point already at this millisecond is kept.
				SortedList<int, double> data = new SortedList<int, double>(channel.Data);
				if (!data.ContainsKey(span))
				{
					data.Add(span, average);
				}

				// Drops points older than 1.05 windows. At span 200000 ms with a 120000 ms window
				// the cutoff is 74000, a little left of the axis start at 80000, so the curve
				// reaches the left edge.
				foreach (int key in data.Where(d => d.Key < span - _timeRange.TotalMilliseconds * 1.05).Select(f => f.Key).ToList())
				{
					data.Remove(key);
				}

				channel.Data = data;
			}
		}

		/// <summary>
		/// The axis stays at 0 to the window end until the window has filled, then slides to end at
		/// now. For example, a span of 150000 gives 30000 to 150000.
		/// </summary>
		private void UpdateAxis()
		{
			int span = (int)DateTime.Now.Subtract(_startTime).TotalMilliseconds;
			if (span <= _timeRange.TotalMilliseconds)
			{
				return;
			}

			LinearAxis timeAxis = new LinearAxis();
			timeAxis.SetAxisData(span - _timeRange.TotalMilliseconds, span, _graphWidth);
			XAxis = timeAxis;
		}
		#endregion

		#region Copy Files and OK Commands
		public ICommand OkCommand { get; private set; }
		public ICommand SendFilesCommand { get; private set; }
		private void ExecuteOK(object parameter)
		{
			if (_dialog != null)
			{
				_dialog.PerformClose();
			}
		}
		/// <summary>
		/// Joins four translated paragraphs with blank lines and wraps them, with the log export
		/// model, in a resizable 550 by 310 dialog. It closes this dialog before showing the export
		/// one, and the model's Closed event closes the export dialog.
		/// </summary>
		private void ExecuteSendFiles(object parameter)
		{

			string submissionText = UITranslator.GetString(StandardLQAApp.LQAPartOneText)
				+ Environment.NewLine
				+ Environment.NewLine
				+ UITranslator.GetString(StandardLQAApp.LQAPartTwoText)
				+ Environment.NewLine
				+ Environment.NewLine
				+ UITranslator.GetString(StandardLQAApp.LQAPartThreeText)
				+ Environment.NewLine
				+ Environment.NewLine
				+ UITranslator.GetString(StandardLQAApp.LQAPartFourText)
				+ Environment.NewLine;

			var sendLogFilesModel = new InspireLogFilesViewModel("WirelessQualityAssessmentDiagnostics", "WirelessQualityAssessmentLog.z_p", UITranslator.GetString(StandardLQAApp.SubmitLQATitle), submissionText);
			var sendLogFilesView = new InspireLogFilesView();
			sendLogFilesView.DataContext = sendLogFilesModel;
			IWPFDialog inspireLogFilesDialog = _createDialog(UITranslator.GetString(StandardLQAApp.ExportFilesTab),
																			false,
																			sendLogFilesView,
																			ResizeMode.CanResize,
																			550,
																			310);
			sendLogFilesModel.Closed += (s, e) => { inspireLogFilesDialog.PerformClose(); };
			if (_dialog != null)
			{
				_dialog.PerformClose();
			}
			inspireLogFilesDialog.ShowDialog();
		}
		#endregion

		#region  Scaling Settings
		/// <summary>
		/// Matches the selection against translated option strings. An unrecognised option keeps
		/// the current period but still rebuilds.
		/// </summary>
		private void UpdateScale()
		{
			if (_scaleSelectedOption == UITranslator.GetString(StandardLQAApp.ScaleTight))
			{
				_graphPlotFrequency = TimeSpan.FromSeconds(2);
			}
			else if (_scaleSelectedOption == UITranslator.GetString(StandardLQAApp.ScaleWide))
			{
				_graphPlotFrequency = TimeSpan.FromSeconds(15);
			}
			else if (_scaleSelectedOption == UITranslator.GetString(StandardLQAApp.ScaleLandmark))
			{
				_graphPlotFrequency = TimeSpan.FromMinutes(1);
			}

			// Old timers must stop before new ones start, and dimensions must be recomputed before
			// setup lays out the gridlines and axis.
			DisposeGraphAndTimers();
			ConfigureGraphDimensions();
			SetupGraphAndTimers();

			// Raised here because VerticalGridlines has no notifying setter and ChannelSource has
			// no setter.
			RaisePropertyChanged(() => VerticalGridlines);
			RaisePropertyChanged(() => ChannelSource);
		}

		public LinearAxis XAxis
		{
			get
			{
				return _xAxis;
			}
			set
			{
				_xAxis = value;
				RaisePropertyChanged(() => XAxis);
			}
		}

		public DoubleCollection VerticalGridlines { get; set; }

		public ObservableCollection<ChannelItem> ChannelSource
		{
			get
			{
				return _channelSource;
			}
		}

		/// <summary>
		/// Returns a new array on each read. Its entries are compared by string equality in
		/// UpdateScale.
		/// </summary>
		public string[] ScaleOptions
		{
			get
			{
				return new string[] { UITranslator.GetString(StandardLQAApp.ScaleTight), UITranslator.GetString(StandardLQAApp.ScaleWide), UITranslator.GetString(StandardLQAApp.ScaleLandmark) };
			}
		}

		/// <summary>
		/// Every set, even of the same value, rebuilds the graph. When a programmer is found, this
		/// replaces the channels with empty curves and restarts time at 0.
		/// </summary>
		public string ScaleSelectedOption
		{
			get
			{
				return _scaleSelectedOption;
			}
			set
			{
				_scaleSelectedOption = value;
				UpdateScale();
			}
		}
		#endregion

		#region Color Utilities 
		/// <summary>
		/// Legend colours by channel position, six hex digits each.
		/// </summary>
		private static string[] ColorValues = new string[] {
			"FFB300", "803E75", "FF6800", "A6BDD7", "C10020",
			"CEA262", "817066", "007D34", "F6768E", "00538A",
			"FF7A5C", "53377A", "FF8E00", "B32851", "F4C800",
			"7F180D", "93AA00", "593315", "F13A13", "232C16",
			"000000", "400000", "004000", "000040", "404000",
			"400040", "004040", "404040", "200000", "002000",
			"000020", "202000", "200020", "002020", "202020",
			"600000", "006000", "000060", "606000", "600060",
			"006060", "606060", "A00000", "00A000", "0000A0",
			"A0A000", "A000A0", "00A0A0", "A0A0A0", "E00000",
			"00E000", "0000E0", "E0E000", "E000E0", "00E0E0",
			"E0E0E0"};

		/// <summary>
		/// Returns the colour at position i and ignores the parse result.
		/// </summary>
		private static Color GetUniqueColor(int i)
		{
			int r, g, b = 0;
			RGBFromString(ColorValues[i], out r, out g, out b);
			return Color.FromRgb((byte)r, (byte)g, (byte)b);
		}

		/// <summary>
		/// Reads three two-digit hex pairs, so "1A2B3C" gives 26, 43 and 60. A wrong length returns
		/// false with all three at zero. A bad digit returns false and leaves any pair parsed
		/// before it set.
		/// </summary>
		private static bool RGBFromString(string s, out int r, out int g, out int b)
		{
			r = g = b = 0;
			if (s.Length != 6)
			{
				return false;
			}

			try
			{
				r = int.Parse(s.Substring(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				g = int.Parse(s.Substring(2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				b = int.Parse(s.Substring(4, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			}
			catch
			{
				return false;
			}

			return true;
		}
		#endregion

		/// <summary>
		/// First throws if no entry matches, so the name must be a full legend name as built in
		/// setup.
		/// </summary>
		internal void ToggleCheckbox(string name)
		{
			var channel = _channelSource.Where(c => c.Name == name).First();
			channel.IsVisible = !channel.IsVisible;
		}

		/// <summary>
		/// Timers stop before the service ends diagnostics logging and restarts the previous
		/// communications.
		/// </summary>
		public void Dispose()
		{
			DisposeGraphAndTimers();

			if (_service != null)
			{
				_service.EndDiagnosticsLogging();
				_service.RestartPreviousCommunications();
			}
		}
	}

	#region Supporting methods and classes
	/// <summary>
	/// Holds one legend entry and curve: its colour, name, visibility, hover highlight and points
	/// keyed by elapsed milliseconds.
	/// </summary>
	public class ChannelItem : PropertyChangedViewModel
	{
		public ChannelItem(string name, Color color, bool visible)
		{
			LegendColor = color;
			LegendBrush = new SolidColorBrush(color);
			Name = name;
			IsVisible = visible;

			ChannelClickCommand = new DelegateCommand(ExecuteChannelClick);
		}

		public ICommand ChannelClickCommand { get; private set; }
		public Color LegendColor { get; set; }
		public Brush LegendBrush { get; set; }
		public string Name { get; set; }

		private bool _isVisible = false;
		public bool IsVisible
		{
			get
			{
				return _isVisible;
			}
			set
			{
				_isVisible = value;
				RaisePropertyChanged(() => IsVisible);
			}
		}

		private bool _isHighlighted = false;
		public bool IsHighlighted
		{
			get
			{
				return _isHighlighted;
			}
			set
			{
				_isHighlighted = value;
				RaisePropertyChanged(() => IsHighlighted);
			}
		}

		private SortedList<int, double> _data = new SortedList<int, double>();
		public SortedList<int, double> Data
		{
			get
			{
				return _data;
			}
			set
			{
				_data = value;
				RaisePropertyChanged(() => Data);
			}
		}

		private void ExecuteChannelClick(object parameter)
		{
			IsVisible = !IsVisible; 
		}

		/// <summary>
		/// Filled by the poll tick, then averaged and cleared by the plot tick. Both ticks run on
		/// the dispatcher thread.
		/// </summary>
		private List<double> _tempScores = new List<double>();
		internal void AddScoreToTemp(double score)
		{
			_tempScores.Add(score);
		}

		/// <summary>
		/// Returns -1 for an empty buffer and the mean otherwise, so 80 and 91 give 85.5.
		/// </summary>
		internal double GetMeanScoreOfTemp()
		{
			if (_tempScores.Count == 0)
			{
				return -1;
			}

			double sum = 0;
			foreach (double score in _tempScores)
			{
				sum += score;
			}

			return sum / _tempScores.Count;
		}

		internal void ClearTemp()
		{
			_tempScores.Clear();
		}
	}

	/// <summary>
	/// Maps true to OnTrue, bold by default, and anything else to OnFalse. A null or non-bool value
	/// fails the cast and also yields OnFalse, and conversion is one-way.
	/// </summary>
	public class BooleanToFontWeight : System.Windows.Data.IValueConverter
	{
		public BooleanToFontWeight()
		{
			this.OnTrue = FontWeights.Bold;
			this.OnFalse = FontWeights.Normal;
		}

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				return (bool)value ? this.OnTrue : this.OnFalse;
			}
			catch
			{
				return this.OnFalse;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		public FontWeight OnTrue { get; set; }
		public FontWeight OnFalse { get; set; }

	}

	/// <summary>
	/// Applies the same mapping to line thickness: 3.5 when true and 2.0 otherwise.
	/// </summary>
	public class BooleanToCurveThickness : System.Windows.Data.IValueConverter
	{
		public BooleanToCurveThickness()
		{
			this.OnTrue = 3.5;
			this.OnFalse = 2.0;
		}

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				return (bool)value ? this.OnTrue : this.OnFalse;
			}
			catch
			{
				return this.OnFalse;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		public Double OnTrue { get; set; }
		public Double OnFalse { get; set; }

	}
	#endregion

}
