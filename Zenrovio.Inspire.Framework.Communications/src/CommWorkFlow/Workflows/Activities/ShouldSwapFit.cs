/*
 * Asks the start-fitting adapter whether the selected session should be swap-fitted onto the given
 * aids. The adapter's bool answer is returned, and FittingSide is updated when the adapter names a
 * side.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	using System.Activities;
	using System.ComponentModel;
	using Zenrovio.Hia.Audiology;

	public sealed class ShouldSwapFit : CodeActivity<bool>
	{
		[RequiredArgument]
		public InArgument<IStartFittingActivityAdapter> ActivityAdapter { get; set; }

		[RequiredArgument]
		public InArgument<object> SelectedSession { get; set; }

		[RequiredArgument]
		public InArgument<GenericPair<IStartFittingAid>> StartFittingAids { get; set; }

		[DefaultValue(Side.Undefined)]
		public InOutArgument<Side> FittingSide { get; set; }

		protected override bool Execute(CodeActivityContext context)
		{
			// This initial value never matters, because ShouldSwapFit replaces it through the out
			// parameter before it is read.
			var sideToSwap = new Side();
			var result = this.ActivityAdapter.Get((ActivityContext)context).ShouldSwapFit(this.SelectedSession.Get((ActivityContext)context), this.StartFittingAids.Get((ActivityContext)context), out sideToSwap);
			// FittingSide is overwritten only when the adapter gave a side other than Side.None, so
			// the incoming value survives otherwise.
			if (sideToSwap != Side.None)
			{
				this.FittingSide.Set((ActivityContext)context, sideToSwap);
			}
			// The returned bool does not depend on whether FittingSide was changed.
			return result;
		}
	}
}
