/*
 * Passes one side's wireless aid levels to the host through the IUpdateWirelessAidLevels
 * extension. It throws WorkflowExtensionNotExistsException when the workflow runs without that
 * extension.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	using System.Activities;
	using Zenrovio.Hia.Audiology;
	using Zenrovio.Hia.Audiology.Communications;
    using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

    public sealed class UpdateWirelessAidLevels : CodeActivity
	{
		[RequiredArgument]
		public InArgument<WirelessAidLevels> WirelessAidLevels { get; set; }

		[RequiredArgument]
		public InArgument<Side> InstrumentSide { get; set; }

		protected override void Execute(CodeActivityContext context)
		{
			// Both arguments are read first. The activity sets no result and returns as soon as
			// the notifier call returns.
			WirelessAidLevels aidLevels = this.WirelessAidLevels.Get((ActivityContext)context);
			Side side = this.InstrumentSide.Get((ActivityContext)context);

			// ReSharper disable once SuspiciousTypeConversion.Global
			IUpdateWirelessAidLevels extension = context.GetExtension<IUpdateWirelessAidLevels>();
			if (extension != null)
			{
				extension.UpdateWirelessAidLevels(aidLevels, side);
			}
			else
			{
				// The exception names InstrumentConnectionStatusWorkflow as the workflow that
				// needs the extension.
				throw new WorkflowExtensionNotExistsException("IUpdateWirelessAidLevels", "InstrumentConnectionStatusWorkflow");
			}
		}
	}
}
