/*
 * Pushes one side's instrument connection status to the host through
 * IUpdateInstrumentConnectionStatusNotifier.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	using System.Activities;
	using Zenrovio.Hia.Audiology;
	using Zenrovio.Hia.Audiology.Communications;
	using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

	public sealed class UpdateInstrumentConnectionStatus : CodeActivity
	{
		[RequiredArgument]
		public InArgument<InstrumentConnectionStatus> InstrumentStatus { get; set; }

		[RequiredArgument]
		public InArgument<Side> InstrumentSide { get; set; }

		protected override void Execute(CodeActivityContext context)
		{
			// Both arguments are read before the extension lookup, so they are evaluated even when
			// the activity then throws.
			InstrumentConnectionStatus status = this.InstrumentStatus.Get((ActivityContext)context);
			Side side = this.InstrumentSide.Get((ActivityContext)context);

			// ReSharper disable once SuspiciousTypeConversion.Global
			IUpdateInstrumentConnectionStatusNotifier extension = context.GetExtension<IUpdateInstrumentConnectionStatusNotifier>();
			if (extension != null)
			{
				extension.UpdateInstrumentConnectionStatus(status, side);
			}
			else
			{
				// A missing notifier is a hard failure here, unlike SetRecoveryInProgress, which
				// skips silently.
				throw new WorkflowExtensionNotExistsException("IUpdateInstrumentConnectionStatusNotifier", "InstrumentConnectionStatusWorkflow");
			}
		}
	}
}
