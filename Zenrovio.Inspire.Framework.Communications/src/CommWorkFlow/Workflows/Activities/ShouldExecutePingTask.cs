/*
 * Asks the adapter whether a ping task is due and returns its answer, passing the configured
 * polling interval as a TimeSpan.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	using System;
	using System.Activities;
	using Zenrovio.Hia.Audiology;
	using Zenrovio.Hia.Audiology.Communications;

	public sealed class ShouldExecutePingTask : CodeActivity<bool>
	{
		[RequiredArgument]
		public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

		/// <summary>
		/// The setting is in milliseconds, so a value of 500 becomes a TimeSpan of half a second.
		/// </summary>
		protected override bool Execute(CodeActivityContext context)
		{
			// Side.Undefined is passed instead of a specific side.
			return this.AgentAdapter.Get((ActivityContext)context).ShouldExecutePingTask(Side.Undefined, new TimeSpan(0, 0, 0, 0, SDKAppSettings.AudiologyCommunicationsPollingIntervalInMs));
		}
	}
}
