/*
 * Hands swap-fit side resolution to the start-fitting adapter, passing the current fitting side,
 * the selected session and the start-fitting aids. The adapter fills the right and left session
 * instruments by reference, and these are copied to output arguments. It may also report a
 * replacement fitting side through an out parameter. The adapter's return value becomes the
 * activity result.
 */
#region

using System.Activities;
using Zenrovio.Hia.Audiology;

#endregion

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	public sealed class GetSwapFitSide : CodeActivity<Side>
	{
		public InArgument<IStartFittingActivityAdapter> ActivityAdapter { get; set; }

		public InArgument<Side> FittingSide { get; set; }

		public InArgument<object> SelectedSession { get; set; }

		public OutArgument<object> RightSessionInstrument { get; set; }

		public OutArgument<object> LeftSessionInstrument { get; set; }

		public InArgument<GenericPair<IStartFittingAid>> StartFittingAids { get; set; }

		protected override Side Execute(CodeActivityContext context)
		{
			// This initial value is always overwritten by the out parameter of GetSwapFitSide.
			var side = Side.None;
			object rightInstrument = null;
			object leftInstrument = null;

			var assignedSide = ActivityAdapter
				.Get(context)
				.GetSwapFitSide(FittingSide.Get(context), SelectedSession.Get(context), ref rightInstrument, ref leftInstrument, 
								StartFittingAids.Get(context), out side);
         

			// Side.None means no change, so FittingSide keeps its incoming value.
			if (side != Side.None)
			{
				FittingSide.Set(context, side);
			}

         // Both outputs are written on every run, as null for any instrument the adapter did not
         // fill in.
         RightSessionInstrument.Set(context, rightInstrument);
			LeftSessionInstrument.Set(context, leftInstrument);

			return assignedSide;
		}
	}
}
