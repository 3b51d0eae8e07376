/*
 * Turns the base class's curve visibility decisions into region visibility on an adjustment-curve
 * decorator, with one region per input level. It adds a user-preference handler and an adjustment
 * handler, both as simple votes, on top of the handlers that the base RefreshRules installs.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.GraphDecorators;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
	/// Summary description for ResponseVisibilityManager.
	/// </summary>
	public class ResponseRegionsVisibilityManager: ResponseVisibilityManagerBase
	{
		#region Private Variables

		private AdjustmentCurveWithRegionDecorator m_decorator = null;

		#endregion

		#region Constructors

		/// <summary>
		/// Passes false as the fitting-report flag. The base constructor calls RefreshRules, and so
		/// OnAddHandlers, before m_decorator is assigned here, so code reached from OnAddHandlers
		/// must not depend on m_decorator.
		/// </summary>
		public ResponseRegionsVisibilityManager(AdjustmentCurveWithRegionDecorator decorator, FittingModel fittingState, InspireFittingController fittingController, SideContext associatedContext) : 
			base(fittingState, fittingController, associatedContext, false)
		{
			m_decorator = decorator;
		}

		#endregion

		protected override void OnAddHandlers()
		{
			AddHandler( new RegionVisibilityUserPreferencesHandler(), CurvesVisibilityManager.VisibilityHandlerType.SimpleVote );
			AddHandler( new AdjustmentVisiblityHandler( FittingController.RealTimePresentationMediator ), CurvesVisibilityManager.VisibilityHandlerType.SimpleVote );
	
			base.OnAddHandlers();
		}

		protected override bool MaxOutputCurveVisible
		{
			set { m_decorator.SetRegionVisible(CurveInputLevel.MaxOutput, value); }
		}

		protected override bool LoudCurveVisible
		{
			set { m_decorator.SetRegionVisible(CurveInputLevel.Loud, value); }
		}

		protected override bool SoftCurveVisible
		{
			set { m_decorator.SetRegionVisible(CurveInputLevel.Soft, value); }
		}

		protected override bool AverageCurveVisible
		{
			// Average visibility controls the Medium input-level region.
			set { m_decorator.SetRegionVisible(CurveInputLevel.Medium, value); }
		}
	}
}
