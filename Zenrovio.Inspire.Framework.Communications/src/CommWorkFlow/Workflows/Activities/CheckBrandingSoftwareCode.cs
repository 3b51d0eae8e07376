/*
 * Notifies the ICheckBrandingSoftwareCodeNotifier extension with a bookmark name and the fitting
 * side, then idles until the host resumes that bookmark. No resume callback is registered, so any
 * value passed on resume is ignored and the workflow simply continues.
 */
using System.Activities;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    [ToolboxItem(false)]
    public sealed class CheckBrandingSoftwareCode : NativeActivity
    {
        [RequiredArgument]
        public InArgument<Side> FittingSide { get; set; }

        [RequiredArgument]
        public InArgument<string> BookmarkName { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            ICheckBrandingSoftwareCodeNotifier canStartNotifier = context.GetExtension<ICheckBrandingSoftwareCodeNotifier>();
            if (canStartNotifier == null)
                throw new WorkflowExtensionNotExistsException("ICheckBrandingSoftwareCode", "StartFittingWorkflow");

            canStartNotifier.CheckSoftwareBrandingCode(this.BookmarkName.Get(context), this.FittingSide.Get(context));

            // Without a callback, the activity completes as soon as the host resumes this
            // bookmark, and it produces no output.
            context.CreateBookmark(this.BookmarkName.Get(context));
        }

        protected override bool CanInduceIdle { get { return true; } }
    }
}
