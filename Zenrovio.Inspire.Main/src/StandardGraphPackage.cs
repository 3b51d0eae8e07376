using System;
using System.Windows.Forms;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Decorates all the information that appears on the graph (including extra stuff)
	/// when viewing the standard graphs.
	/// Builds everything with the constructor.
	/// Destroys everything with the Dispose method.
	/// </summary>
	public class StandardGraphPackage: IDisposable
	{
        #region Private variables

        private readonly InspireFittingController _Controller;
        private StandardGraphDecorator _RightGraphDecorator;
		private StandardGraphDecorator _LeftGraphDecorator;
        private LegacyMainGraphDecorator _MainGraphDecorator;

        #endregion

		#region Public methods

		/// <summary>
		/// This constructor is used when there is no MainGraphPackage
		/// that the standard graphs need to draw on - we have to create
		/// a new one. This happens on the standard curve graph.
		/// </summary>
		/// <param name="panel"></param>
		/// <param name="controller"></param>
        /// <param name="mainGraphDecorationMode"></param>
		public StandardGraphPackage(Panel panel, InspireFittingController controller, MainGraphDecorationMode mainGraphDecorationMode)
		{
			_Controller = controller;

			_Controller.GraphDisplayModeMediator.ShowingMultiCurveChanged += GraphDisplayModeMediator_ShowingMultiCurveChanged;

			// Both instrument events share one handler, so a change on either ear rebuilds the
			// decorations of both sides.
			State.FittingDataManager.LeftInstrumentChanged += InstrumentChanged;
			State.FittingDataManager.RightInstrumentChanged += InstrumentChanged;

			_MainGraphDecorator = new LegacyMainGraphDecorator(panel, controller, mainGraphDecorationMode);

			// The decorators take the main decorator's side graphs, so the main decorator must be
			// built first, and Decorate runs only after both sides exist.
			_RightGraphDecorator = new StandardGraphDecorator(Controller.RightGraphingData, Side.Right, _MainGraphDecorator.RightGraph, Controller.GraphDisplayModeMediator, false);
			_LeftGraphDecorator = new StandardGraphDecorator(Controller.LeftGraphingData, Side.Left, _MainGraphDecorator.LeftGraph, Controller.GraphDisplayModeMediator, false);

			_MainGraphDecorator.Decorate();
		}

		#endregion

		#region Protected properties

		/// <summary>
		/// Returns the main controller - the one that owns us.
		/// </summary>
		protected InspireFittingController Controller
		{
			get { return _Controller; }
		}

		/// <summary>
		/// FittingModel of the current application - this package
		/// is only used in InspireFittingController.
		/// </summary>
		protected FittingModel State
		{
			get { return Controller.Model; }
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Happens when an instrument changes, in any side context, in any application.
		/// We have to handle one context's work - this is the point
		/// the other contexts (there should be a better way).
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void InstrumentChanged(object sender, EventArgs e)
		{
			// The main graph is updated first, and the old side decorations are removed before
			// they are re-applied, so no curve is shown twice.
			_MainGraphDecorator.UpdateOnInstrumentChanged();

			_RightGraphDecorator.UnDecorate(true);
			_LeftGraphDecorator.UnDecorate(true);

			ResyncDecorators();
		}

		/// <summary>
		/// Happens when the Multi Curve Graph configuration becomes available
		/// or is no longer available in _this_ instance of Inspire (not after
		/// it is no longer available when returning from FullView).
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void GraphDisplayModeMediator_ShowingMultiCurveChanged(object sender, EventArgs e)
		{
			ResyncDecorators();
		}

		/// <summary>
		/// This should be here because the Hashtable decorators need updating.
		/// This cannot be done in decorator.UnDecorate() because the decorators
		/// are doing the calling of UnDecorate() themselves.. also, they might not
		/// remember the side context.
		/// </summary>
		public void ResyncDecorators()
		{
			_RightGraphDecorator.DecorateApplicableDecorators();
			_LeftGraphDecorator.DecorateApplicableDecorators();
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Get rid of everything; that is, unDecorate all curves.
		/// </summary>
		public void Dispose()
		{
			// Side decorations are removed before the main decorator is undecorated and disposed,
			// because they draw on its graphs.
			_RightGraphDecorator.UnDecorate(true);
			_LeftGraphDecorator.UnDecorate(true);
			_MainGraphDecorator.UnDecorate();

			_Controller.GraphDisplayModeMediator.ShowingMultiCurveChanged -= GraphDisplayModeMediator_ShowingMultiCurveChanged;

			_MainGraphDecorator.Dispose();

			// The instrument events are dropped last; without this the package would stay
			// reachable and keep reacting after disposal.
			State.FittingDataManager.LeftInstrumentChanged -= InstrumentChanged;
			State.FittingDataManager.RightInstrumentChanged -= InstrumentChanged;
		}

		#endregion
	}
}
