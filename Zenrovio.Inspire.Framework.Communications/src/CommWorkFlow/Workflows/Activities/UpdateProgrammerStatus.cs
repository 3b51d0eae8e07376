/*
 * Reports a programmer status change to the IUpdateProgrammerStatusNotifier extension. Along with
 * the new status it passes the previous status, the wireless flag and the adapter's programmer
 * handle.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	using System.Activities;
	using System.ComponentModel;
	using Zenrovio.Hia.Audiology.Communications;
	using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

	public sealed class UpdateProgrammerStatus : CodeActivity
	{
		[RequiredArgument]
		public InArgument<InspireProgrammerStatus> Status { get; set; }

		/// <summary>
		/// Left unbound, this reads as false.
		/// </summary>
		[DefaultValue(false)]
		public InArgument<bool> IsWireless { get; set; }

		[RequiredArgument]
		public InArgument<InspireProgrammerStatus> PreviousStatus { get; set; }

		[RequiredArgument]
		public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

		protected override void Execute(CodeActivityContext context)
		{
			IUpdateProgrammerStatusNotifier extension = context.GetExtension<IUpdateProgrammerStatusNotifier>();
			InspireProgrammerStatus status = this.Status.Get((ActivityContext)context);
			InspireProgrammerStatus previousStatus = this.PreviousStatus.Get((ActivityContext)context);
			bool isWireless = this.IsWireless.Get((ActivityContext)context);
			// The handle is read before the notifier check, so the adapter is touched even when
			// the activity then throws for a missing notifier.
			string programmerHandle = this.AgentAdapter.Get((ActivityContext)context).ProgrammerHandle;
			if (extension != null)
			{
				extension.UpdateProgrammerStatus(status, previousStatus, isWireless, programmerHandle);
			}
			else
			{
				throw new WorkflowExtensionNotExistsException("IUpdateProgrammerStatusNotifier", "ProgrammerStatusWorkflow");
			}
		}
	}
}
