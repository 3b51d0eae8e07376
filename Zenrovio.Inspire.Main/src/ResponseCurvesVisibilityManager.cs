/*
 * Forwards response curve visibility to a client on top of the rules set up by
 * ResponseVisibilityManagerBase. Besides the curve states, it keeps a separate
 * AdjustmentVisiblityHandler built from the controller's real-time mediator. That handler's
 * results decide the symbol visibility on the soft, average, loud and max output curves. Symbols
 * are refreshed whenever that handler signals a change and whenever RefreshVisibility runs.
 * Dispose detaches and disposes the adjustment handler before the base cleanup.
 */
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;

using System;
using Zenrovio.Inspire.Main.RealTimeCapture;

namespace Zenrovio.Inspire.Main
{
   public class ResponseCurvesVisibilityManager : ResponseVisibilityManagerBase, IResponseCurvesVisibilityManager
   {
      #region Members

      private IResponseCurvesVisibilityUpdatesClient _updatesClient;
      private AdjustmentVisiblityHandler m_AdjustmentVisiblityHandler;

      #endregion

      //-------------------
      // Constructor
      //-------------------
      public ResponseCurvesVisibilityManager(IResponseCurvesVisibilityUpdatesClient updatesClient,
                                             FittingModel fittingState,
                                             InspireFittingController fittingController,
                                             SideContext associatedContext,
                                             bool onFittingReport)
         : base(fittingState, fittingController, associatedContext, onFittingReport)
      {
         _updatesClient = updatesClient;

         // Kept apart from the base rules: its states go only to the symbol setters, never to the
         // curve setters.
         m_AdjustmentVisiblityHandler = new AdjustmentVisiblityHandler(fittingController.RealTimePresentationMediator);
         m_AdjustmentVisiblityHandler.VisibleChanged += new EventHandler(AdjustmentVisiblityHandler_VisibleChanged);
         RunAllHandlers();
      }

      public override void Dispose()
      {
         // Detaching before the handler is disposed stops later changes from reaching
         // RefreshSymbolVisibility on a disposed manager.
         m_AdjustmentVisiblityHandler.VisibleChanged -= new EventHandler(AdjustmentVisiblityHandler_VisibleChanged);
         m_AdjustmentVisiblityHandler.Dispose();

         base.Dispose();
      }

      #region Updates to our client now
      protected override bool LoudCurveVisible
      {
         set { _updatesClient.SetLoudVisibility(value); }
      }

      protected override bool SoftCurveVisible
      {
         set { _updatesClient.SetSoftVisibility(value); }
      }

      protected override bool AverageCurveVisible
      {
         set { _updatesClient.SetAverageVisibility(value); }
      }

      protected override bool MaxOutputCurveVisible
      {
         set { _updatesClient.SetMaxOutputVisibility(value); }
      }
      #endregion

      public override void RefreshVisibility()
      {
         base.RefreshVisibility();
         // Symbols are redone right after the curves, so both reflect the same refresh.
         RefreshSymbolVisibility();
      }

      private void AdjustmentVisiblityHandler_VisibleChanged(object sender, EventArgs e)
      {
         // Only the symbols change here; curve visibility is left to the base rules.
         RefreshSymbolVisibility();
      }

      private void RefreshSymbolVisibility()
      {
         _updatesClient.SetSoftCurveSymbolsVisibility(m_AdjustmentVisiblityHandler.SoftVisible);
         _updatesClient.SetAverageCurveSymbolsVisibility(m_AdjustmentVisiblityHandler.AverageVisible);
         _updatesClient.SetLoudCurveSymbolsVisibility(m_AdjustmentVisiblityHandler.LoudVisible);
         _updatesClient.SetMaxOutputCurveSymbolsVisibility(m_AdjustmentVisiblityHandler.MaxOutputVisible);
      }
   }
}
