/*
 * Hides the loud, soft and average curves while the GraphDisplayModeMediator reports that multiple
 * curves are showing, and shows them otherwise. Max output, thresholds and the multicurve input
 * stimulus are never shown by this handler. The mediator's ShowingMultiCurveChanged event is
 * turned into a VisibleChanged notification so listeners re-read these properties, and Dispose
 * detaches it.
 */
using System;

namespace Zenrovio.Inspire.Main
{

   public class CurveVisibilityMultiCurveHandler : CurveVisibilityHandler
   {
      private GraphDisplayModeMediator _GraphDisplayModeMediator;

      #region Constructors
      /// <summary>
      /// Blocks creation without a mediator, since the first three properties read
      /// _GraphDisplayModeMediator.
      /// </summary>
      private CurveVisibilityMultiCurveHandler()
      {
      }

      public CurveVisibilityMultiCurveHandler(GraphDisplayModeMediator graphDisplayModeMediator)
      {
         _GraphDisplayModeMediator = graphDisplayModeMediator;
         _GraphDisplayModeMediator.ShowingMultiCurveChanged += new EventHandler(GraphDisplayModeMediator_ShowingMultiCurveChanged);
      }
      #endregion


      #region Overridden Properties
      public override bool LoudVisible
      {
         // Inverted: when ShowingMultiCurve is true this gives false, so the curve drops out while
         // multiple curves are drawn.
         get { return !_GraphDisplayModeMediator.ShowingMultiCurve; }
      }

      public override bool SoftVisible
      {
         get { return !_GraphDisplayModeMediator.ShowingMultiCurve; }
      }

      public override bool AverageVisible
      {
         get { return !_GraphDisplayModeMediator.ShowingMultiCurve; }
      }

      public override bool MaxOutputVisible
      {
         get { return false; }
      }

      /// <summary>
      /// Thresholds not visible
      /// </summary>
      public override bool ThresholdVisible
      {
         get { return false; }
      }

      public override bool MulticurveInputStimulusVisible
      {
         get { return false; }
      }
      #endregion

      #region Event Handlers
      private void GraphDisplayModeMediator_ShowingMultiCurveChanged(object sender, EventArgs e)
      {
         FireVisibleChanged();
      }
      #endregion

      public override void Dispose()
      {
         _GraphDisplayModeMediator.ShowingMultiCurveChanged -= new EventHandler(GraphDisplayModeMediator_ShowingMultiCurveChanged);
      }
   }
}
