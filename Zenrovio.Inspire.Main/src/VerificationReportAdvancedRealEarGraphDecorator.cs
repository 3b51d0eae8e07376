/*
 * Builds verification-report graphs that add an advanced real-ear decorator chain for each side
 * whose fitting instrument passes ShouldShowAREFor. The constructor works out the report bitmap
 * size from screen DPI, attaches a per-side GraphDecoratorBase from CreateDecorator to that side's
 * existing decorator base, turns on that side's legend, and then calls Decorate. InitializeGraph
 * restyles the axes and gridlines with report fonts and colours, fixes the Y window to 0–100 with
 * a locked 1:1 aspect, and relabels the axes when the side has an instrument. In CreateDecorator,
 * one AdvancedRealEarViewModel per side feeds the visibility managers, so its display options
 * decide which threshold, target and response content appears.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar;
using Zenrovio.Inspire.Main.FittingDecorators;
using Zenrovio.Inspire.Main.Directors.Wpf;
using System.Windows.Forms;
using Zenrovio.Graphing.GraphControl;
using InspireStringKeys = InspireStringEnums.InspireStringKeys;
using Size = System.Drawing.Size;
using Label = Zenrovio.Graphing.GraphControl.Label;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Decorates the verification report graphs with the advanced real ear content.
    /// </summary>
    internal class VerificationReportAdvancedRealEarGraphDecorator : VerificationReportBaseGraphDecorator
    {
        /// <summary>
        /// Collects the unaided-speech decorators made by CreateDecorator for both sides. Items are
        /// only added here, and only when that display option is selected.
        /// </summary>
        private List<SpeechBananaGraphDecorator> _SpeechSpectrumDecorators = new List<SpeechBananaGraphDecorator>();

        public VerificationReportAdvancedRealEarGraphDecorator(InspireFittingController controller, ReportGraphingData leftGraphingData,
            ReportGraphingData rightGraphingData)
            : base(controller, leftGraphingData, rightGraphingData)
        {
            // A Graphics from the null window handle is used only to read the screen DPI. The
            // using block disposes it straight away.
            using (Graphics g = Graphics.FromHwnd(System.IntPtr.Zero))
            {
                // Converts a 4.5 × 2.5 inch area to pixels. For example, at 96 DPI this gives 432
                // × 240.
                BitmapSize = new Size((int)(g.DpiX * 4.5), (int)(g.DpiY * 2.5));
            }

            // The advanced real-ear decorator is appended to the decorator base this side already
            // has, so it adds to the existing content rather than replacing it. The legend flag is
            // set only for sides that qualify.
            if (ShouldShowAREFor(State.LeftContext.FittingInstrument))
            {
                _LeftGraphDecoratorBase.AddDecorator(CreateDecorator(Side.Left));
                DisplayLeftLegend = true;
            }

            if (ShouldShowAREFor(State.RightContext.FittingInstrument))
            {
                _RightGraphDecoratorBase.AddDecorator(CreateDecorator(Side.Right));
                DisplayRightLegend = true;
            }

            // Runs once both sides' decorators are attached, so the decorators added above are
            // part of the decoration.
            Decorate();
        }

        /// <summary>
        /// This initializes both graphs and the vertical scrolling decorator.
        /// </summary>
        protected override void InitializeGraphs()
        {
            Logger.LogDebugEntry("VerificationReportAdvancedRealEarGraphDecorator - Begin Right Graph Initialization");
            InitializeGraph(Side.Right, _RightGraph);
            
            Logger.LogDebugEntry("VerificationReportAdvancedRealEarGraphDecorator - Begin Left Graph Initialization");
            InitializeGraph(Side.Left, _LeftGraph);

            // The null check creates the scroller only once, even if InitializeGraphs runs again.
            // Its 0–150 range and 100 span match the 0–100 Y window that InitializeGraph sets.
            if (_VerticalGraphScrollingDecorator == null)
            {
                _VerticalGraphScrollingDecorator = new VerticalGraphScrollingDecorator(Controller, _LeftGraph, _RightGraph, false);
                _VerticalGraphScrollingDecorator.YAxisCeiling = 150;
                _VerticalGraphScrollingDecorator.YAxisFloor = 0;
                _VerticalGraphScrollingDecorator.YGridSpan = 100;
                // With this set to false, the scroll range is not recalculated when the mouse
                // button is pressed.
                _VerticalGraphScrollingDecorator.IsYAxisScrollRangeUpdatedOnMouseDown = false;
                AddDecorator(_VerticalGraphScrollingDecorator);
            }

            Logger.LogDebugEntry("VerificationReportAdvancedRealEarGraphDecorator - Begin Control Creation");

            // Both graph controls are left invisible after they are set up.
            _RightGraph.Visible = false;
            _LeftGraph.Visible = false;

            Logger.LogDebugEntry("VerificationReportAdvancedRealEarGraphDecorator - End Control Creation");
        }


        /// <summary>
        /// This method common initializes each graph decorator.
        /// </summary>
        /// <param name="graphControl">The contol to initialize.</param>
        protected override void InitializeGraph(Side side, InteractiveGraphControl graphControl)
        {
            // The base styling is applied first, and the settings below then override parts of it.
            base.InitializeGraph(side, graphControl);

            for (int i = 0; i < graphControl.YAxis.GridLines.Count; i++)
            {
                // The int cast truncates toward zero, so any gridline between -1 and 1 counts as
                // the zero line. For example, 0.5 becomes 0. That line is drawn 2 units wider than
                // the base style.
                if (((int)graphControl.YAxis.GridLines[i].Value) == 0)
                {
                    graphControl.YAxis.GridLines[i].LineStyle.Width += 2;
                }
                graphControl.YAxis.GridLines[i].Label.Font = FontTheme.GetFont(ThemeFont.LegalReportLargeText);
                graphControl.YAxis.GridLines[i].Label.Color = ColorTheme.GetColor(ThemeColor.ColorPrimary);
                graphControl.YAxis.GridLines[i].Label.AntiAliased = true;
            }

            // The X gridlines are replaced first, so the loop below styles the gridlines this call
            // leaves behind.
            SetXAxisGridLinesForGain(graphControl.XAxis);

            for (int i = 0; i < graphControl.XAxis.GridLines.Count; i++)
            {
                graphControl.XAxis.GridLines[i].Label.Font = FontTheme.GetFont(ThemeFont.LegalReportLargeText);
                graphControl.XAxis.GridLines[i].Label.Color = ColorTheme.GetColor(ThemeColor.ColorPrimary);
                graphControl.XAxis.GridLines[i].Label.AntiAliased = true;
            }

            // Max is derived from Min, so the window is always 100 units tall. Moving Min shifts
            // the whole window.
            graphControl.YAxis.Min = 0;
            graphControl.YAxis.Max = graphControl.YAxis.Min + 100;
            graphControl.AspectRatio = 1;
            graphControl.LockAspectRatio = true;
            graphControl.Title.Visible = false;
            graphControl.BackColor = Color.White;
            // These are default axis texts. When the side has an instrument, the block below
            // replaces both labels.
            graphControl.XAxis.Label.Value = UITranslator.GetString(InspireStringKeys.PdfWebFrequencyHzLabel);
            graphControl.XAxis.Label.Font = FontTheme.GetFont(ThemeFont.LegalReportLargeText);
            graphControl.XAxis.Label.Color = ColorTheme.GetColor(ThemeColor.ColorPrimary);
            graphControl.XAxis.Label.AntiAliased = true;
            graphControl.YAxis.Label.Value = UITranslator.GetString(InspireStringKeys.PdfWebDbSplLabel);
            graphControl.YAxis.Label.Font = FontTheme.GetFont(ThemeFont.LegalReportLargeText);
            graphControl.YAxis.Label.Color = ColorTheme.GetColor(ThemeColor.ColorPrimary);
            graphControl.YAxis.Label.AntiAliased = true;

            // Only a side with an instrument gets the measured-sound X label and a Y label that
            // depends on the measurement mode.
            if (State.FittingDataManager.GetInstrument(side).Instrument != null)
            {
                graphControl.XAxis.Label.Value = UITranslator.GetString(InspireStringKeys.RealEarMeasuredSoundLabel);
                RefreshMeasureRelatedContent(side);
            }
        }

        /// <summary>
        /// Updates the Y axis label according to the measurement mode of the side.
        /// </summary>
        private void RefreshMeasureRelatedContent(Side side) 
        {
            // IsUsingAdvancedMeasuredRealEar chooses between the AMR sound-level label and the dB
            // SPL label for this side's graph.
            GetGraph(side).YAxis.Label.Value = GetReportGraphingDataForSide(side).IsUsingAdvancedMeasuredRealEar
                                                   ? UITranslator.GetString(InspireStringKeys.VerificationAreAmrSoundLevel)
                                                   : UITranslator.GetString(InspireStringKeys.VerificationAreDbSplDbSpl);
        }

        private GraphDecoratorBase CreateDecorator(Side side)
        {
            InteractiveGraphControl graph = GetGraph(side);
            // This base is returned on every path, including unsupported sides. The constructor
            // therefore always receives something to attach, even if it holds no decorators.
            GraphDecoratorBase graphDecoratorBase = new GraphDecoratorBase(GetReportGraphingDataForSide(side), side, graph);

            ReportGraphingData graphingData = GetReportGraphingDataForSide(side);

            if (!graphingData.IsSideSupported)
            {
                return graphDecoratorBase;
            }

            // A missing instrument counts as not using the advanced real-ear model, so it takes
            // the watermark-only path below.
            bool isAREInstruemnt = (graphingData.Instrument != null) && (graphingData.Instrument.Model.UseAdvancedRealEarModelError);

            // Supported sides without the advanced real-ear model get only the no-measured-data
            // watermark.
            if (!isAREInstruemnt)
            {
                VerificationReportNoMeasuredDataWatermarkDecorator noMeasuredDataWatermarkDecorator = new VerificationReportNoMeasuredDataWatermarkDecorator(graphingData, side, graph);
                graphDecoratorBase.AddDecorator(noMeasuredDataWatermarkDecorator);
                return graphDecoratorBase;
            }

            // One view model and services provider are built per call. The threshold, target,
            // region and response visibility managers all share the same view model.
            AdvancedRealEarServicesProvider advancedRealEarServicesProvider = new AdvancedRealEarServicesProvider(Controller);
            DataContextServiceProvider servicesProvider = new DataContextServiceProvider(State);
            servicesProvider.AddService<IAdvancedRealEarServicesProvider>(advancedRealEarServicesProvider);
            AdvancedRealEarViewModel advancedRealEarDataContext = new AdvancedRealEarViewModel(AdvancedRealEarViewModel.AdvancedRealEarContainerType.StandAlone, advancedRealEarServicesProvider, servicesProvider, servicesProvider);

            // Despite the "left" in its name, this decorator serves whichever side was passed in.
            // The same applies to leftTargetDecorator.
            ThresholdDecorator leftThresholdDecorator = new ThresholdDecorator(graphingData, side, graph);
            leftThresholdDecorator.CustomCurvesVisibilityManager = new AREThresholdCurvesVisibilityManager(leftThresholdDecorator, advancedRealEarDataContext);
            graphDecoratorBase.AddDecorator(leftThresholdDecorator);

            // The display option is read once, when the decorator is built. The speech decorator
            // is added only if unaided speech is selected at that moment.
            if (advancedRealEarDataContext.DisplayOptionProperties.UnaidedSpeech.IsSelected)
            {
                var speechBananaGraphDecoratorOutside = new SpeechBananaGraphDecorator(graphingData, side, graph, SpeechBananaDisplayMode.Outside);
                speechBananaGraphDecoratorOutside.LegendText = UITranslator.GetString(InspireStringKeys.VerificationAreLegendUnaidedSpeech);
                _SpeechSpectrumDecorators.Add(speechBananaGraphDecoratorOutside);
                graphDecoratorBase.AddDecorator(speechBananaGraphDecoratorOutside);
            }

            TargetCurveWithRegionDecorator leftTargetDecorator = new TargetCurveWithRegionDecorator(graphingData, side, graph, 12, 18);
            leftTargetDecorator.CustomCurvesVisibilityManager = new ARETargetCurvesVisibilityManager(leftTargetDecorator, advancedRealEarDataContext);
            // The region visibility manager also receives the graphing data, which the curve
            // managers do not get.
            leftTargetDecorator.CustomRegionsVisibilityManager = new ARETargetRegionsVisibilityManager(leftTargetDecorator, advancedRealEarDataContext, graphingData);
            graphDecoratorBase.AddDecorator(leftTargetDecorator);

            // The same graph is passed as both arguments to the auto-center provider.
            AdvancedRealEarAutoCenterProvider autoCenterProvider = new AdvancedRealEarAutoCenterProvider(graph, graph);
            AdvancedRealEarCurveDecorator graphCurveDecorator = new AdvancedRealEarCurveDecorator(graphingData, side, graph, autoCenterProvider);
            graphCurveDecorator.CustomCurvesVisibilityManager = new AREResponseCurvesVisibilityManager(graphCurveDecorator, advancedRealEarDataContext);
            graphDecoratorBase.AddDecorator(graphCurveDecorator);

            // The watermark is added last. It receives the services provider instead of the view
            // model.
            AdvancedRealEarWatermarkDecorator watermarkDecorator = new AdvancedRealEarWatermarkDecorator(graphingData, side, graph, advancedRealEarServicesProvider);
            graphDecoratorBase.AddDecorator(watermarkDecorator);

            return graphDecoratorBase;
        }
    }
}
