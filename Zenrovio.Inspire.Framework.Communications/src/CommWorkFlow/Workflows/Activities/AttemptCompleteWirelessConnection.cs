/*
 * A workflow step that asks the communication agent adapter to complete a wireless connection for
 * one side at a given address. The adapter's boolean answer is exposed as the Success output.
 */
using System.Activities;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    [ToolboxItem(false)]
    public class AttemptCompleteWirelessConnection : CodeActivity
    {
        [RequiredArgument]
        public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }
        [RequiredArgument]
        public InArgument<Side> Side { get; set; }
        [RequiredArgument]
        public InArgument<string> Address { get; set; }

        public OutArgument<bool> Success { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            // The side and address are read from the context each time the activity runs and
            // passed straight to the adapter. Any exception the adapter throws propagates out of
            // the activity.
            bool success = AgentAdapter.Get(context).CompleteWirelessConnection(Side.Get(context), Address.Get(context));
            Success.Set(context, success);
        }
    }
}
