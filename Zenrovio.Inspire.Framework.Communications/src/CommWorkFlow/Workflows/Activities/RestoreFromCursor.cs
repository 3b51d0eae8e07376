/*
 * Passes the given cursor type to a required restore-cursor notifier. It runs synchronously, with
 * no bookmark.
 */
using System.Activities;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class RestoreFromCursor : CodeActivity
    {
        public InArgument<CursorType> CursorType { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            CursorType cursorType = CursorType.Get(context);
            IRestoreFromCursorNotifier notifier = context.GetExtension<IRestoreFromCursorNotifier>();
            if (notifier != null)
            {
                notifier.RestoreFromCursor(cursorType);
            }
            else
            {
                // A missing extension throws, so the cursor is never restored in that case.
                throw new WorkflowExtensionNotExistsException("IRestoreFromCursorNotifier", "StartFittingWorkflow");
            }
        }
    }
}
