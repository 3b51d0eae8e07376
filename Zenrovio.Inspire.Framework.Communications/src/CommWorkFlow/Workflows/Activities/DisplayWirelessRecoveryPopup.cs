using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
using System.Activities;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    /// <summary>
    /// The DisplayWirelessRecoveryPopup activity is used to pause the InstrumentConnectionStatus WorkFlow and display the
    /// wireless recovery popup whenever a wireless instrument is disconnected. 
    /// </summary>
    public sealed class DisplayWirelessRecoveryPopup : NativeActivity<DialogResult>
    {
        /// <summary>
        /// Get or sets the bookmark name
        /// </summary>
        public InArgument<string> BookmarkName { get; set; }

        /// <summary>
        /// Get or sets the recovery side.
        /// </summary>
        public InArgument<Side> RecoverySide { get; set; }

        /// <summary>
        /// Get or sets IsInitialRecovery flag.
        /// </summary>
        public InArgument<bool> IsInitialRecovery { get; set; }

        /// <summary>
        /// When implemented by a derived class, this property indicates whether the activity will induce the idle state when it executes.
        /// </summary>
        protected override bool CanInduceIdle { get { return true; } }

        /// <summary>
        /// Executes the activity.
        /// </summary>
        /// <param name="context">The current <see cref="T:System.Activities.NativeActivityContext" />.</param>
        protected override void Execute(NativeActivityContext context)
        {
            string bookmarkName = BookmarkName.Get(context);
            Side recoverySide = RecoverySide.Get(context);
            bool isInitialRecovery = IsInitialRecovery.Get(context);
            IDisplayWirelessRecoveryPopupNotifier notifier = context.GetExtension<IDisplayWirelessRecoveryPopupNotifier>();

            if (notifier != null)
            {
                // The initial-recovery flag is passed through so the host can tell a first
                // recovery attempt from a repeated one.
                notifier.DisplayWirelessRecoveryPopup(bookmarkName, recoverySide, isInitialRecovery);
            }
            else
            {
                throw new WorkflowExtensionNotExistsException("IDisplayWirelessRecoveryPopupNotifier", "InstrumentConnectionStatusWorkflow");
            }

            // The side suffix lets separate bookmarks for the left and right recovery popups
            // coexist. The host must resume with name plus side.
            context.CreateBookmark(bookmarkName + recoverySide, Resumed);
        }

        /// <summary>
        /// Handles the resume event and sets the result
        /// </summary>
        /// <param name="context">The native activity context</param>
        /// <param name="bookmark">The bookmark pause point</param>
        /// <param name="value">The bookmark value</param>
        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
            // The resume value must be a boxed DialogResult.
            DialogResult result = (DialogResult)value;
            Result.Set(context, result);
        }
    }
}
