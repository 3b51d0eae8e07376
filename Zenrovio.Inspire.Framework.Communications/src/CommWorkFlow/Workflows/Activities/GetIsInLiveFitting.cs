/*
 * Asks the required notifier whether a live fitting is in progress and waits on a bookmark for the
 * host's reply. It relies on the generic base class's Resumed to store that reply as the bool
 * result.
 */
using System.Activities;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class GetIsInLiveFitting : ResultSetNativeActivityBase<bool>
    {
        public InArgument<string> BookmarkName { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            IGetIsInLiveFittingNotifier notifier = context.GetExtension<IGetIsInLiveFittingNotifier>();
            if (notifier != null)
            {
                notifier.GetIsInLiveFitting(BookmarkName.Get(context));
            }
            else
            {
                throw new WorkflowExtensionNotExistsException("IGetIsInLiveFittingNotifier", "InstrumentStatusWorkflow");
            }

            // Resumed comes from the base class, which requires the resume value to be a bool and
            // throws ArgumentException otherwise.
            context.CreateBookmark(BookmarkName.Get(context), Resumed);
        }
    }
}
