/*
 * Asks the required notifier to clear the hearing-aid lock code on the given side, then suspends
 * the workflow on a bookmark with the same name. The host resumes that bookmark when clearing is
 * done. The resume value is discarded.
 */
using System.Activities;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class ClearHearingAidLockCode : NativeActivity
    {
        public InArgument<Zenrovio.Hia.Audiology.Side> FittingSide { get; set; }
        public InArgument<string> BookmarkName { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            var notifier = context.GetExtension<IClearHearingAidLockCodeNotifier>();
            if (notifier != null)
            {
                notifier.ClearHearingAidLockCode(BookmarkName.Get(context), FittingSide.Get(context));
            }
            else
            {
                // The notifier is checked before the bookmark is created, so a missing extension
                // fails fast instead of leaving the workflow idle.
                throw new WorkflowExtensionNotExistsException("IClearHearingAidLockCode", "StartFittingWorkflow");
            }

            context.CreateBookmark(BookmarkName.Get(context), Resumed);
        }

        private static void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
        }

        protected override bool CanInduceIdle
        {
            get { return true; }
        }
    }
}
