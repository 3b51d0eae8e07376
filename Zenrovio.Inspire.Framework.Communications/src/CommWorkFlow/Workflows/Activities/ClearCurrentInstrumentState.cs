/*
 * Clears the stored instrument state for one side. It passes the side and the communication agent
 * adapter to a required notifier. This runs synchronously as a code activity, with no bookmark and
 * no wait for the host.
 */
using System.Activities;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class ClearCurrentInstrumentState : CodeActivity
    {
        public InArgument<Zenrovio.Hia.Audiology.Side> Side { get; set; }
        public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            Zenrovio.Hia.Audiology.Side side = Side.Get(context);
            ICommunicationAgentAdapter agent = AgentAdapter.Get(context);
            IClearCurrentInstrumentStateNotifier notifier = context.GetExtension<IClearCurrentInstrumentStateNotifier>();
            // When the extension is missing the activity throws, and nothing is cleared.
            if (notifier == null)
            {
                throw new WorkflowExtensionNotExistsException("IClearCurrentInstrumentStateNotifier", "StartFittingWorkflow");
            }
            notifier.ClearCurrentInstrumentState(side, agent);
        }    
    }
}
