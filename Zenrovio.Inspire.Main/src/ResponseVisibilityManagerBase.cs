using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.GraphDecorators;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Summary description for ResponseVisibilityManager.
	/// </summary>
	public abstract class ResponseVisibilityManagerBase: CurvesVisibilityManager
	{
		#region Properties

		private FittingModel m_fittingState = null;
		protected FittingModel FittingState
		{
			get { return m_fittingState; }
		}

		private InspireFittingController m_fittingController = null;
		protected InspireFittingController FittingController
		{
			get { return m_fittingController; }
		}

		private SideContext m_associatedContext = null;

	    private readonly bool _onFittingReport;

		#endregion

		#region Constructor

		private ResponseVisibilityManagerBase()
		{
		}

		public ResponseVisibilityManagerBase(FittingModel fittingState, InspireFittingController fittingController, SideContext associatedContext, bool onFittingReport)
		{
			m_fittingState = fittingState;
            m_fittingController = fittingController;
			m_associatedContext = associatedContext;
		    _onFittingReport = onFittingReport;
            // The subscription is made before RefreshRules, and Dispose must remove it or the
            // mediator keeps this manager alive.
            m_fittingController.GraphDisplayModeMediator.ShowingGainChanged += GraphDisplayModeMediator_ShowingGainChanged;

			RefreshRules();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Recreates the graphs in their new state after the visibility rules
		/// have changed (user prefs, memories, etc.), or for any other reason
		/// that the visibility rules have changed such that the results will
		/// be different.
		/// </summary>
		public void RefreshRules()
		{
			// Handlers are cleared first so repeated refreshes never stack duplicate votes.
			RemoveAllHandlers();

			// The instrument is looked up once per refresh, so after an instrument change
			// RefreshRules must be called again to bind the new one.
			AddHandler(new CurveVisibilityRealTimeHandler(FittingController.RealTimePresentationMediator, m_fittingState.FittingDataManager.GetInstrument(m_associatedContext.Side), _onFittingReport), CurvesVisibilityManager.VisibilityHandlerType.SimpleVote);
			AddHandler(new CurveVisibilityMemoryEnabledHandler(m_associatedContext),                               CurvesVisibilityManager.VisibilityHandlerType.SimpleVote);
			AddHandler(new CurveVisibilityGainOutputHandler(FittingController.GraphDisplayModeMediator),            CurvesVisibilityManager.VisibilityHandlerType.SimpleVote);

			// Subclass handlers are added last, after the three common votes.
			OnAddHandlers();
		}

		/// <summary>
		/// Clean up the manager, kill off the handlers,
		/// remove our event subscriptions from the controller.
		/// </summary>
		public override void Dispose()
		{
			m_fittingController.GraphDisplayModeMediator.ShowingGainChanged -= new EventHandler(GraphDisplayModeMediator_ShowingGainChanged);
			
			base.Dispose();
		}

		#endregion

		#region Protected Methods

		protected virtual void OnAddHandlers() {}

		#endregion
		
		#region Event Handlers

		private void GraphDisplayModeMediator_ShowingGainChanged(object sender, EventArgs e)
		{
			RefreshVisibility();
		}

		#endregion
	}
}
