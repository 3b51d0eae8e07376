/*
 * Builds a per-side status map in which the left and right entries both carry the single status
 * given in SetStatus.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	using System.Activities;
	using System.Collections.Generic;
	using Zenrovio.Hia.Audiology;
	using Zenrovio.Hia.Audiology.Communications;

	public sealed class SetInstrumentConnectionStatus : CodeActivity<IDictionary<Side, InstrumentConnectionStatus>>
	{
		[RequiredArgument]
		public InArgument<InstrumentConnectionStatus> SetStatus { get; set; }

		protected override IDictionary<Side, InstrumentConnectionStatus> Execute(CodeActivityContext context)
		{
			InstrumentConnectionStatus status = this.SetStatus.Get((ActivityContext)context);
			// Each run creates a new dictionary with exactly two keys, Left and Right; no
			// Undefined entry is added.
			var instrumentConnectionStatus = new Dictionary<Side, InstrumentConnectionStatus>
			{
				{
					Side.Left,
					status
				},
				{
					Side.Right,
					status
				}
			};
			return instrumentConnectionStatus;
		}
	}
}
