using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Main
{
   /// <summary>
   /// Used to ask the GUI for feedback, such as last cap switch accepted/denied during auto active environment change
   /// </summary>
   internal class EnvironmentChangeObserver : IEnvironmentChangeObserver
   {
      #region Member Fields

      private readonly InspireFittingController _Controller;

      #endregion

      #region Initialization

      /// <summary>
      /// Creates an instance of EnvironmentChangeObserver.
      /// </summary>
      /// <param name="controller">FittingController</param>
      public EnvironmentChangeObserver(InspireFittingController controller)
      {
         this._Controller = controller;
      }

      #endregion

      #region Properties

      /// <summary>
      /// Obtains a value indicating whether the last cap switch was accepted (user prompted yes) or not (user prompted no).
      /// </summary>
      internal bool WasLastCapSwitchConflictAccepted { get; set; }

      /// <summary>
      /// Obtains a value ndicating whether checking environment change is in progress.
      /// </summary>
      internal bool IsCheckEnvironmentChangeInProgress { get; private set; }

      #endregion

      #region IEnvironmentChangeObserver Members

      /// <summary>
      /// Present the IEnvironmentChangeObserver with an opportunity to examine any outstanding issues
      /// before completing the EnvironmentChangeCheck.
      /// </summary>
      /// <returns>True if it's safe to complete the EnvironmentChangeCheck.</returns>
      public bool CanEnvironmentChangeBeCompleted()
      {
         FittingInstrument leftFittingInstrument = this._Controller.Model.LeftFittingInstrument;
         FittingInstrument rightFittingInstrument = this._Controller.Model.RightFittingInstrument;

         // Set around navigation so code run by the conflict dialog can tell the check is in
         // progress.
         this.IsCheckEnvironmentChangeInProgress = true;
         if ((leftFittingInstrument != null && leftFittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.ActiveControl)) ||
             (rightFittingInstrument != null && rightFittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.ActiveControl)))
         {
            // The dialog is opened only when at least one connected instrument supports active
            // control; a missing side is skipped.
            _Controller.NavigateToView(FittingViewType.CapSwitchConflictDialog);
         }
         else
         {
            this.WasLastCapSwitchConflictAccepted = true;
         }

         this.IsCheckEnvironmentChangeInProgress = false;
         // With no active control instrument no dialog is shown, and the change is accepted.
         return this.WasLastCapSwitchConflictAccepted;
      }

      #endregion
   }
}
