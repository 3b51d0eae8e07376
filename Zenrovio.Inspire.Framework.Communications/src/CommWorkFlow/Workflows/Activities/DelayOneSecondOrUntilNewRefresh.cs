using System;
using System.Activities;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    /// <summary>
    /// Throttles reprogram requests. With an active workflow it waits up to one second. With an
    /// inactive one it waits one millisecond.
    /// </summary>
    public class DelayOneSecondOrUntilNewRefresh : CodeActivity
    {
        public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }
        public InArgument<InterruptibleDelay> ReprogramStandardAidTracker { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            /////////////////////////////////////////////////////////////////////////
            // Make sure we do not bog down the receiver with ReprogramStandard
            // Only let it happen at most every second
            /////////////////////////////////////////////////////////////////////////
            var updateIntervalMilliSeconds = 1000.0;
            var agentAdapter = AgentAdapter.Get(context);

            // A null adapter keeps the one-second interval.
            if (agentAdapter != null && agentAdapter.IsWorkflowActive == false)
            {
                updateIntervalMilliSeconds = 1.0;
            }

            /////////////////////////////////////////////////////////////////////////
            // Wait on the new refresh event or wait for 1 second to elapse; which ever
            // comes first
            /////////////////////////////////////////////////////////////////////////
            var delayObjectPtr = ReprogramStandardAidTracker.Get(context);
            // This blocks the workflow thread for up to the interval. An interrupt ends the wait
            // early, for example after 1000 ms or less when a refresh arrives.
            delayObjectPtr.DelayUntilTimeoutOrInterrupt(TimeSpan.FromMilliseconds(updateIntervalMilliSeconds));
        }
    }
}
