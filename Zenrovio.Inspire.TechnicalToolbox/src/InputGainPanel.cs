/*
 * Shows per-channel curves for the left and right fitting instruments of a fitting model on two
 * graphs, with a check box per curve, a slider-driven custom curve and CSV export. The constructor
 * bundles each side's instrument, graph, choice panel and slider into a SideInfo, and
 * GenerateInputOutputGraph then builds the axes, empty graph curves and check boxes once.
 * DoGraphCurveUpdate fills in the curve points later. It runs when the panel becomes visible, when
 * an instrument reports a model change while the panel is visible, and when either radio button is
 * clicked. The radio buttons choose whether InputGainCurves or InputOutputCurves feed the graphs,
 * while export always reads InputGainCurves. Each check box holds its graph curve in Tag, and each
 * channel curve holds its channel index in Tag; the handlers use these tags to find what to
 * change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.Widgets;
using Curve = Zenrovio.Graphing.GraphControl.Curve;
using ModelCurve = Zenrovio.Hia.Audiology.Curve;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public partial class InputGainPanel : UserControl
    {
        /// <summary>
        /// InitializeComponent must run before the SideInfo objects are built, because they capture
        /// the graphs, panels and sliders it creates. Both SideInfo objects must exist before
        /// PopulatePage, which reads them. The designer code puts the right graph in the first
        /// column and the left graph in the second.
        /// </summary>
        public InputGainPanel(FittingModel fittingModel)
        {
            _Fitting = fittingModel;

            InitializeComponent();

            m_leftSideInfo = new SideInfo
            {
                FittingInstrument = _Fitting.LeftFittingInstrument,
                Graph = m_leftInputGainGraph,
                GraphTitleColor = Color.Blue,
                ChoicePanel = m_leftInputGainChoicePanel,
                Slider = leftCustomSlider,
            };

            m_rightSideInfo = new SideInfo
            {
                FittingInstrument = _Fitting.RightFittingInstrument,
                Graph = m_rightInputGainGraph,
                GraphTitleColor = Color.Red,
                ChoicePanel = m_rightInputGainChoicePanel,
                Slider = rightCustomSlider,
            };

            Dock = DockStyle.Fill;
            PopulatePage();

            // register for fitting changes
            _Fitting.RightFittingInstrument.FittingDataChanged += fi_FittingDataChanged;
            // Both instruments share one handler, which finds the side through the sender's Side;
            // Dispose removes both subscriptions.
            _Fitting.LeftFittingInstrument.FittingDataChanged += fi_FittingDataChanged;
        }

        /// <summary>
        /// Curves are refreshed on becoming visible because fi_FittingDataChanged ignores changes
        /// while the panel is hidden; this catches up on anything missed.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
            {
                DoGraphCurveUpdate(_Fitting.RightFittingInstrument);
                DoGraphCurveUpdate(_Fitting.LeftFittingInstrument);
            }
        }

        /// <summary>
        /// Builds each side's title and graph structure once, within a LayoutSentry scope on the
        /// outer table. It reads instruments through RightContext and LeftContext, while the
        /// SideInfo objects hold RightFittingInstrument and LeftFittingInstrument.
        /// </summary>
        private void PopulatePage()
        {
            using (new LayoutSentry(tableLayoutInputGain))
            {
                InitializeSide(_Fitting.RightContext.FittingInstrument, m_rightSideInfo);
                InitializeSide(_Fitting.LeftContext.FittingInstrument, m_leftSideInfo);
            }
        }

        /// <summary>
        /// The title is set even when the side has no instrument. In that case the method returns
        /// before any axes, curves or check boxes exist, so the graph shows only its title,
        /// CustomCurveCheckBox stays null and ChannelCurveCheckBoxes stays empty.
        /// </summary>
        private void InitializeSide(FittingInstrument fi, SideInfo sideInfo)
        {
            // set title
            var leftTitle = new Title {Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Description_HIAGainAtInputCurveData)};
            leftTitle.Color = sideInfo.GraphTitleColor;
            leftTitle.Font = new Font(FontFamily.GenericSansSerif, 16f, FontStyle.Bold);
            leftTitle.AntiAliased = true;
            sideInfo.Graph.Title = leftTitle;

            // initialize controls
            if (fi.Instrument == null) return;

            GenerateInputOutputGraph(fi, sideInfo);
        }

        /// <summary>
        /// Runs once per side. It sets both axes, adds the custom curve plus one curve per channel
        /// of the current memory, and places a colour swatch and a check box for each in the choice
        /// panel. Curves get no points here; DoGraphCurveUpdate and UpdateCustomCurve fill them
        /// later.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        private void GenerateInputOutputGraph(FittingInstrument fi, SideInfo sideInfo)
        {
            using (new LayoutSentry(sideInfo.ChoicePanel))
            {
                #region Horizontal axis

                // Labeled vertical grid lines fall at 0, 10, …, 120, which makes 13 lines; the
                // axis itself extends to 123, so its last 3 dB have no grid line.
                const int xAxisStart = 0;
                const int xAxisEnd = 123;
                const int xAxisGridStep = 10;

                var hAxis = new XAxis();
                for (var gridValue = xAxisStart; gridValue <= xAxisEnd; gridValue += xAxisGridStep)
                {
                    hAxis.GridLines.Add(new GridLine(gridValue,
                        new LineStyle(SystemColors.WindowFrame,
                            1.0f,
                            DashStyle.Solid,
                            "10,1,1,1",
                            DashCap.Flat,
                            false),
                        new GridLineLabel(gridValue.ToString(CultureInfo.InvariantCulture),
                            FontTheme.GetFont(ThemeFont.NormalSmall),
                            ColorTheme.GetColor(ThemeColor.DefaultFontColor),
                            0.0f,
                            new Border(new LineStyle(SystemColors.WindowFrame,
                                2.0f,
                                DashStyle.Solid,
                                "10,1,1,1",
                                DashCap.Flat,
                                false),
                                false),
                            SystemColors.ControlLightLight,
                            false,
                            true,
                            true,
                            StringAlignment.Center),
                        true));
                    }
                hAxis.GridLines.Visible = true;

                hAxis.Label = new AxisLabel("Input Level(dB)",
                    new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0),
                    SystemColors.ControlText,
                    0.0f,
                    new Border(new LineStyle(SystemColors.WindowFrame,
                        2.0f,
                        DashStyle.Solid,
                        "10,1,1,1",
                        DashCap.Flat,
                        false),
                        false),
                    SystemColors.ControlLightLight,
                    false,
                    true,
                    true,
                    StringAlignment.Center);

                hAxis.Logarithmic = false;
                hAxis.Max = xAxisEnd;
                hAxis.Min = xAxisStart;
                hAxis.Reversed = false;
                hAxis.Visible = true;

                sideInfo.Graph.XAxis = hAxis;
                #endregion

                #region Vertical axis
                const int yAxisStart = -40;
                const int yAxisEnd = 120;
                const int yAxisMinorGridLine = 10;

                var vAxis = new YAxis();
                for (var gridValue = yAxisStart; gridValue <= yAxisEnd; gridValue += 10)
                {
                    vAxis.GridLines.Add(new GridLine(gridValue,
                        new LineStyle(Color.FromArgb(128, 96, 96, 96),
                            1.0f,
                            DashStyle.Solid,
                            "10,1,1,1",
                            DashCap.Flat,
                            false),
                        new GridLineLabel(gridValue.ToString(CultureInfo.InvariantCulture),
                            FontTheme.GetFont(ThemeFont.NormalSmall),
                            ColorTheme.GetColor(ThemeColor.DefaultFontColor),
                            0.0f,
                            new Border(new LineStyle(SystemColors.WindowFrame,
                                2.0f,
                                DashStyle.Solid,
                                "10,1,1,1",
                                DashCap.Flat,
                                false),
                                false),
                            SystemColors.ControlLightLight,
                            false,
                            true,
                            true,
                            StringAlignment.Center),
                        true));

                    //Adds the unlabeled line halfway to the next grid line.
                    if (gridValue + yAxisMinorGridLine <= yAxisEnd)
                    {
                        // The check above keeps minor lines inside the axis. For gridValue 110 the
                        // minor line goes at 115, but for 120 the test 130 <= 120 fails, so minor
                        // lines run from -35 to 115 (16 lines).
                        vAxis.GridLines.Add(new GridLine(gridValue + (yAxisMinorGridLine / 2),
                            new LineStyle(Color.LightGray,
                                1.0f,
                                DashStyle.Solid,
                                "10,1,1,1",
                                DashCap.Flat,
                                false),
                            new GridLineLabel("",
                                FontTheme.GetFont(ThemeFont.NormalSmall),
                                ColorTheme.GetColor(ThemeColor.DefaultFontColor),
                                0.0f,
                                new Border(new LineStyle(SystemColors.WindowFrame,
                                    2.0f,
                                    DashStyle.Solid,
                                    "10,1,1,1",
                                    DashCap.Flat,
                                    false),
                                    false),
                                    SystemColors.ControlLightLight,
                                    false,
                                    true,
                                    true,
                                    StringAlignment.Center),
                                true));
                    }
                }
                vAxis.GridLines.Visible = true;

                vAxis.Label = new AxisLabel("Gain (dB)",
                    new Font("Microsoft Sans Serif", 8f, FontStyle.Bold),
                    SystemColors.WindowText,
                    0.0f,
                    new Border(new LineStyle(SystemColors.WindowFrame,
                        2.0f,
                        DashStyle.Solid,
                        "10,1,1,1",
                        DashCap.Flat,
                        false),
                        false),
                    SystemColors.ControlLightLight,
                    false,
                    true,
                    true,
                    StringAlignment.Center);

                vAxis.Logarithmic = false;
                vAxis.Max = yAxisEnd;
                vAxis.Min = yAxisStart;
                vAxis.Reversed = false;
                vAxis.Visible = true;

                sideInfo.Graph.YAxis = vAxis;
                #endregion

                //Creates the curve that represents the custom frequency.
                var colorPicker = new ColorPicker();
                // A new ColorPicker per side hands out colours in order, so the custom curve takes
                // the first colour and the channel curves take the following ones.
                var customCurve = new Curve();
                customCurve.CurveStyle.Color = colorPicker.NextColorDescription.Color;
                customCurve.CurveStyle.Width = 3.0f;
                sideInfo.Graph.Curves.Add(customCurve);

                var customLegend = new Panel();
                customLegend.Height = 13;
                customLegend.Width = 15;
                customLegend.BackColor = customCurve.CurveStyle.Color;
                customLegend.Anchor = AnchorStyles.None;
                // Row 0 of the choice panel holds the link labels (columns 0–1), this swatch
                // (column 2), the custom check box (column 3) and the slider (columns 4–7);
                // channel entries start at row 1.
                sideInfo.ChoicePanel.Controls.Add(customLegend, 2, 0);

                var customCheckBox = new CheckBox();
                customCheckBox.Checked = true;
                // The custom curve's Tag is left unset, unlike channel curves, so
                // DoGraphCurveUpdate skips it and UpdateCustomCurve reaches it through this check
                // box's Tag.
                customCheckBox.Tag = customCurve;
                customCheckBox.CheckedChanged += chkShowCurve_CheckedChanged;
                sideInfo.ChoicePanel.Controls.Add(customCheckBox, 3, 0);
                sideInfo.CustomCurveCheckBox = customCheckBox;

                //Creates one curve per channel.
                for (var channelIndex = 0; channelIndex < fi.CurrentMemory.Channels.Count; ++channelIndex)
                {
                    //Creates the curve that represents the current input gain.
                    var curve = new Curve();
                    curve.CurveStyle.Color = colorPicker.NextColorDescription.Color;
                    curve.CurveStyle.Width = 3.0f;
                    // An int Tag marks a channel curve; DoGraphCurveUpdate reads it to look up the
                    // channel's center frequency.
                    curve.Tag = channelIndex;

                    sideInfo.Graph.Curves.Add(curve);

                    if (sideInfo.ChoicePanel != null)
                    {
                        // Channels fill four rows per column pair: indices 0–3 go to column 0 at
                        // rows 1–4, indices 4–7 go to column 2, and so on. For index 5, nXcol = 2
                        // * (5 / 4) = 2 and nXrow = 5 % 4 + 1 = 2. The eight columns hold 16
                        // channels.
                        var nXcol = 2 * (channelIndex / 4);
                        var nXrow = (channelIndex % 4) + 1;

                        var myPanel = new Panel();
                        myPanel.Height = 13;
                        myPanel.Width = 15;
                        myPanel.BackColor = curve.CurveStyle.Color; // if you want different color set it here
                        myPanel.Anchor = AnchorStyles.None;
                        sideInfo.ChoicePanel.Controls.Add(myPanel, nXcol, nXrow);

                        var chkShowCurve = new CheckBox();
                        chkShowCurve.Checked = true;  // show by default.
                        // Channels are numbered from 1 in the label, which also shows the
                        // channel's model center frequency, the key used to fetch its curve;
                        // ExportCurves reuses this text as the curve name.
                        chkShowCurve.Text = string.Format(CultureInfo.InvariantCulture, "Ch. {0} ({1} Hz)",
                            channelIndex + 1, fi.CurrentMemory.Channels[channelIndex].ModelCenterFrequency);
                        chkShowCurve.Tag = curve;  // associate curve with checkbox.
                        // Keyed by channel index, so ExportCurves can map a checked box back to
                        // its channel.
                        sideInfo.ChannelCurveCheckBoxes[channelIndex] = chkShowCurve;

                        chkShowCurve.CheckedChanged += chkShowCurve_CheckedChanged;
                        sideInfo.ChoicePanel.Controls.Add(chkShowCurve, nXcol + 1, nXrow);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the channel and custom check boxes. It only shows or hides the curve held in
        /// Tag and does not recompute points, so hidden curves still receive new points from
        /// DoGraphCurveUpdate.
        /// </summary>
        private void chkShowCurve_CheckedChanged(object sender, EventArgs e)
        {
            var chk = sender as CheckBox;

            if (chk == null || !(chk.Tag is Curve)) { return; }

            var curve = chk.Tag as Curve;
            if (curve == null) { return; }

            // toggle visibility
            curve.Visible = chk.Checked;
        }

        /// <summary>
        /// Only direct children are visited, which covers the custom and channel check boxes but
        /// not the link labels inside the nested table. Each assignment that changes Checked raises
        /// CheckedChanged, so chkShowCurve_CheckedChanged shows or hides the matching curve.
        /// </summary>
        private void SetAllCheckedStates(Control parentControl, bool state)
        {
            foreach (Control control in parentControl.Controls)
            {
                if (control is CheckBox)
                {
                    ((CheckBox)control).Checked = state;
                }
            }
        }

        /// <summary>
        /// Export reads the same Checked states, so these links also choose which curves
        /// ExportCurves writes.
        /// </summary>
        private void rightSelectAllLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SetAllCheckedStates(m_rightInputGainChoicePanel, true);
        }

        private void rightDeselectAllLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SetAllCheckedStates(m_rightInputGainChoicePanel, false);
        }

        private void leftSelectAllLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SetAllCheckedStates(m_leftInputGainChoicePanel, true);
        }

        private void leftDeselectAllLinkLabelClicked_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SetAllCheckedStates(m_leftInputGainChoicePanel, false);
        }

        /// <summary>
        /// Only the custom curve is rebuilt on Scroll; the channel curves are untouched.
        /// </summary>
        private void rightCustomSlider_Scroll(object sender, EventArgs e)
        {
            UpdateCustomCurve(m_rightSideInfo);
        }

        private void leftCustomSlider_Scroll(object sender, EventArgs e)
        {
            UpdateCustomCurve(m_leftSideInfo);
        }

        private void exportRightLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ExportCurves(m_rightSideInfo);
        }

        private void exportLeftLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ExportCurves(m_leftSideInfo);
        }

        /// <summary>
        /// Writes this side only: the checked channel curves first, then the custom curve if its
        /// box is checked. The pair passed to ExportCSV holds this instrument in its own side's
        /// slot and null in the other slot. Data always comes from InputGainCurves, whatever the
        /// radio buttons show, and the method returns early when the instrument has none.
        /// </summary>
        private static void ExportCurves(SideInfo sideInfo)
        {
            // get model curve
            var modelCurves = sideInfo.FittingInstrument.GetModelCurves<InputGainCurves>();
            if (modelCurves == null) { return; }

            var fi = sideInfo.FittingInstrument;
            var fis = new GenericPair<FittingInstrument>(null, null);
            fis.SetValue(fi.Side, fi);
            var namedCurves = new List<NamedCurve>();
            // The frequency list comes from the first curve added. If no box is checked, both this
            // list and namedCurves stay empty and ExportCSV is still called.
            var frequencies = new int[0];

            foreach (var kvp in sideInfo.ChannelCurveCheckBoxes)
            {
                if (kvp.Value.Checked)
                {
                    var curve = GetCurveByChannelIndex(fi, fi.GetModelCurves<InputGainCurves>(), kvp.Key);
                    if (frequencies.Length == 0)
                    {
                        frequencies = curve.Keys.ToArray();
                    }

                    // Each curve is copied into a new dictionary and named by the text of its
                    // check box.
                    namedCurves.Add(new NamedCurve(kvp.Value.Text, new Dictionary<int, double>(curve)));
                }
            }

            if (sideInfo.CustomCurveCheckBox.Checked)
            {
                // The frequency is recomputed from the slider against the gain-curve keys rather
                // than read from the check box text.
                var freq = sideInfo.GetCustomFrequency(modelCurves);
                var curve = fi.GetModelCurves<InputGainCurves>()[freq];
                if (frequencies.Length == 0)
                {
                    frequencies = curve.Keys.ToArray();
                }

                namedCurves.Add(new NamedCurve(sideInfo.CustomCurveCheckBox.Text, new Dictionary<int, double>(curve)));
            }

            ExportToCSV.ExportCSV(
                fis.GetValue(Side.Left),
                fis.GetValue(Side.Right),
                namedCurves,
                frequencies);
            
        }

        /// <summary>
        /// Picks the curve family chosen by the radio buttons, snaps the slider to the nearest
        /// available frequency, relabels the custom check box and replaces the custom curve's
        /// points. It needs CustomCurveCheckBox, which only GenerateInputOutputGraph sets.
        /// </summary>
        private void UpdateCustomCurve(SideInfo sideInfo)
        {
            // get model curve
            Dictionary<int, ModelCurve> modelCurves;
            if (!inputGainRadioButton.Checked)
            {
                modelCurves = sideInfo.FittingInstrument.GetModelCurves<InputOutputCurves>();
            }
            else
            {
                modelCurves = sideInfo.FittingInstrument.GetModelCurves<InputGainCurves>();
            }

            if (modelCurves == null) { return; }

            // For example, with keys 250, 500 and 1000 and the slider at 700, the distances are
            // 450, 200 and 300, so 500 is chosen.
            var freq = sideInfo.GetCustomFrequency(modelCurves);


            // update custom checkbox text
            sideInfo.CustomCurveCheckBox.Text = string.Format(CultureInfo.InvariantCulture,
                "Custom ({0} Hz)", freq);

            // update curve
            UpdateGraphCurve(sideInfo.CustomCurveCheckBox.Tag as Curve, modelCurves[freq]);
        }

        /// <summary>
        /// Serves both instruments. It does nothing while the panel is hidden or when
        /// e.modelChanged is false, because OnVisibleChanged refreshes the curves when the panel is
        /// shown.
        /// </summary>
        private void fi_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            if (!Visible || !e.modelChanged) { return; }

            DoGraphCurveUpdate((FittingInstrument)sender);
        }

        /// <summary>
        /// Rebuilds one side from the curve family chosen by the radio buttons: the custom curve
        /// first, then every channel curve. Any Side other than Right maps to the left SideInfo.
        /// </summary>
        private void DoGraphCurveUpdate(FittingInstrument fi)
        {
            // get model curve
            Dictionary<int, ModelCurve> modelCurves;
            if (!inputGainRadioButton.Checked)
            {
                modelCurves = fi.GetModelCurves<InputOutputCurves>();
            }
            else
            {
                modelCurves = fi.GetModelCurves<InputGainCurves>();
            }

            if (modelCurves == null) { return; }

            var sideInfo = fi.Side == Side.Right ? m_rightSideInfo : m_leftSideInfo;

            // allow custom to update
            UpdateCustomCurve(sideInfo);

            foreach (Curve curve in sideInfo.Graph.Curves)
            {
                if (!(curve.Tag is int))
                {
                    // not a channel curve; may be the custom curve.
                    continue;
                }

                var channelIndex = (int)curve.Tag;
                UpdateGraphCurve(curve,
                    GetCurveByChannelIndex(fi, modelCurves, channelIndex));
            }
        }

        /// <summary>
        /// Curves are keyed by frequency, so the channel index is mapped through the current
        /// memory's channel list to its model center frequency. If that frequency is absent from
        /// curves, the indexer throws KeyNotFoundException.
        /// </summary>
        private static ModelCurve GetCurveByChannelIndex(
            FittingInstrument fi,
            Dictionary<int, ModelCurve> curves,
            int channelIndex)
        {
            return curves[fi.CurrentMemory.Channels[channelIndex].ModelCenterFrequency];
        }

        /// <summary>
        /// Replaces all points: it clears the curve, then adds one symbol per entry, with x taken
        /// from the key and y from the value cast to float. SortedList enumerates in ascending key
        /// order, so the points come out sorted by x.
        /// </summary>
        static private void UpdateGraphCurve(Curve graphCurve,
            SortedList<int, double> modelCurve)
        {
            graphCurve.Symbols.Clear();

            foreach (var kvp in modelCurve)
            {
                graphCurve.Symbols.Add(new Symbol
                {
                    X = kvp.Key,
                    Y = (float)kvp.Value
                });
            }
        }
        /// <summary>
        /// Set while a click handler changes the Checked states; a click handler entered during
        /// that window returns at once.
        /// </summary>
        private bool _processingRadioButton = false;
        /// <summary>
        /// Both buttons have AutoCheck set to false in the designer code, so these handlers set
        /// Checked themselves and keep exactly one button checked. Both sides are redrawn after the
        /// flag is cleared, even when the clicked button was already checked.
        /// </summary>
        private void inputGainRadioButton_Click(object sender, EventArgs e)
        {
            if (_processingRadioButton) return;
            try
            {
                _processingRadioButton = true;

                inputOutputRadioButton.Checked = false;
                inputGainRadioButton.Checked = true;
            }
            finally
            {
                _processingRadioButton = false;
            }
            DoGraphCurveUpdate(_Fitting.RightFittingInstrument);
            DoGraphCurveUpdate(_Fitting.LeftFittingInstrument);
        }
        
        private void inputOutputRadioButton_Click(object sender, EventArgs e)
        {
            if (_processingRadioButton) return;
            try
            {
                _processingRadioButton = true;

                inputOutputRadioButton.Checked = true;
                inputGainRadioButton.Checked = false;
            }
            finally
            {
                _processingRadioButton = false;
            }
            DoGraphCurveUpdate(_Fitting.RightFittingInstrument);
            DoGraphCurveUpdate(_Fitting.LeftFittingInstrument);
        }

        /// <summary>
        /// Kept for the panel's lifetime because Dispose needs it to detach the event handlers.
        /// </summary>
        private FittingModel _Fitting;

        /// <summary>
        /// Groups one side's instrument and controls so the handlers can share one code path for
        /// left and right.
        /// </summary>
        private class SideInfo
        {
            public FittingInstrument FittingInstrument { get; set; }
            public GraphControl Graph { get; set; }
            public TableLayoutPanel ChoicePanel { get; set; }
            public readonly Dictionary<int, Color> ChannelColors = new Dictionary<int, Color>();
            /// <summary>
            /// Maps channel index to check box; GenerateInputOutputGraph fills it, and it stays
            /// empty for a side without an instrument.
            /// </summary>
            public Dictionary<int, CheckBox> ChannelCurveCheckBoxes = new Dictionary<int, CheckBox>();
            public Color GraphTitleColor { get; set; }
            public System.Windows.Forms.TrackBar Slider { get; set; }
            public CheckBox CustomCurveCheckBox { get; set; }

            /// <summary>
            /// Returns the key closest to Slider.Value, whose range is 100 to 8000 per the designer
            /// code. OrderBy is stable, so on a tie the key enumerated first wins. curves must
            /// contain at least one key, because First throws on an empty sequence.
            /// </summary>
            public int GetCustomFrequency(Dictionary<int, ModelCurve> curves)
            {
                return curves.Keys
                    .OrderBy(key => Math.Abs(key - Slider.Value))
                    .First();
            }
        }

        /// <summary>
        /// The handlers are detached whatever the value of disposing, so the instruments stop
        /// calling into this panel once it is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _Fitting.RightFittingInstrument.FittingDataChanged -= fi_FittingDataChanged;
            _Fitting.LeftFittingInstrument.FittingDataChanged -= fi_FittingDataChanged;

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
