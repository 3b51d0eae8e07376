/*
 * Reads the programmer's frequency band through the agent adapter and returns it as the activity
 * result, reporting success in Succeeded. A ProgrammerException is logged and not rethrown. In
 * that case the result stays 0 and Succeeded is false, so the calling workflow branches on the
 * flag instead of faulting.
 */
#region

using System.Activities;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Communications;

#endregion

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	public sealed class GetProgrammerRFProfile : NativeActivity<byte>
	{
		public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

		public OutArgument<bool> Succeeded { get; set; }

		protected override void Execute(NativeActivityContext context)
		{
			byte result = 0;

			try
			{
				result = AgentAdapter.Get(context).GetFrequencyBand();
				Succeeded.Set(context, true);
			}
			catch (ProgrammerException programmerException)
			{
                BasicLogManager.GetLogger(GetType()).Info("ProgrammerException is being handled by the ProgrammerStatusWorkflow:", programmerException);

				Succeeded.Set(context, false);
			}

			Result.Set(context, result);
		}
	}
}
