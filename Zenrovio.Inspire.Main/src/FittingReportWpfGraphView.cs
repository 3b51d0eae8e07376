/*
 * Renders fitting graphs and a combined legend as bitmaps for a fitting report. For each side and
 * memory requested, GetGraphImage creates a child MEF container from the controller and composes
 * report-specific values into it: side, memory index, binaural data, multicurve off and a
 * visibility manager factory. It then resolves a graph view model, lays out a fixed-size graph and
 * renders it at 300 DPI. Every rendered graph is kept in a per-side list, and GetGraphLegend
 * merges the legend items of those graphs. GetGraphLegend returns null until at least one graph
 * image has been created.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.FittingViewsServices;
using Zenrovio.Hia.Fitting.Reports;
using Zenrovio.Shared.Controls.WPF;
using Size = System.Drawing.Size;
using Image = System.Drawing.Image;
using Point = System.Windows.Point;

namespace Zenrovio.Inspire.Main
{
    public class FittingReportWpfGraphView : AbstractFittingView, IGraphImageProvider
    {
        // not using InspireSettings.Current.DisplayDPI to avoid compatibility issues with fitting views
        private const double Dpi = 300;

        /// <summary>
        /// Layout size, in device-independent units, used for both graph width and height; the
        /// bitmap pixel size comes from this size and Dpi.
        /// </summary>
        private const int GraphDimension = 240;
        private const int LegendWidth = 650; // This can be wider than the graph.
        private const int LegendHeight = 150;

        private FittingReportGraph _graphView;
        private FittingGraphViewModel _graphViewModel;
        /// <summary>
        /// These lists only grow, so a side's legend covers every graph rendered for that side by
        /// this instance.
        /// </summary>
        private readonly List<FittingReportGraph> _rightGraphsList = new List<FittingReportGraph>();
        private readonly List<FittingReportGraph> _leftGraphsList = new List<FittingReportGraph>();
        /// <summary>
        /// Valid only inside GetGraphImage; it is disposed as soon as the image has been rendered.
        /// </summary>
        private CompositionContainer _container;

        public FittingReportWpfGraphView(InspireFittingController controller)
            : base(controller, FittingViewType.FittingReport)
        {
        }

        #region IGraphImageProvider Members

        /// <summary>
        /// The size argument is not used. The result is null when the model does not include the
        /// side or the controller is not an InspireFittingController.
        /// </summary>
        public Image GetGraphImage(Size size, Side side, int memoryIndex)
        {
            if (Model.SupportedSide.IsSideIncluded(side))
            {
                var fittingController = Controller as InspireFittingController;
                if (fittingController != null)
                {
                    // A fresh child container per call keeps the values composed for one side or
                    // memory from carrying over to the next image.
                    _container = fittingController.CreateFittingChildContainer();
                    var image = CreateGraphImage(side, memoryIndex);
                    _container.Dispose();
                    return image;
                }
            }
            return null;
        }

        public Image GetGraphLegend(Size size, Side side)
        {
            // This only checks that some graph has been rendered; a side with no rendered graphs
            // yields an empty legend.
            if (_graphView != null)
            {
                var legend = new ReportLegend();
                LegendHelper.UpdateUnloadedObjects();
                legend.LegendItems = GetLegendItems(side);
                legend.Width = LegendWidth;
                legend.Height = LegendHeight;
                var desiredSize = new System.Windows.Size(LegendWidth, LegendHeight);
                // The legend is never placed in a visual tree, so measure, arrange and layout must
                // run here or it would render with no size.
                legend.Measure(desiredSize);
                legend.Arrange(new Rect(new Point(), desiredSize));
                legend.UpdateLayout();

                return legend.BuildRenderTargetBitmapOfControl(Dpi).BitmapFromSource();
            }
            return null;
        }

        /// <summary>
        /// Every feature is reported as supported.
        /// </summary>
        public override bool SupportsFeature(FittingFeatures feature)
        {
            return true;
        }

        public override bool IsViewType(object type)
        {
            if (type is FittingViewType)
            {
                var viewType = (FittingViewType)type;
                return viewType == FittingViewType.FittingReport;
            }
            return false;
        }

        #endregion


        private ObservableCollection<LegendItemWrapper> GetLegendItems(Side side)
        {
            var allItems = new List<LegendItemWrapper>();
            var graphsList = side == Side.Right ? _rightGraphsList : _leftGraphsList;
            foreach (var fittingReportWpfGraphView in graphsList)
            {
                allItems.AddRange(fittingReportWpfGraphView.LegendItems);
            }

            // Items shared by several graphs appear once, as far as LegendItemWrapper equality
            // decides, and the result is ordered by SortOrder.
            return new ObservableCollection<LegendItemWrapper>(allItems.Distinct().OrderBy(li => li.SortOrder));
        }

        private Image CreateGraphImage(Side side, int memoryIndex)
        {
            // GetGraphView also assigns _graphView; the graph is recorded per side so later
            // legends can include its items.
            _graphView = GetGraphView(side, memoryIndex);

            if (side == Side.Right)
            {
                _rightGraphsList.Add(_graphView);
            }
            else
            {
                _leftGraphsList.Add(_graphView);
            }

            ForceGraphViewToLayout(_graphView);

            // This is the same view model as _graphViewModel. Curves are centered after layout and
            // before rendering, so the bitmap shows the centered axis range.
            var vm = _graphView.DataContext as FittingGraphViewModel;
            vm.VerticalAxisRange.CenterCurves.Execute(null);
            var image = _graphView.BuildRenderTargetBitmapOfControl(Dpi).BitmapFromSource();
            // The view model is deactivated once its bitmap has been captured.
            _graphViewModel.IsActive = false;
            return image;
        }

        private static void ForceGraphViewToLayout(FittingReportGraph graphView)
        {
            graphView.Measure(new System.Windows.Size(GraphDimension, GraphDimension));
            var desiredSize = new System.Windows.Size(GraphDimension, GraphDimension);
            graphView.Arrange(new Rect(new Point(), desiredSize));
            graphView.UpdateLayout();
        }

        /// <summary>
        /// Forces single-curve display for report graphs; the change event is never raised.
        /// </summary>
        private class ShowingMulticurveOverride : IShowingMulticurve
        {
            public bool ShowingMultiCurve { get { return false; } }
            public event System.EventHandler ShowingMultiCurveChanged;
        }

        /// <summary>
        /// All values are composed before FittingGraphViewModel is resolved, so its imports receive
        /// these report values rather than the screen's.
        /// </summary>
        private FittingReportGraph GetGraphView(Side side, int memoryIndex)
        {
            _container.ComposeExportedValue(side);
            // Uses the caller's memory index and marks the provider as serving reports.
            _container.ComposeExportedValue<ICurrentMemoryIndexProvider>(new DummyCurrentMemoryIndexProvider { CurrentMemoryIndex = memoryIndex, IsForReports = true });
            // Resolves the concrete binaural provider from the container and re-exports it under
            // its interface.
            _container.ComposeExportedValue<IBinauralFittingDataProvider>(_container.GetExportedValue<DummyBinauralFittingDataProvider>());
            _container.ComposeExportedValue<IShowingMulticurve>(new ShowingMulticurveOverride());
            var visibilityManagerFactory = _container.GetExport<IVisibilityManagerFactory>();
            _container.ReleaseExport(visibilityManagerFactory); // The next container export potentially conflicts in constructor parameters due to reusing part instances.
            // Replaces the released factory export with a report factory bound to this controller.
            _container.ComposeExportedValue<IVisibilityManagerFactory>(new FittingReportVisibilityManagerFactory { FittingController = Controller as InspireFittingController });
            _graphViewModel = _container.GetExportedValue<FittingGraphViewModel>();
            _graphViewModel.CurrentGraphTypeProvider = new DummyCurrentGraphTypeProvider();
            _graphViewModel.ShowMultiAdjustmentBars = true;
            _graphViewModel.IsActive = true;

            _graphView = new FittingReportGraph
            {
                Width = GraphDimension,
                Height = GraphDimension,
                Margin = new System.Windows.Thickness(0, 0, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                DataContext = _graphViewModel
            };
            return _graphView;
        }
    }
}
