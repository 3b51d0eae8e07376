/*
 * Raises a wireless pairing-conflict check through a required notifier and pauses on a bookmark
 * until the host replies. It then turns the user's answer into a bool result and an updated view
 * type. In update mode it asks the notifier for a binaural update instead and waits on a bookmark
 * with no callback. In that case neither the result nor ViewType is written. The two paths differ
 * only in which notifier call is made and whether the resume value is read.
 */
using System.Activities;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class CheckForWirelessPairingConflicts : NativeActivity<bool>
    {
        public InArgument<Zenrovio.Hia.Audiology.Side> FittingSide { get; set; }
        public InArgument<string> BookmarkName { get; set; }
        public InArgument<bool> AddingNewInstrument { get; set; }
        public InArgument<bool> Updating { get; set; }
        public InArgument<Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.FittingType> FittingType { get; set; }
        public InOutArgument<Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.NavigateViewType> ViewType { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            ICheckForWirelessPairingConflictsNotifier notifier = context.GetExtension<ICheckForWirelessPairingConflictsNotifier>();
            if (notifier == null)
            {
                throw new WorkflowExtensionNotExistsException("ICheckForWirelessPairingConflictsNotifier", "StartFittingWorkflow");
            }

            // In the update path the requested FittingSide and AddingNewInstrument are not used:
            // the side is fixed to Binaural and the flag to false.
            if (Updating.Get(context))
            {
                notifier.UpdateWirelessPairingConflicts(BookmarkName.Get(context), Zenrovio.Hia.Audiology.Side.Binaural, false);
                // There is no callback, so any value the host resumes with is dropped, and Result
                // and ViewType keep whatever they held before.
                context.CreateBookmark(BookmarkName.Get(context));
                return;
            }

            notifier.CheckForWirelessPairingConflicts(BookmarkName.Get(context),
                                                      FittingSide.Get(context),
                                                      AddingNewInstrument.Get(context));

            context.CreateBookmark(BookmarkName.Get(context), Resumed);
        }

        /// <summary>
        /// The host must resume with a boxed bool, the user's answer; any other type fails the
        /// cast. A true answer leaves Result and ViewType untouched.
        /// </summary>
        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
            bool userSelectedOk = (bool)value;
            FittingType fittingType = FittingType.Get(context);
            if (!userSelectedOk)
            {
                bool addingNew = AddingNewInstrument.Get(context);
                // A refusal is tolerated when an existing session can carry on. Example: the
                // answer is false and AddingNewInstrument is true, so Result becomes true and
                // ViewType becomes None. If the answer is false, AddingNewInstrument is false and
                // the fitting type is some other value, the code sets Cancel and throws.
                if (addingNew || fittingType == Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.FittingType.FitWithCurrentView || fittingType == Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.FittingType.SessionConnectWithOpenSession)
                {
                    Result.Set(context, true);//Returned false from dialog prompt and adding an instrument to existing session
                    ViewType.Set(context, NavigateViewType.None);
                    return;
                }
                else
                {
                    // ViewType is set to Cancel before the throw so the caller can read why the
                    // workflow stopped.
                    ViewType.Set(context, NavigateViewType.Cancel);
                    throw new WorkflowCancelException();
                }
            }
        }

        protected override bool CanInduceIdle
        {
            get { return true; }
        }
    }
}
