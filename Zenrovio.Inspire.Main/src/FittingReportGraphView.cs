/*
 * Supplies fitting report graph and legend images. The constructor creates graphing data for the
 * left and right ears, links them through one shared auto-center mediator, and wraps both in a
 * decorator that renders bitmaps on request. The view answers every feature query with true and
 * matches only the FittingReport view type.
 */
using System.Drawing;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Reports;
using Zenrovio.Inspire.Framework.MVC;

using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Main.DataLogging;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.Main
{
	class FittingReportGraphView:AbstractFittingView, IGraphImageProvider
	{
		#region members

		private readonly FittingReportGraphDecorator _FittingReportGraphDecorator;
	    private ReportGraphingData _leftGraphingData; 
        private ReportGraphingData _rightGraphingData; 

		#endregion

        #region constructors

        public FittingReportGraphView(InspireFittingController controller)
            : base(controller, FittingViewType.FittingReport)
        {
            _leftGraphingData = new ReportGraphingData(controller, Side.Left);
            _rightGraphingData = new ReportGraphingData(controller, Side.Right);

            // The same mediator instance is built from both sides and then assigned to each, so
            // both sides reference one shared object.
            var mediator = new ReportGraphingDataAutoCenterMediator(_leftGraphingData, _rightGraphingData);

            _leftGraphingData.AutoCenterMediator = mediator;
            _rightGraphingData.AutoCenterMediator = mediator;

            _FittingReportGraphDecorator = new FittingReportGraphDecorator(controller, _leftGraphingData, _rightGraphingData);
        }

        #endregion
        #region methods

        public Image GetGraphImage(Size size, Side side, int memoryIndex)
		{
            // Rendering is done by the decorator for the requested side and memory index.
            Image graphImg = _FittingReportGraphDecorator.GetBitmap(side, memoryIndex);
            return graphImg;
		}

        public Image GetGraphLegend(Size size, Side side)
        {
            // Legend is rendered by the decorator at the requested size for the given side.
            Image legImg = _FittingReportGraphDecorator.GetLegendBitmap(size, side);
            return legImg;
        }

		#region overhides

		public override void Dispose()
		{
		    // Decorator is disposed first, then both graphing data objects it was built from, then
		    // the base view.
		    if (_FittingReportGraphDecorator != null)
			{
				_FittingReportGraphDecorator.Dispose();
			}
            _leftGraphingData.Dispose();
            _rightGraphingData.Dispose();

            base.Dispose();
		}

		public override bool SupportsFeature(FittingFeatures feature)
		{
			// Every feature query returns true.
			return true;
		}

		public override bool IsViewType(object type)
		{
			return ((type is FittingViewType) && ((FittingViewType)type) == FittingViewType.FittingReport);
		}

		#endregion

		#endregion
	}
}
