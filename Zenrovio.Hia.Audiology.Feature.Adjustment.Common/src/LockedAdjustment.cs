using Zenrovio.Hia.Audiology.Instrument;
using System;

namespace Zenrovio.Hia.Audiology.Feature.Adjustment.Common
{
   /// <summary>
   /// generic class that wraps an adjustment to add a lock function - note that you should 
   /// customize this for instruments that have special lock requirements - for example ITAR driver.  To 
   /// customize you can leverage the separate Raw and non Raw events and methods.  All customized
   /// versions of this class should be stored in this folder as it is a core framework function
   /// </summary>
   public partial class LockedAdjustment<A> where A : IAdjustment
   {
      /// <summary>
      /// typical constructor that takes in the raw adjustment and the external function that allows the 
      /// adjustment to interact with other parts of the system (for example feature)
      /// </summary>
      /// <param name="adjustment">raw adjustment from pipe IPIAD</param>
      /// <param name="externalAdjustmentChangedHandler">external adjustment changed handler (usually in another object)</param>
      public LockedAdjustment(A adjustment, Func<int, int, bool> externalAdjustmentChangedHandler)
         : this(adjustment)
      {
         // A null handler is allowed; AttemptToProcessAdjustmentThroughFeature then never cancels
         // a change.
         ExternalAdjustmentChangedHandler = externalAdjustmentChangedHandler;
      }

      /// <summary>
      /// event handler that is called when a position change is attempted by the raw(pipe) adjustment (intercepts all position changes and cancels them
      /// if needed)
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void RawAdjustment_ShouldCancelAdjustment(object sender, AdjustmentPositionChangeWithCancelEventArgs e)
      {
         // Setting Cancel to the handler's result means the outside handler vetoes the raw change
         // by returning true; with no handler, or while locked, the change is never cancelled.
         e.Cancel = AttemptToProcessAdjustmentThroughFeature(e.NewPosition);
      }

      /// <summary>
      /// intercepts all processed position changes that happen after the raw position allows that it to change
      /// and raises an event if unlocked
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void adjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
      {
         // Processed changes that occur while locked, such as during a sync or a handler call, are
         // not passed on to subscribers.
         if (Locked == 0)
            PositionChangeAttempted?.Invoke(sender, e);
      }

      /// <summary>
      /// event raised/fired anytime an external entity attempts to change the position 
      /// of the adjustment, will not be raised/fired if the adjustment is locked
      /// </summary>
      public event EventHandler<AdjustmentPositionChangeAttemptedEventArgs> PositionChangeAttempted;

      #region adjustment attributes
      /// <summary>
      /// the raw adjustment from the pipe - should probably only use internally - do not expose this to
      /// system (interface plan for that) - the adjustment in here also typically has event handler
      /// wire-up that can cause unexpected events to occur
      /// </summary>
      public A RawAdjustment { get; private set; }

      /// <summary>
      /// count that if > 0 would indicate locked
      /// </summary>
      public int Locked { get; private set; }

      /// <summary>
      /// exposes enabled
      /// </summary>
      public bool Enabled
      {
         get { return RawAdjustment.Enabled; }
      }

      /// <summary>
      /// exposes performance strings
      /// </summary>
      public string[] PerformanceStringList
      {
         get { return RawAdjustment.PerformanceStringList; }
      }

      /// <summary>
      /// exposes attempted to process through feature
      /// </summary>
      public bool AttemptToProcessAdjustmentThroughFeature(int attemptedNewPosition)
      {
         //When Locked > 0, so that this position change does not hit an instance of the adjustment for which
         //you are trying to attempt a change.  This check will definitely cause unexpected behavior
         //(crashes, etc) if the instances do not run the same code.
         if (Locked > 0 || ExternalAdjustmentChangedHandler == null)
            return false;

         // Raising the count before the call makes any position change that the handler triggers
         // on this adjustment return false at once, so the handler is never re-entered.
         Locked++;

         // The finally block drops the count even when the handler throws, so one failure does not
         // leave the adjustment locked for good.
         try
         {
            // Arguments go as (new position, current position), so the handler sees both sides of
            // the change before it is applied.
            return ExternalAdjustmentChangedHandler(attemptedNewPosition, Position);
         }
         finally
         {
            Locked--;
         }
      }

      /// <summary>
      /// the function that is called when an instance of the adjustment attempted to change position
      /// - essentially as of this typing this is an intercept station for when an adjustment wants to change
      /// - defaults to false (do not cancel) if no function is defined
      /// </summary>
      private Func<int, int, bool> ExternalAdjustmentChangedHandler { get; set; }

      /// <summary>
      /// syncs the position with the parameters while the adjustment is locked
      /// </summary>
      public void LockedSyncPositionWithParameters(bool trusted)
      {
         // Locking during the sync keeps position changes raised by the parameter write from
         // reaching the outside handler or the PositionChangeAttempted subscribers.
         Locked++;
         //note that a restriction is in place for this call - needs to operate on the DataManager
         //or another adjustment acting as a proxy for a HIA setting (proxy is super rare could assume for now
         //that you would not use the DataManager as a proxy)
         try
         {
            // Only HIAAdjustmentBase adjustments are synced; any other type makes this call do
            // nothing beyond the lock and unlock.
            if (RawAdjustment is InstrumentBase.Hia.Adjustments.HIAAdjustmentBase)
               (RawAdjustment as InstrumentBase.Hia.Adjustments.HIAAdjustmentBase).SyncPositionWithParameters(trusted);
         }
         finally
         {
            Locked--;
         }
      }
      #endregion
   }
}
