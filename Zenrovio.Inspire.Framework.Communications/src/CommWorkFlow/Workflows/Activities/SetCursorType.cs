/*
 * Passes the given cursor type to a required set-cursor notifier. It runs synchronously as a code
 * activity, with no bookmark.
 */
using System.Activities;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class SetCursorType : CodeActivity
    {
        public InArgument<CursorType> CursorType { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            CursorType cursorType = CursorType.Get(context);
            ISetCursorTypeNotifier notifier = context.GetExtension<ISetCursorTypeNotifier>();
            if (notifier != null)
            {
                notifier.SetCursorType(cursorType);
            }
            else
            {
                // When the extension is not registered the activity throws, and the cursor stays
                // as it was.
                throw new WorkflowExtensionNotExistsException("ISetCursorTypeNotifier", "StartFittingWorkflow");
            }
        }
    }
}
