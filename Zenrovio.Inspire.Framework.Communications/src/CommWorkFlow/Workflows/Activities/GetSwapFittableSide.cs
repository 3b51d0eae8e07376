/*
 * Asks the start-fitting adapter which side can be swap-fitted from the current fitting side and
 * returns that side as the result. It also exposes the right and left session instruments that the
 * adapter fills in by reference. Both outputs are written on every run, and an instrument the
 * adapter leaves unset comes out as null.
 */
#region

using System.Activities;
using Zenrovio.Hia.Audiology;

#endregion

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
   public sealed class GetSwapFittableSide : CodeActivity<Side>
   {
      public InArgument<IStartFittingActivityAdapter> ActivityAdapter { get; set; }

      public InArgument<Side> FittingSide { get; set; }

      public OutArgument<object> RightSessionInstrument { get; set; }

      public OutArgument<object> LeftSessionInstrument { get; set; }

      protected override Side Execute(CodeActivityContext context)
      {
         object rightInstrument = null;
         object leftInstrument = null;

         var side = ActivityAdapter.Get(context).GetSwapFittableSide(FittingSide.Get(context), ref rightInstrument, ref leftInstrument);

         RightSessionInstrument.Set(context, rightInstrument);
         LeftSessionInstrument.Set(context, leftInstrument);
         return side;
      }
   }
}
