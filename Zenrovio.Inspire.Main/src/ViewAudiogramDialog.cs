/*
 * Shows one audiogram as two side-by-side graphs over a horizontal gradient background. The
 * constructor keeps the audiogram and builds an empty table with two equal columns. The graphs
 * themselves are built only on the first visibility change outside design mode, and a flag ensures
 * later show and hide cycles add nothing. Each graph gets the same title, axes and grid lines from
 * InitializeGraph. An AudiogramGraphDecorator for its side then draws the audiogram onto it, and
 * the graph is placed in the table: the right side in column 0 and the left side in column 1.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Data;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Main.AudiogramView;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main
{
    public class ViewAudiogramDialog : ShellFormView
    {
        public ViewAudiogramDialog(Audiogram audiogram)
            : base()
        {
            // The audiogram is only stored here. It is read when the graphs are decorated in
            // OnVisibleChanged, so it must be supplied before the dialog is first shown.
            _audiogram = audiogram;
            // UserPaint with AllPaintingInWmPaint and DoubleBuffer lets OnPaint draw the whole
            // gradient background in one buffered pass. ResizeRedraw repaints it on every resize
            // so the gradient stretches to the new width.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            InitializeComponent();
        }

        #region Component Designer generated code

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit Dispose call, not on the
            // finalizer path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            graphLayoutPanel = new DoubleBufferedTableLayoutPanel();
            SuspendLayout();
            using (new LayoutSentry(graphLayoutPanel, false))
            {
                // graphLayoutPanel
                graphLayoutPanel.Name = "graphLayoutPanel";
                graphLayoutPanel.Margin = new Padding(0, 0, 0, 0);
                graphLayoutPanel.Dock = DockStyle.Fill;
                graphLayoutPanel.RowStyles.Clear();
                graphLayoutPanel.ColumnStyles.Clear();
                graphLayoutPanel.RowCount = 1;
                graphLayoutPanel.ColumnCount = 2;
                graphLayoutPanel.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;
                graphLayoutPanel.BackColor = Color.Transparent;
                graphLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent,
                                                            100.0F));
                graphLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,
                                                                  50));
                graphLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,
                                                                  50));
            }

            // 
            // ViewAudiogramDialog
            // 
            AutoScaleBaseSize = new Size(5, 13);
            ClientSize = new Size(520, 286);
            Controls.Add(graphLayoutPanel);
            Name = "ViewAudiogramDialog";
            Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOGRAM_PLOT_DIALOG_TITLE);
            ResumeLayout(false);
        }

        #endregion

        #region Protected Overrides

        protected override void OnPaint(PaintEventArgs e)
        {
          Control control = this;
            if (control != null)
            {
                // LinearGradientBrush throws ArgumentException for a rectangle with zero width or
                // height, which a collapsed or minimized window can produce, so painting is
                // skipped in that case.
                if ((control.ClientRectangle.Width > 0) && (control.ClientRectangle.Height > 0))
                {
                    // The gradient runs left to right between the two theme colours, and the brush
                    // is disposed once the fill is done.
                    using (LinearGradientBrush brush = new LinearGradientBrush(control.ClientRectangle,
                                                                               ColorTheme.GetColor(ThemeColor.ViewAudiogramBack1),
                                                                               ColorTheme.GetColor(ThemeColor.ViewAudiogramBack2),
                                                                               LinearGradientMode.Horizontal))
                    {
                        e.Graphics.FillRectangle(brush,
                                                 ClientRectangle);
                    }
                }
            }
        }

        protected override void OnVisibleChanged(EventArgs
                                                     e)
        {
            base.OnVisibleChanged(e);
            // The graphs are built on the first visibility change at run time. The flag stops a
            // further pair of graphs being added to the table each time visibility toggles.
            if (!DesignMode &&
                !_Initialized)
            {
                // Initialize the Graph
                InitializeRightAudiogramGraph();
                InitializeLeftAudiogramGraph();
                // Set only after both graphs exist and are in the table.
                _Initialized = true;
            }
        }

        #endregion

        #region Private Methods

        private void InitializeLeftAudiogramGraph()
        {
            LeftAudiogramGraph = new GraphControl();
            LeftAudiogramGraph.Name = "LeftAudiogramGraph";
            // The graph is fully styled by InitializeGraph before the decorator is created and
            // applied to it.
            InitializeGraph(LeftAudiogramGraph);
            AudiogramGraphDecorator decorator = new AudiogramGraphDecorator(LeftAudiogramGraph,
                                                                            Side.Left);
            decorator.Decorate(_audiogram);
            // The left side's graph goes in column 1, the second of the two 50% columns.
            graphLayoutPanel.Controls.Add(LeftAudiogramGraph,
                                          1,
                                          0);
        }

        private void InitializeRightAudiogramGraph()
        {
            RightAudiogramGraph = new GraphControl();
            RightAudiogramGraph.Name = "RightAudiogramGraph";
            InitializeGraph(RightAudiogramGraph);
            AudiogramGraphDecorator decorator = new AudiogramGraphDecorator(RightAudiogramGraph,
                                                                            Side.Right);
            decorator.Decorate(_audiogram);
            // The right side's graph goes in column 0, the first of the two 50% columns.
            graphLayoutPanel.Controls.Add(RightAudiogramGraph,
                                          0,
                                          0);
        }

        private void InitializeGraph(GraphControl graphControl)
        {
            Title vTitle = new Title();
            vTitle.Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOGRAM_PLOT_TITLE);
            vTitle.Font = FontTheme.GetFont(ThemeFont.InformationHeading);
            vTitle.AntiAliased = true;
            vTitle.Color = ColorTheme.GetColor(ThemeColor.SmallBlackText);
            vTitle.Margin = 5;
            graphControl.Title = vTitle;
            graphControl.GridLineLabelMargins = new Margins(3,
                                                            0,
                                                            3,
                                                            4);
            graphControl.AxisLabelMargins = new Margins(-5,
                                                        0,
                                                        0,
                                                        0);
            graphControl.GraphLegendMargins = new Margins(5,
                                                          5,
                                                          5,
                                                          5);

            XAxis xaxis = new XAxis();
            // The x axis spans 100 to 10000 on a logarithmic scale, so each doubling, such as 125
            // to 250 or 4000 to 8000, covers the same horizontal distance.
            xaxis.Min = 100;
            xaxis.Max = 10000;
            xaxis.Logarithmic = true;
            Color xlg = Color.FromArgb(255,
                                       190,
                                       190,
                                       193);
            Color xll = Color.FromArgb(255,
                                       228,
                                       228,
                                       228);
            // The three arrays below are parallel: entry i of each gives the value, label and
            // colour of grid line i. Each holds 12 entries to match the count passed to
            // InitializeAxisGridLines.
            int[] xvalues = {
                                125,
                                250,
                                500,
                                750,
                                1000,
                                1500,
                                2000,
                                3000,
                                4000,
                                6000,
                                8000,
                                10000
                            };

            // The lines at 750, 1500, 3000, 6000 and 10000 get an empty label string, while 125,
            // 250, 500, 1K, 2K, 4K and 8K carry text.
            string[] xlabels = {
                                   "125",
                                   "250",
                                   "500",
                                   "",
                                   "1K",
                                   "",
                                   "2K",
                                   "",
                                   "4K",
                                   "",
                                   "8K",
                                   ""
                               };
            // Entries 3, 5, 7 and 9 (the lines at 750, 1500, 3000 and 6000) use xll. All the
            // others, including 10000, use xlg.
            Color[] xcolors = {
                                  xlg,
                                  xlg,
                                  xlg,
                                  xll,
                                  xlg,
                                  xll,
                                  xlg,
                                  xll,
                                  xlg,
                                  xll,
                                  xlg,
                                  xlg
                              };

            // The count of 12 equals each array's length, and a larger count would index past
            // their ends.
            InitializeAxisGridLines(xaxis,
                                    12,
                                    xvalues,
                                    xlabels,
                                    xcolors);
            AxisLabel titleXLabel = new AxisLabel();
            titleXLabel.Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys.HZ_LABEL);
            titleXLabel.Font = FontTheme.GetFont(ThemeFont.Main);
            titleXLabel.Color = ColorTheme.GetColor(ThemeColor.SmallBlackText);
            titleXLabel.AntiAliased = true;
            xaxis.Label = titleXLabel;
            graphControl.XAxis = xaxis;


            // The y axis runs from -10 to 130 with Reversed set, and its 15 grid lines sit 10
            // apart.
            YAxis yaxis = new YAxis();
            yaxis.Min = -10;
            yaxis.Max = 130;
            yaxis.Reversed = true;
            int[] yvalues = {
                                -10,
                                0,
                                10,
                                20,
                                30,
                                40,
                                50,
                                60,
                                70,
                                80,
                                90,
                                100,
                                110,
                                120,
                                130
                            };

            // Every other line is labelled, from -10 up to 130 in steps of 20, and the lines
            // between carry empty label strings.
            string[] ylabels = {
                                   "-10",
                                   "",
                                   "10",
                                   "",
                                   "30",
                                   "",
                                   "50",
                                   "",
                                   "70",
                                   "",
                                   "90",
                                   "",
                                   "110",
                                   "",
                                   "130"
                               };
            // All 15 horizontal lines share the xlg colour.
            Color[] ycolors = {
                                  xlg,
                                  xlg,
                                  xlg,
                                  xlg,
                                  xlg,
                                  xlg,
                                  xlg,
                                  xlg,
                                  xlg,
                                  xlg,
                                  xlg,
                                  xlg,
                                  xlg,
                                  xlg,
                                  xlg
                              };
            // The count of 15 equals each y array's length.
            InitializeAxisGridLines(yaxis,
                                    15,
                                    yvalues,
                                    ylabels,
                                    ycolors);
            AxisLabel titleYLabel = new AxisLabel();
            titleYLabel.Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DB_LABEL);
            titleYLabel.Font = FontTheme.GetFont(ThemeFont.Main);
            titleYLabel.Color = ColorTheme.GetColor(ThemeColor.SmallBlackText);
            titleYLabel.AntiAliased = true;
            yaxis.Label = titleYLabel;
            graphControl.YAxis = yaxis;

            // Docking fills the graph's 50% cell, and its transparent background lets the dialog's
            // gradient show through behind it.
            graphControl.Dock = DockStyle.Fill;
            graphControl.LockAspectRatio = true;
            graphControl.BackColor = Color.Transparent;
            graphControl.GraphBorder.LineStyle.Color = Color.FromArgb(145,
                                                                      145,
                                                                      147);
        }

        private void InitializeAxisGridLines(Axis axis, int numberOfGridLines, int[] gridLineValues, string[] gridLineLabels, Color[] gridLineColors)
        {
            // numberOfGridLines drives the loop, so each array must hold at least that many
            // entries or an IndexOutOfRangeException is thrown, and any extra entries are ignored.
            for (int i = 0; i < numberOfGridLines; i++)
            {
                LineStyle lineStyle = new LineStyle();
                // A new LineStyle and GridLineLabel are made on every pass, so no two grid lines
                // share a style or label object.
                lineStyle.Color = gridLineColors[i];
                GridLineLabel lineLabel = new GridLineLabel();
                lineLabel.Value = gridLineLabels[i];
                lineLabel.Font = FontTheme.GetFont(ThemeFont.Main);
                lineLabel.Color = ColorTheme.GetColor(ThemeColor.SmallBlackText);
                lineLabel.AntiAliased = true;
                // Only y-axis labels get Near alignment, and x-axis labels keep the GridLineLabel
                // default.
                if (axis is YAxis)
                {
                    lineLabel.Alignment = StringAlignment.Near;
                }
                GridLine gridLine = new GridLine();
                gridLine.Value = gridLineValues[i];
                gridLine.LineStyle = lineStyle;
                gridLine.Label = lineLabel;
                // Lines are appended in array order, so on the x axis 125 is added first and 10000
                // last.
                axis.GridLines.Add(gridLine);
            }
        }
        #endregion

        #region Instance Variables

        private DoubleBufferedTableLayoutPanel graphLayoutPanel;
        private GraphControl LeftAudiogramGraph;
        private GraphControl RightAudiogramGraph;
        private Audiogram _audiogram;

        #endregion

        protected override void OnClosed(EventArgs e
)
        {
            base.OnClosed(e
);
        }

        /// <summary>
        /// Stays false until OnVisibleChanged has built both graphs, and it is not reset
        /// afterwards.
        /// </summary>
        private bool _Initialized = false;

        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
    }
}
