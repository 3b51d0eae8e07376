/*
 * Waits on the InterruptibleDelay passed in for one polling interval, or until it is interrupted,
 * and hands the reason the wait ended back to the workflow through InterruptReason.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Activities;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public class DelayUntilTimeoutOrInterrupt : CodeActivity
    {
        public InArgument<InterruptibleDelay> InterruptibleDelay { get; set; }
        public OutArgument<InterruptReason> InterruptReason { get; set; }
        public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            var delay = InterruptibleDelay.Get(context);
            TimeSpan interval = TimeSpan.FromMilliseconds(SDKAppSettings.AudiologyCommunicationsPollingIntervalInMs);

            // While the adapter reports it is exiting CROS demo mode, the configured polling
            // interval is replaced by a fixed 1000 ms.
            if (AgentAdapter.Get(context) != null && AgentAdapter.Get(context).IsExitingCrosDemoMode)
            {
                interval = TimeSpan.FromMilliseconds(1000);
            }

            var reason = delay.DelayUntilTimeoutOrInterrupt(interval);

            InterruptReason.Set(context, reason);
        }
    }
}
