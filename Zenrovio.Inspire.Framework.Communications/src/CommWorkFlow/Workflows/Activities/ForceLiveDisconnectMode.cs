/*
 * Synchronously tells the host, through the IForceLiveDisconnectModeNotifier extension, to force
 * live-disconnect mode for the given side.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
using System.Activities;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class ForceLiveDisconnectMode : CodeActivity
    {
        /// <summary>
        /// Get or sets the live disconnect side.
        /// </summary>
        public InArgument<Side> LiveDisconnectSide { get; set; }
        
        /// <summary>
        /// As a CodeActivity this creates no bookmark and waits for no reply; the workflow
        /// continues once the notifier call returns.
        /// </summary>
        protected override void Execute(CodeActivityContext context)
        {
            IForceLiveDisconnectModeNotifier notifier = context.GetExtension<IForceLiveDisconnectModeNotifier>();
            
            if (notifier != null)
            {
                notifier.ForceLiveDisconnectMode(LiveDisconnectSide.Get(context));
            }
            else
            {
                // Without the extension registered, the step throws and fails the workflow instead
                // of continuing silently.
                throw new WorkflowExtensionNotExistsException("IForceLiveDisconnectModeNotifier", "InstrumentConnectionStatusWorkflow");
            }                        
        }
    }
}
