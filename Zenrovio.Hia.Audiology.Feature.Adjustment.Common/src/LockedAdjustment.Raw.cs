using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Feature.Adjustment.Common
{
   /// <summary>
   /// the wrapping of the raw adjustment: its events are routed through the lock
   /// </summary>
   public partial class LockedAdjustment<A> where A : IAdjustment
   {
      /// <summary>
      /// wraps the raw adjustment with no external handler, so no position change is cancelled
      /// </summary>
      /// <param name="adjustment">raw adjustment from pipe IPIAD</param>
      public LockedAdjustment(A adjustment)
      {
         RawAdjustment = adjustment;
         RawAdjustment.ShouldCancelAdjustment += RawAdjustment_ShouldCancelAdjustment;
         RawAdjustment.PositionChangeAttempted += adjustment_PositionChangeAttempted;
      }

      /// <summary>
      /// exposes the current position of the raw adjustment
      /// </summary>
      public int Position
      {
         get { return RawAdjustment.Position; }
      }

      /// <summary>
      /// sets the position of the raw adjustment while the adjustment is locked, so the change
      /// neither goes through the external handler nor raises PositionChangeAttempted
      /// </summary>
      public void SetPositionWithLock(int newPosition)
      {
         Locked++;
         try
         {
            RawAdjustment.Position = newPosition;
         }
         finally
         {
            Locked--;
         }
      }
   }
}
