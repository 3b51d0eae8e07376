using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.GraphDecorators;
using Axis = Zenrovio.Graphing.GraphControl.Axis;
using Image = System.Drawing.Image;
using InspireStringKeys = InspireStringEnums.InspireStringKeys;
using Size = System.Drawing.Size;
using Label = Zenrovio.Graphing.GraphControl.Label;
using Curve = Zenrovio.Graphing.GraphControl.Curve;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// This decorator controls all of the standard graph decorators for the report- left, right, and legend.
    /// </summary>
    public class FittingReportGraphDecorator : MainGraphDecoratorBase
    {
        #region Protected / Private Fields

        /// <summary>
        /// The left graph object.
        /// </summary>
        protected readonly InteractiveGraphControl _LeftGraph;

        /// <summary>
        /// The right graph object.
        /// </summary>
        protected readonly InteractiveGraphControl _RightGraph;

        /// <summary>
        /// The graph decorator for the left side.
        /// </summary>
        protected readonly GraphDecoratorBase _LeftGraphDecoratorBase;

        /// <summary>
        /// The graph decorator for the right side.
        /// </summary>
        protected readonly GraphDecoratorBase _RightGraphDecoratorBase;

        /// <summary>
        /// Whether the directional indicator is active for the left side
        /// </summary>
        private bool IsLeftSideDirectionalActive;

        /// <summary>
        /// Whether the directional indicator is active for the right side
        /// </summary>
        private bool IsRightSideDirectionalActive;

        /// <summary>
        /// The target curve decorator for the left side.
        /// </summary>
        protected readonly TargetCurveDecorator _LeftTargetCurveDecorator;

        /// <summary>
        /// The target curve decorator for the right side.
        /// </summary>
        protected readonly TargetCurveDecorator _RightTargetCurveDecorator;

        /// <summary>
        /// The response curve decorator for the left side.
        /// </summary>
        protected readonly ResponseCurveDecorator _LeftResponseCurveDecorator;

        /// <summary>
        /// The response curve decorator for the right side.
        /// </summary>
        protected readonly ResponseCurveDecorator _RightResponseCurveDecorator;

        /// <summary>
        /// The threshold decorator for the left side.
        /// </summary>
        protected readonly ThresholdDecorator _LeftThresholdDecorator;

        /// <summary>
        /// The threshold decorator for the right side.
        /// </summary>
        protected readonly ThresholdDecorator _RightThresholdDecorator;

        private ReportGraphingData _leftGraphingData;
        private ReportGraphingData _rightGraphingData;

        #endregion // #region Protected / Private Fields

        #region Construction
        /// <summary>
        /// Initializes a new instance of the FittingReportGraphDecorator class.
        /// </summary>
        /// <param name="controller">The fitting controller.</param>
        /// <param name="leftGraphingData"></param>
        /// <param name="rightGraphingData"></param>
        public FittingReportGraphDecorator(InspireFittingController controller, ReportGraphingData leftGraphingData,
            ReportGraphingData rightGraphingData)
            : base(controller)
        {
            // The graphing data must be stored before IsValidSide is called below, since that
            // check reads IsSideSupported from these objects; neither may be null.
            _leftGraphingData = leftGraphingData;
            _rightGraphingData = rightGraphingData;
            IsLeftSideDirectionalActive = false;
            IsRightSideDirectionalActive = false;

            // A side whose data reports it unsupported gets no graph and no decorators, so every
            // per-side field for it stays null and later code must check for null.
            if (IsValidSide(Side.Left))
            {
                _LeftGraph = CreateGraphControl(Side.Left);
                // The child decorators below are registered on this base, and Decorate(true) on
                // the base drives them all; the order added here is the order they are registered.
                _LeftGraphDecoratorBase = new GraphDecoratorBase(LeftGraphingData, Side.Left, _LeftGraph);

                _LeftResponseCurveDecorator = new ResponseCurveDecorator(LeftGraphingData, Side.Left, _LeftGraph, true);
                _LeftGraphDecoratorBase.AddDecorator(_LeftResponseCurveDecorator);

                _LeftTargetCurveDecorator = new TargetCurveDecorator(LeftGraphingData, Side.Left, _LeftGraph, true);
                _LeftGraphDecoratorBase.AddDecorator(_LeftTargetCurveDecorator);

                _LeftThresholdDecorator = new ThresholdDecorator(LeftGraphingData, Side.Left, _LeftGraph, true, true);
                _LeftGraphDecoratorBase.AddDecorator(_LeftThresholdDecorator);

                // The directional indicator is not kept in a field, so it is reached only through
                // the side's decorator base.
                _LeftGraphDecoratorBase.AddDecorator(new DirectionalIndicatorGraphDecorator(LeftGraphingData, Side.Left, _LeftGraph));

            }

            if (IsValidSide(Side.Right))
            {
                _RightGraph = CreateGraphControl(Side.Right);
                _RightGraphDecoratorBase = new GraphDecoratorBase(RightGraphingData, Side.Right, _RightGraph);

                _RightResponseCurveDecorator = new ResponseCurveDecorator(RightGraphingData, Side.Right, _RightGraph, true);
                _RightGraphDecoratorBase.AddDecorator(_RightResponseCurveDecorator);

                _RightTargetCurveDecorator = new TargetCurveDecorator(RightGraphingData, Side.Right, _RightGraph, true);
                _RightGraphDecoratorBase.AddDecorator(_RightTargetCurveDecorator);

                _RightThresholdDecorator = new ThresholdDecorator(RightGraphingData, Side.Right, _RightGraph, true, true);
                _RightGraphDecoratorBase.AddDecorator(_RightThresholdDecorator);

                _RightGraphDecoratorBase.AddDecorator(new DirectionalIndicatorGraphDecorator(RightGraphingData, Side.Right, _RightGraph));
            }

            // Decoration runs once here so a freshly built decorator is already populated before
            // any bitmap is requested.
            Decorate();
        }

        #endregion // #region Construction

        #region Properties

        protected ReportGraphingData LeftGraphingData
        {
            get
            {
                return _leftGraphingData;
            }
        }

        protected ReportGraphingData RightGraphingData
        {
            get
            {
                return _rightGraphingData;
            }
        }

        protected ReportGraphingData GetReportGraphingDataForSide(Side side)
        {
            return (side == Side.Left) ? LeftGraphingData : RightGraphingData;
        }
        #endregion // #region Properties
        #region Overridden methods

        /// <summary>
        /// This method common initializes each graph decorator.
        /// </summary>
        /// <param name="graphControl">The contol to initialize.</param>
        protected override void InitializeGraph(Side side, InteractiveGraphControl graphControl)
        {
            // The base setup runs first so the report styling below overrides whatever it set.
            base.InitializeGraph(side, graphControl);
            graphControl.BackColor = Color.White;
            graphControl.Title.Visible = false;
            graphControl.XAxis.Label.Font = FontTheme.GetFont(ThemeFont.LegalReportMediumText);
            graphControl.YAxis.Label.Font = FontTheme.GetFont(ThemeFont.LegalReportMediumText);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public override void Dispose()
        {
            // Decorators are detached before the graphs are disposed, so they never touch a
            // disposed control.
            UnDecorate();
            base.Dispose();

            if (_LeftGraph != null)
            {
                _LeftGraph.Dispose();
            }

            if (_RightGraph != null)
            {
                _RightGraph.Dispose();
            }
        }

        /// <summary>
        /// Turns on the decoration
        /// </summary>
        public override void Decorate()
        {
            // Each side's base is decorated before highlighting, because HighlightAllCurves works
            // on the curves that decoration has just added.
            base.Decorate();

            if (_LeftGraphDecoratorBase != null)
                _LeftGraphDecoratorBase.Decorate(true);

            if (_RightGraphDecoratorBase != null)
                _RightGraphDecoratorBase.Decorate(true);

            // Highlights all presented target and response curves.
            if (_LeftResponseCurveDecorator != null)
                _LeftResponseCurveDecorator.HighlightAllCurves();

            if (_RightResponseCurveDecorator != null)
                _RightResponseCurveDecorator.HighlightAllCurves();
        }

        /// <summary>
        /// Turns off the decoration
        /// </summary>
        public override void UnDecorate()
        {
            base.UnDecorate();

            if (_LeftGraphDecoratorBase != null)
                _LeftGraphDecoratorBase.UnDecorate(true);

            if (_RightGraphDecoratorBase != null)
                _RightGraphDecoratorBase.UnDecorate(true);
        }

        #endregion // #region Overridden methods

        #region Public Methods

        /// <summary>
        /// This gets a bitmap of the requested side in the specified memory, using the default size (standard).
        /// </summary>
        /// <remarks>
        /// Use this interface of this method.
        /// </remarks>
        /// <param name="side">The side to return.</param>
        /// <param name="memoryIndex">The memory to return.</param>
        /// <returns>Returns the bitmap.</returns>
        public virtual Image GetBitmap(Side side, int memoryIndex)
        {
            // The default size is in inches; GetBitmap multiplies it by the screen DPI, so at 96
            // DPI this gives 360 by 336 pixels.
            return GetBitmap(new SizeF(3.75f, 3.5f), side, memoryIndex);
        }

        /// <summary>
        /// This gets a bitmap for a specific side in the specified memory and size.
        /// </summary>
        /// <param name="size">The size of the bitmap to return.</param>
        /// <param name="side">The side to return.</param>
        /// <param name="memoryIndex">The memory to return.</param>
        /// <returns>Returns the bitmap.</returns>
        public virtual Image GetBitmap(SizeF size, Side side, int memoryIndex)
        {
            // Unsupported sides return null instead of throwing, so callers must handle a null
            // image.
            if (!IsValidSide(side)) return null;


            // The memory index is set on the shared graphing data before redecorating, so the
            // curves drawn belong to the requested memory and the index stays changed afterwards.
            GetReportGraphingDataForSide(side).CurrentMemoryIndex = memoryIndex;

            // This runs before the legend is built so CreateLegendPanel can see whether the
            // directional curve belongs in it.
            SetSideDirectionalActive(side);

            if (side == Side.Left)
                _LeftGraphDecoratorBase.Decorate(true);

            if (side == Side.Right)
                _RightGraphDecoratorBase.Decorate(true);

            var selectedGraph = GetGraph(side);
            
            // draw the control
            Graphics g = selectedGraph.CreateGraphics();
            // Inches are converted to pixels with the graph's own DPI; for example 3.75 by 3.5 at
            // 120 DPI gives 450 by 420.
            Size pixelSize = new Size((int)(g.DpiX * (size.Width)), (int)(g.DpiY * (size.Height)));
            g.Dispose();

            Bitmap bitmap = new Bitmap(pixelSize.Width, pixelSize.Height);
            // The control is resized to the bitmap size before drawing, so the whole graph fills
            // the image; the caller owns the returned bitmap.
            selectedGraph.Size = pixelSize;
            selectedGraph.DrawToBitmap(bitmap, selectedGraph.Bounds);
            
            return bitmap;
        }

        /// <summary>
        /// The flags only ever turn on: once a side has been directional-only for any memory
        /// requested, it stays active for later legends.
        /// </summary>
        private void SetSideDirectionalActive(Side side)
        {
            if (side == Side.Left)
            {
                IsLeftSideDirectionalActive |= LeftGraphingData.IsDirectionalOnly;
                return;
            }

            if (side == Side.Right)
            {
                IsRightSideDirectionalActive |= RightGraphingData.IsDirectionalOnly;
            }
        }

        /// <summary>
        /// Calls to this method are removed outside DEBUG builds; it writes a time-stamped PNG to
        /// the temp folder.
        /// </summary>
        [Conditional("DEBUG")]
        protected static void SaveImageForDebugging(Image image)
        {
            string filename = String.Format(CultureInfo.InvariantCulture, "image.{0}.png", DateTime.Now.ToString("yyyy-MM-dd.hh-mm-ss-%f", CultureInfo.InvariantCulture));
            using (Bitmap bmp = new Bitmap(image)) bmp.Save(Path.Combine(Path.GetTempPath(), filename));
        }

        /// <summary>
        /// Gets a legend bitmap for the specified side.
        /// </summary>
        /// <remarks>This is the preferred way to get a legend bitmap.</remarks>
        /// <returns>Returns a legend bitmap.</returns>
        public virtual Image GetLegendBitmap(Side side)
        {
            // Unsupported sides return null, matching GetBitmap.
            if (!IsValidSide(side)) return null;

            GraphControl graphControl = GetGraph(side);
            FlowLayoutPanel legendPanel = CreateLegendPanel(side, graphControl);
            Bitmap bmp = new Bitmap(legendPanel.Width, legendPanel.Height);
            legendPanel.DrawToBitmap(bmp, legendPanel.Bounds);
            return bmp;
        }

        /// <summary>
        /// Gets a legend bitmap for the specified side. This ignores the size.
        /// </summary>
        /// <param name="size">This sets the size of the legend (ignored).</param>
        /// <returns>Returns a legend bitmap.</returns>
        public virtual Image GetLegendBitmap(Size size, Side side)
        {
            return GetLegendBitmap(side);
        }

        #endregion // #region Public Methods

        #region Private Methods

        /// <summary>
        /// This creates the common graph control object.
        /// </summary>
        /// <returns>Returns a common graph control.</returns>
        private InteractiveGraphControl CreateGraphControl(Side side)
        {
            InteractiveGraphControl graphControl = new InteractiveGraphControl();
            graphControl.Interactive = false;
            InitializeGraph(side, graphControl);

            // Insert an "Report" in the name to show that this is the web report graph 
            graphControl.Name = graphControl.Name + "Report";

            return graphControl;
        }

        protected GraphControl GetGraph(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    return _RightGraph;

                case Side.Left:
                    return _LeftGraph;

                default:
                    throw new ArgumentException("Invalid Side");

            }
        }

        protected TargetCurveDecorator GetTargetCurveDecorator(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    return _RightTargetCurveDecorator;

                case Side.Left:
                    return _LeftTargetCurveDecorator;

                default:
                    throw new ArgumentException("Invalid Side");

            }
        }

        protected ResponseCurveDecorator GetResponseCurveDecorator(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    return _RightResponseCurveDecorator;

                case Side.Left:
                    return _LeftResponseCurveDecorator;

                default:
                    throw new ArgumentException("Invalid Side");

            }
        }

        protected ThresholdDecorator GetThresholdDecorator(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    return _RightThresholdDecorator;

                case Side.Left:
                    return _LeftThresholdDecorator;

                default:
                    throw new ArgumentException("Invalid Side");
            }
        }

        private FlowLayoutPanel CreateLegendPanel(Side side, GraphControl graphControl)
        {
            if (graphControl == null)
                return null;

            Graphics g = graphControl.CreateGraphics();
            // The legend panel is fixed at 7.5 by 1.75 inches, for example 720 by 168 pixels at 96
            // DPI; items past that area are cut off.
            Size pictureSize = new Size((int)(g.DpiX * (7.5)), (int)(g.DpiY * (1.75)));
            g.Dispose();

            FlowLayoutPanel p = new FlowLayoutPanel();
            p.AutoSizeMode = AutoSizeMode.GrowOnly;
            p.AutoSize = false;
            p.Size = pictureSize;
            p.Name = "legendPanel" + side.ToString();
            p.BackColor = Color.White;
            p.FlowDirection = FlowDirection.LeftToRight;

            foreach (Curve curve in graphControl.Curves)
            {
                // Curves whose descriptor has a sort order of Int32.MaxValue never appear in the
                // legend.
                if (curve.Tag is GraphObjectDescriptor && (curve.Tag as GraphObjectDescriptor).LegendSortingOrder == Int32.MaxValue)
                {
                    continue;
                }

                // A curve needs more than one symbol, visibility and non-empty text to get a
                // normal legend entry.
                if (curve.Visible && curve.Symbols.Count > 1 && !String.IsNullOrEmpty(curve.LegendText))
                {
                    LegendItemPanel legendItem = new LegendItemPanel(curve);
                    p.Controls.Add(legendItem);
                    continue;
                }

                // If the Directional curve is active then add it to the legend
                bool isDirectionalActive = side == Side.Right ? IsRightSideDirectionalActive : IsLeftSideDirectionalActive;
                // The directional curve gets in even when the checks above fail, but only if its
                // side was marked active and its text matches the translated legend string
                // exactly.
                if (isDirectionalActive && String.Equals(curve.LegendText, UITranslator.GetString(InspireStringKeys.DirectionalIndicatorLegend)))
                {
                    LegendItemPanel legendItem = new LegendItemPanel(curve);
                    p.Controls.Add(legendItem);
                }
            }

            p.Refresh();
            return p;
        }

        protected bool IsValidSide(Side side)
        {
            // Only Left is tested; any other side value reads the right-side data.
            return side == Side.Left ? LeftGraphingData.IsSideSupported : RightGraphingData.IsSideSupported;
        }

        protected bool GetDirectionalActive(Side side)
        {
            // Asking for the flag also updates it from the current graphing data.
            SetSideDirectionalActive(side);

            switch (side)
            {
                case Side.Right:
                    return IsRightSideDirectionalActive;
                case Side.Left:
                    return IsLeftSideDirectionalActive;
            }

            // Sides other than Left or Right report no directional mode.
            return false;
        }

        private class LegendItemPanel : Panel
        {
            private readonly LegendGraphicsHelper legendGraphicsHelper;
            
            private static Font LegendFont;

            static LegendItemPanel() 
            {
                LegendFont = new Font("Arial", 8f);
            }

            private LegendItemPanel()
            {
                SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            }

            public LegendItemPanel(Curve curve)
                : this()
            {
                SizeF size;
                using (Graphics g = CreateGraphics())
                {
                    size = g.MeasureString(curve.LegendText, LegendFont);
                }

                // Width is the measured text plus 1 pixel of rounding slack and 35 for the symbol;
                // MinimumSize keeps it at least 150 pixels wide.
                Size = new Size((int)size.Width + 1 + 35, 40);
                MinimumSize = new Size(150, 40);
                BackColor = Color.Transparent;
                this.legendGraphicsHelper = new LegendGraphicsHelper(curve);
                // The helper draws with the panel's own font, not LegendFont, which is used only
                // for measuring.
                this.legendGraphicsHelper.Font = this.Font;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);

                if (this.legendGraphicsHelper != null)
                {
                    this.legendGraphicsHelper.DrawLegendGraphicWithText(e.Graphics, this.ClientRectangle);
                }   
            }
        }

        #endregion // #region Private Methods
    }
}
