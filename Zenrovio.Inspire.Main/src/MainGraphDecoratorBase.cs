using System.Collections.Generic;
using System.Windows.Forms;

using Zenrovio.Graphing.GraphControl;

using Zenrovio.Hia.Audiology;

using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;

using Zenrovio.Inspire.Main.Directors;

using System.Drawing;


namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// A derivation of <see cref="FittingDecoratorBase"/> that handles the graphing area of the GFA.
    /// Provides two graphs that are decorated by sub-decorators and a common X axis decorator.
    /// </summary>
    public abstract class MainGraphDecoratorBase : FittingDecoratorBase
    {
        /// <summary>Construction.</summary>
        public MainGraphDecoratorBase(FittingDirector director)
            : base(director)
        {
        }

        /// <summary>
        /// For use in Unit Testing only!
        /// </summary>
        public MainGraphDecoratorBase(InspireFittingController controller)
            : base(controller)
        {
        }

        /// <summary>
        /// Sets up gridlines on the given XAxis so that they are appropriate for gain graphs.
        /// </summary>
        /// <param name="xAxis">The <see cref="XAxis"/> to be modified with gainGridLines.</param>
        public void SetXAxisGridLinesForGain(XAxis xAxis)
        {
            //Initialize and stylize the XGridLines
            xAxis.GridLines.Clear();
            // Frequency gridlines run from 125 Hz to 10 kHz. Entries with an empty label text
            // (750, 1500, 3000 and 6000 Hz) still draw a line but show no text, so only the octave
            // points carry labels.
            xAxis.GridLines.Add(CreateGridLine(125, Color.FromArgb(228, 228, 228), "125"));
            xAxis.GridLines.Add(CreateGridLine(250, Color.FromArgb(228, 228, 228), "250"));
            xAxis.GridLines.Add(CreateGridLine(500, Color.FromArgb(228, 228, 228), "500"));
            xAxis.GridLines.Add(CreateGridLine(750, Color.FromArgb(228, 228, 228), ""));
            xAxis.GridLines.Add(CreateGridLine(1000, Color.FromArgb(228, 228, 228), "1K"));
            xAxis.GridLines.Add(CreateGridLine(1500, Color.FromArgb(228, 228, 228), ""));
            xAxis.GridLines.Add(CreateGridLine(2000, Color.FromArgb(228, 228, 228), "2K"));
            xAxis.GridLines.Add(CreateGridLine(3000, Color.FromArgb(228, 228, 228), ""));
            xAxis.GridLines.Add(CreateGridLine(4000, Color.FromArgb(228, 228, 228), "4K"));
            xAxis.GridLines.Add(CreateGridLine(6000, Color.FromArgb(228, 228, 228), ""));
            xAxis.GridLines.Add(CreateGridLine(8000, Color.FromArgb(228, 228, 228), "8K"));
            xAxis.GridLines.Add(CreateGridLine(10000, Color.FromArgb(228, 228, 228), ""));
            // Gridlines are made visible only after the whole set has been rebuilt, because the
            // collection is cleared first and this method can run again on an axis that already
            // has lines.
            xAxis.GridLines.Visible = true;
            xAxis.Label.Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys.UNITS_FREQUENCY_HZ);
            xAxis.Label.AntiAliased = true;
            xAxis.Label.Visible = true;
            // The axis is logarithmic and spans 100 Hz to 10 kHz. The 125 Hz line therefore sits a
            // little inside the left edge and the 10 kHz line sits on the right edge.
            xAxis.Logarithmic = true;
            xAxis.Max = 10000;
            xAxis.Min = 100;
            xAxis.Reversed = false;
            xAxis.Visible = true;
        }

        /// <summary>
        /// Decorate screen elements.
        /// </summary>
        public override void Decorate()
        {
            // The base decorator runs before any sub-decorator. Sub-decorators then run in the
            // order they were added.
            base.Decorate();

            // The list is enumerated directly, so a sub-decorator must not add or remove
            // decorators from inside its own Decorate call.
            foreach (MainGraphSubDecorator subDecorator in _MainGraphSubDecorators)
            {
                subDecorator.Decorate();
            }
        }

        /// <summary>
        /// Undecorate screen elements.
        /// </summary>
        public override void UnDecorate()
        {
            // Undecorate uses the same order as Decorate (base first, then sub-decorators in
            // insertion order), not the reverse.
            base.UnDecorate();

            foreach (MainGraphSubDecorator subDecorator in _MainGraphSubDecorators)
            {
                subDecorator.UnDecorate();
            }
        }

        #region Properties

        /// <summary>
        /// The ceiling value of the y axis that can be displayed after the user scrolls and/or zooms.
        /// </summary>
        protected virtual int YAxisCeiling
        {
            // These bounds feed the horizontal gridline loop in InitializeGraph. With -20 to 150
            // in steps of 10, that loop makes 18 lines.
            get { return 150; }
        }

        /// <summary>
        /// The floor value of the y axis that can be displayed after the user scrolls and/or zooms.
        /// </summary>
        protected virtual int YAxisFloor
        {
            get { return -20; }
        }
        #endregion Properties

        #region MainGraphSubDecorator Methods

        /// <summary>
        /// Adds a <see cref="MainGraphSubDecorator"/> to the sub decorators used by this decorator.
        /// </summary>
        /// <param name="mainGraphSubDecorator"></param>
        protected virtual void AddDecorator(MainGraphSubDecorator mainGraphSubDecorator)
        {
            // Duplicates are not rejected. A decorator added twice would be decorated and
            // undecorated twice.
            _MainGraphSubDecorators.Add(mainGraphSubDecorator);
        }

        /// <summary>
        /// Removes a <see cref="MainGraphSubDecorator"/>
        /// </summary>
        /// <param name="mainGraphSubDecorator"></param>
        protected virtual void RemoveDecorator(MainGraphSubDecorator mainGraphSubDecorator)
        {
            // Only the first matching entry is removed. Nothing happens if the decorator is not in
            // the list.
            _MainGraphSubDecorators.Remove(mainGraphSubDecorator);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Sets up common properties on both a right and left graph.
        /// </summary>
        /// <param name="side">The <see cref="Side"/> indicating which graph to apply properties to.</param>
        /// <param name="graphControl">The InteractiveGraphControl to be initialized.</param>
        protected virtual void InitializeGraph(Side side, InteractiveGraphControl graphControl)
        {
            //Initialize and stylize the graphControl's GraphBorder
            graphControl.GraphBorder.LineStyle.Color = Color.FromArgb(145, 145, 147);
            graphControl.GraphBorder.LineStyle.Width = 1;

            //Initialize and stylize the Title
            InteractiveTitle rightGraphTitle = new InteractiveTitle();
            rightGraphTitle.Font = FontTheme.GetFont(ThemeFont.InspireBoldFont24);
            rightGraphTitle.AntiAliased = true;
            rightGraphTitle.Alignment = StringAlignment.Near;
            rightGraphTitle.Margin = 3;
            // Despite its name, this title object is built for whichever side is passed in. Only
            // its text, colour and hover handler depend on the side.
            if (side == Side.Right)
            {
                rightGraphTitle.Value = State.GetInstrumentName(Side.Right);
                rightGraphTitle.Color = ColorTheme.GetColor(ThemeColor.rightSideTextLabel);
                rightGraphTitle.MouseHover += rightGraphTitle_MouseHover;
                rightGraphTitle.MouseLeave += graphTitle_MouseLeave;
            }
            else
            {
                rightGraphTitle.Value = State.GetInstrumentName(Side.Left);
                rightGraphTitle.Color = ColorTheme.GetColor(ThemeColor.leftSideTextLabel);
                rightGraphTitle.MouseHover += leftGraphTitle_MouseHover;
                rightGraphTitle.MouseLeave += graphTitle_MouseLeave;
            }
            graphControl.Title = rightGraphTitle;
            // Only the legacy decorator shows the title. Every other derivation builds it, with
            // its hover handlers, but keeps it hidden.
            if (this is LegacyMainGraphDecorator)
            {
                graphControl.Title.Visible = true;
            } else
            {
                graphControl.Title.Visible = false;
            }

            //Initialize and stylize the XAxis
            AxisLabel xAxisLabel = new AxisLabel();
            xAxisLabel.Value = "";
            xAxisLabel.Font = FontTheme.GetFont(ThemeFont.InspireBoldFont9);
            xAxisLabel.Color = ColorTheme.GetColor(ThemeColor.graphingControlForeColor);
            xAxisLabel.AntiAliased = true;
            graphControl.XAxis.Label = xAxisLabel;

            //This is the initial y-axis that is displayed on the gain chart in the main fitting screen.
            InteractiveYAxis yAxis = new InteractiveYAxis();
            AxisLabel yAxisLabel = new AxisLabel();
            yAxisLabel.Value = "";
            yAxisLabel.Font = FontTheme.GetFont(ThemeFont.InspireBoldFont9);
            yAxisLabel.Color = ColorTheme.GetColor(ThemeColor.graphingControlForeColor);
            yAxisLabel.AntiAliased = true;
            yAxis.Label = yAxisLabel;
            //Create all the horizontal gridlines and labels
            for (int i = YAxisFloor; i <= YAxisCeiling; i += 10)
            {
                LineStyle lineStyle = new LineStyle();
                lineStyle.Color = System.Drawing.Color.FromArgb(228, 228, 228);
                GridLineLabel gridLineLabel = new GridLineLabel();
                // The label is formatted with the current culture, so negative values use that
                // culture's minus sign.
                gridLineLabel.Value = i.ToString(System.Globalization.CultureInfo.CurrentCulture);
                gridLineLabel.Font = FontTheme.GetFont(ThemeFont.InspireBoldFont8);
                gridLineLabel.Color = ColorTheme.GetColor(ThemeColor.graphingControlForeColor);
                gridLineLabel.AntiAliased = true;
                gridLineLabel.Alignment = StringAlignment.Near;
                InteractiveGridLine igl = new InteractiveGridLine();
                igl.Value = i;
                igl.LineStyle = lineStyle;
                igl.Label = gridLineLabel;
                // The padding widens the hit area around each gridline by 5 so the mouse can pick
                // it up without landing exactly on it.
                igl.HitTestPadding = 5;
                yAxis.GridLines.Add(igl);
            }
            // The range is copied from the control's current y axis before that axis is replaced,
            // so swapping in the new axis does not change the visible range.
            yAxis.Min = graphControl.YAxis.Min;
            yAxis.Max = graphControl.YAxis.Max;

            graphControl.YAxis = yAxis;
        }

        /// <summary>
        /// Enables/disables mouse event handling and hover behavior of a graph control's title.
        /// </summary>
        /// <param name="graphControl">The graph control.</param>
        /// <param name="enable">True(default) to enable a graph title, and false to disable a graph title</param>
        protected void EnableGraphTitleInteractive(GraphControl graphControl, bool enable)
        {
            // The type test also rejects null. A title that is not interactive is left as it is.
            if (graphControl.Title != null && graphControl.Title is InteractiveTitle)
            {
                ((InteractiveTitle)graphControl.Title).Interactive = enable;
            }
        }

        private void rightGraphTitle_MouseHover(object sender, MouseEventArgs e)
        {
            // The tooltip text is fetched at hover time, so it reflects the instrument currently
            // fitted on that side.
            this.HtmlToolTip.Show(State.GetInstrumentToolTipHTML(Side.Right));
        }

        private void leftGraphTitle_MouseHover(object sender, MouseEventArgs e)
        {
            this.HtmlToolTip.Show(State.GetInstrumentToolTipHTML(Side.Left));
        }

        private void graphTitle_MouseLeave(object sender, MouseEventArgs e)
        {
            this.HtmlToolTip.Hide(true);
        }

        #endregion Private members

        #region Properties

        /// <summary>
        /// List of sub decorators used by this decorator.
        /// </summary>
        protected List<MainGraphSubDecorator> MainGraphSubDecorators
        {
            get { return _MainGraphSubDecorators; }
        }

        /// <summary>
        /// The 4 is only an initial capacity. The list grows if more sub-decorators are added.
        /// </summary>
        private List<MainGraphSubDecorator> _MainGraphSubDecorators = new List<MainGraphSubDecorator>(4);

        #region - HtmlToolTip Code - 

        private HTMLToolTipProxy HtmlToolTip
        {
            get
            {
                // The proxy is created on first use and then reused for both titles.
                if (_htmlToolTip == null)
                {
                    _htmlToolTip = new HTMLToolTipProxy();
                }
                return _htmlToolTip;
            }
        }

        private HTMLToolTipProxy _htmlToolTip;
        #endregion - HtmlToolTip Code - 


        #endregion


        public override void Dispose()
        {
            // This goes through the lazy property, so a proxy is created here and immediately
            // disposed if no tooltip was ever shown.
            HtmlToolTip.Dispose();
            base.Dispose();
        }

    }
}
