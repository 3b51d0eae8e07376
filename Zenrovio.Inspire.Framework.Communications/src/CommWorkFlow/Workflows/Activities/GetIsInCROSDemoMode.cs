/*
 * Returns the communication agent adapter's IsInCrosDemoMode flag as the activity's boolean
 * result. The flag is read from the adapter each time the activity runs.
 */
using System;
using System.Activities;
using System.ComponentModel;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    [ToolboxItem(false)]
    public sealed class GetIsInCrosDemoMode : CodeActivity<Boolean>
    {
        [RequiredArgument]
        public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

        protected override Boolean Execute(CodeActivityContext context)
        {
            var adapter = this.AgentAdapter.Get(context);
            return adapter.IsInCrosDemoMode;
        }
    }
}
