/*
 * Returns the side that the start-fitting adapter reports for a receiver update and adds no logic
 * of its own.
 */
#region

using System.Activities;
using Zenrovio.Hia.Audiology;

#endregion

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	public sealed class GetReceiverUpdateSide : CodeActivity<Side>
	{
		public InArgument<IStartFittingActivityAdapter> ActivityAdapter { get; set; }

		protected override Side Execute(CodeActivityContext context)
		{
			return ActivityAdapter.Get(context).GetReceiverUpdateSide();
		}
	}
}
