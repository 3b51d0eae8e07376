/*
 * Base for report graphs drawn on two interactive graph controls, one per ear. The constructor
 * stores each side's ReportGraphingData, creates both controls and calls the abstract
 * InitializeGraphs. It then wraps each control in a GraphDecoratorBase, to which subclasses add
 * their curve decorators. ShouldShowRECDFor and ShouldShowAREFor turn an instrument's REM support
 * status into a yes or no for the report. GetBitmap renders a side at BitmapSize, which a subclass
 * must set before any bitmap is requested.
 */
using System;

using InspireStringKeys = InspireStringEnums.InspireStringKeys;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Main.AudiogramView;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Graphing.GraphControl;
using ColorTheme = Zenrovio.Inspire.Framework.GlobalResources.ColorTheme;
using FontTheme = Zenrovio.Inspire.Framework.GlobalResources.FontTheme;
using GlobalResources = Zenrovio.Inspire.Framework.GlobalResources;
using Side = Zenrovio.Hia.Audiology.Side;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main
{
    internal abstract class VerificationReportBaseGraphDecorator : MainGraphDecoratorBase
    {
        protected readonly InteractiveGraphControl _LeftGraph;
        protected readonly InteractiveGraphControl _RightGraph;
        protected readonly GraphDecoratorBase _LeftGraphDecoratorBase;
        protected readonly GraphDecoratorBase _RightGraphDecoratorBase;
        /// <summary>
        /// Left for subclasses to create, typically inside InitializeGraphs.
        /// </summary>
        protected VerticalGraphScrollingDecorator _VerticalGraphScrollingDecorator;
        private ReportGraphingData _leftGraphingData;
        private ReportGraphingData _rightGraphingData;

        /// <summary>
        /// Called from the base constructor before any derived constructor body runs. At that point
        /// the two graph controls exist, but both GraphDecoratorBase fields are still null.
        /// </summary>
        protected abstract void InitializeGraphs();
        /// <summary>
        /// Defaults to false, so UpdateLegend leaves a side's legend alone unless a subclass turns
        /// it on.
        /// </summary>
        protected bool DisplayLeftLegend { private get; set; }
        protected bool DisplayRightLegend { private get; set; }

        protected VerificationReportBaseGraphDecorator(InspireFittingController controller, ReportGraphingData leftGraphingData, ReportGraphingData rightGraphingData) : base(controller)
        {
            _leftGraphingData = leftGraphingData;
            _rightGraphingData = rightGraphingData;

            _LeftGraph = new InteractiveGraphControl();
            _RightGraph = new InteractiveGraphControl();

            InitializeGraphs();

            // Created after InitializeGraphs, so each wraps an already configured control together
            // with that side's graphing data.
            _LeftGraphDecoratorBase = new GraphDecoratorBase(LeftGraphingData, Side.Left, _LeftGraph);
            _RightGraphDecoratorBase = new GraphDecoratorBase(RightGraphingData, Side.Right, _RightGraph);
        }
        protected ReportGraphingData LeftGraphingData
        {
            get { return _leftGraphingData; }
        }

        protected ReportGraphingData RightGraphingData
        {
            get { return _rightGraphingData; }
        }

        /// <summary>
        /// Any side value other than Left yields the right-side data.
        /// </summary>
        protected ReportGraphingData GetReportGraphingDataForSide(Side side)
        {

            return side == Side.Left ? LeftGraphingData : RightGraphingData;
        }

        protected override void InitializeGraph(Side side, InteractiveGraphControl graphControl)
        {

            base.InitializeGraph(side, graphControl);
        }

        /// <summary>
        /// Supported or InternalOnly AREMeasurement status returns true. For NotSupported, the
        /// answer depends on ShouldShowAREFor. If ARE is shown, the formula must be CAM2 and the
        /// RealEarMode must be SSIOnly, SSIPlusGain or UseTargetCurve. Otherwise CAM2 alone is
        /// enough. Example: NotSupported, AMEOutput Supported, CAM2 with any other RealEarMode
        /// returns false. Any other status throws.
        /// </summary>
        protected bool ShouldShowRECDFor(FittingInstrument fi)
        {

            RemSideManager.SupportedStatuses status = fi.RemSideManager.GetSupportedStatus(AudiologyFeature.AREMeasurement);
            switch (status)
            {
                case RemSideManager.SupportedStatuses.NotSupported:
                    {
                        if (ShouldShowAREFor(fi))
                        {
                            if ((fi.ModelAndTargetParameters.FittingFormula == FittingFormula.CAM2) &&
                                ((fi.ModelAndTargetParameters.RealEarMode == RealEarMode.SSIOnly) ||
                                (fi.ModelAndTargetParameters.RealEarMode == RealEarMode.SSIPlusGain) ||
                                (fi.ModelAndTargetParameters.RealEarMode == RealEarMode.UseTargetCurve)))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            if (fi.ModelAndTargetParameters.FittingFormula == FittingFormula.CAM2)
                            {
                                return true;
                            }
                        }
                        return false;
                    }
                case RemSideManager.SupportedStatuses.InternalOnly:
                case RemSideManager.SupportedStatuses.Supported:
                    {
                        return true;
                    }
                default:
                    {
                        throw new Exception("Invalid REM Supported Status");
                    }
            }
        }

        /// <summary>
        /// Checks AMEOutput support rather than AREMeasurement: NotSupported gives false, Supported
        /// or InternalOnly gives true, and any other value throws.
        /// </summary>
        protected bool ShouldShowAREFor(FittingInstrument fi)
        {

            RemSideManager.SupportedStatuses status = fi.RemSideManager.GetSupportedStatus(AudiologyFeature.AMEOutput);
            switch (status)
            {
                case RemSideManager.SupportedStatuses.NotSupported:
                    {
                        return false;
                    }
                case RemSideManager.SupportedStatuses.InternalOnly:
                case RemSideManager.SupportedStatuses.Supported:
                    {
                        return true;
                    }
                default:
                    {
                        throw new Exception("Invalid REM Supported Status");
                    }
            }
        }

        /// <summary>
        /// Decorators are detached before the base cleanup; the two controls are disposed last.
        /// </summary>
        public override void Dispose()
        {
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
        /// The base decoration runs first, then both side decorators, each guarded against a null
        /// reference.
        /// </summary>
        public override void Decorate()
        {
            base.Decorate();

            if (_LeftGraphDecoratorBase != null)
            {
                _LeftGraphDecoratorBase.Decorate(true);
            }

            if (_RightGraphDecoratorBase != null)
            {
                _RightGraphDecoratorBase.Decorate(true);
            }
        }
        public override void UnDecorate()
        {
            base.UnDecorate();

            if (_LeftGraphDecoratorBase != null)
            {
                _LeftGraphDecoratorBase.UnDecorate(true);
            }

            if (_RightGraphDecoratorBase != null)
            {
                _RightGraphDecoratorBase.UnDecorate(true);
            }

        }

        /// <summary>
        /// Any side value other than Right yields the left graph.
        /// </summary>
        protected InteractiveGraphControl GetGraph(Side side)
        {
            return side == Side.Right ? _RightGraph : _LeftGraph;
        }


        /// <summary>
        /// Starts as an empty size, and a Bitmap with zero width or height throws
        /// ArgumentException, so subclasses must set this before GetBitmap is called.
        /// </summary>
        protected System.Drawing.Size BitmapSize { private get; set; }
        /// <summary>
        /// Returns a new bitmap that the caller owns; the legend is restyled first when that side's
        /// legend flag is set.
        /// </summary>
        public virtual System.Drawing.Image GetBitmap(Side side)
        {
            GraphControl graph = GetGraph(side);

            if (graph == null)
            {
                return null;
            }

            UpdateLegend(side, graph);


            Bitmap bmp = new Bitmap(BitmapSize.Width, BitmapSize.Height);
            // The control is resized to match the bitmap so that its Bounds covers the whole image
            // when drawn.
            graph.Size = BitmapSize;
            graph.DrawToBitmap(bmp, graph.Bounds);
            return bmp;
        }

        /// <summary>
        /// Removed outside DEBUG builds; saves a disposable copy as a timestamped PNG in the temp
        /// folder under the fixed name realear.
        /// </summary>
        [Conditional("DEBUG")]
        protected static void SaveImageForDebugging(System.Drawing.Image image)
        {
            string imageFileName = String.Format(CultureInfo.InvariantCulture,
                                        "image.{0}.{1}.png", "realear",
                                        DateTime.Now.ToString("yyyy-MM-dd.hh-mm-ss-%f", CultureInfo.InvariantCulture));

            using (var bitmap = new Bitmap(image))
            {
                bitmap.Save(Path.Combine(Path.GetTempPath(), imageFileName));
            }
        }
        protected virtual void UpdateLegend(Side side, GraphControl graph)
        {
            // && binds tighter than ||, so this reads as (Left and DisplayLeftLegend) or (Right
            // and DisplayRightLegend).
            if (side == Side.Left && DisplayLeftLegend || side == Side.Right && DisplayRightLegend)
            {
                graph.Legend.Font = new System.Drawing.Font(graph.Legend.Font.FontFamily, 6);
                graph.Legend.Margins = new Margins(2, 2, 2, 2);
                graph.Legend.GraphicWidth = 10;
                graph.Legend.HorizontalPadding = 2;
                graph.Legend.VerticalPadding = 4;
                graph.Legend.Position = LegendPosition.Bottom;
                graph.Legend.Alignment = LegendAlignment.Center;
                graph.Legend.Visible = true;
            }
        }
    }
}
