/*
 * Hands the fitting side, the fitting type, the new-instrument flag and three session objects to
 * the ICheckForAudiogramConflictNotifier extension, then idles on a named bookmark. When the host
 * resumes it, the resume value becomes the activity's object result. A null value ends the
 * start-fitting flow with a StartFittingCancelException.
 */
using System;
using System.Activities;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    [ToolboxItem(false)]
    public sealed class CheckForAudiogramConflict : NativeActivity<object>
    {
        [RequiredArgument]
        public InArgument<Side> FittingSide { get; set; }

        [RequiredArgument]
        public InArgument<string> BookmarkName { get; set; }

        [RequiredArgument]
        public InArgument<FittingType> Type { get; set; }

        [RequiredArgument]
        public InArgument<bool> AddingNewInstrument { get; set; }

        /// <summary>
        /// The session and instrument inputs are typed as object and are passed to the notifier as
        /// they are. How they are interpreted is up to the notifier.
        /// </summary>
        [RequiredArgument]
        public InArgument<object> SelectedSession { get; set; }

        [RequiredArgument]
        public InArgument<object> RightSessionInstrument { get; set; }

        [RequiredArgument]
        public InArgument<object> LeftSessionInstrument { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            ICheckForAudiogramConflictNotifier canStartNotifier = context.GetExtension<ICheckForAudiogramConflictNotifier>();
            if (canStartNotifier == null)
                throw new WorkflowExtensionNotExistsException("ICheckForAudiogramConflictNotifier", "StartFittingWorkflow");

            canStartNotifier.CheckForAudiogramConflict(this.BookmarkName.Get(context), this.FittingSide.Get(context), this.Type.Get(context), this.AddingNewInstrument.Get(context), this.SelectedSession.Get(context), this.RightSessionInstrument.Get(context), this.LeftSessionInstrument.Get(context));

            context.CreateBookmark(this.BookmarkName.Get(context), this.Resumed);
        }

        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
            // Result is assigned before the null check. A null resume therefore stores null in
            // Result just before the exception is thrown.
            this.Result.Set(context, value);

            if (value == null)
                throw new StartFittingCancelException();
        }

        protected override bool CanInduceIdle { get { return true; } }
    }
}
