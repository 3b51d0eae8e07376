/*
 * Asks the host to show a wireless recovery succeeded message for the given side through the
 * IDisplayWirelessRecoverySucceededNotifier extension.
 */
using System.Activities;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class DisplayWirelessRecoverySucceeded : NativeActivity<DialogResult>
    {
        /// <summary>
        /// Get or sets the bookmark name
        /// </summary>
        public InArgument<string> BookmarkName { get; set; }

        /// <summary>
        /// Get or sets the side.
        /// </summary>
        public InArgument<Side> RecoverySide { get; set; }

        /// <summary>
        /// Executes the activity.
        /// </summary>
        /// <param name="context">The current <see cref="T:System.Activities.NativeActivityContext" />.</param>
        protected override void Execute(NativeActivityContext context)
        {
            string bookmarkName = BookmarkName.Get(context);
            Side recoverySide = RecoverySide.Get(context);
            IDisplayWirelessRecoverySucceededNotifier notifier = context.GetExtension<IDisplayWirelessRecoverySucceededNotifier>();

            if (notifier != null)
            {
                // The bookmark name goes to the notifier, but unlike the other display activities
                // here no bookmark is created and Result is never set, so the step finishes as
                // soon as this call returns.
                notifier.DisplayWirelessRecoverySucceeded(bookmarkName, recoverySide);
            }
            else
            {
                // A missing extension throws instead of letting the workflow skip the message.
                throw new WorkflowExtensionNotExistsException("IDisplayWirelessRecoverySucceededNotifier", "InstrumentConnectionStatusWorkflow");
            }
        }
    }
}
