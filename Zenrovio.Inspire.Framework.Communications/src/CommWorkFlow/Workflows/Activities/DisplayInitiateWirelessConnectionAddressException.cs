using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
using System.Activities;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    /// <summary>
    /// Shows the address error for one side and pauses until the user answers. The answer becomes
    /// the DialogResult Result.
    /// </summary>
    public sealed class DisplayInitiateWirelessConnectionAddressException : NativeActivity<DialogResult>
    {
        /// <summary>
        /// Get or sets the bookmark name
        /// </summary>
        public InArgument<string> BookmarkName { get; set; }

        /// <summary>
        /// Get or sets the side.
        /// </summary>
        public InArgument<Side> Side { get; set; }

        /// <summary>
        /// Get or sets the InitiateWirelessConnectionAddressException object.
        /// </summary>
        public InArgument<InitiateWirelessConnectionAddressException> AddressException { get; set; }

        /// <summary>
        /// Get or sets the ShouldDisplayTerminateFittingDialog property.
        /// </summary>
        public OutArgument<bool> ShouldDisplayTerminateFittingDialog { get; set; }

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
            Side side = Side.Get(context);
            InitiateWirelessConnectionAddressException initiateWirelessConnectionAddressException = AddressException.Get(context);
            IDisplayInitiateWirelessConnectionAddressExceptionNotifier notifier = context.GetExtension<IDisplayInitiateWirelessConnectionAddressExceptionNotifier>();

            if (notifier != null)
            {
                // The terminate-fitting dialog is always suppressed here. Per the comment below,
                // another handler shows it.
                notifier.DisplayInitiateWirelessConnectionAddressException(bookmarkName, side, initiateWirelessConnectionAddressException);
                // OnLiveLinkConnectionDisconnect handles showing the exterminate exception dialog
                ShouldDisplayTerminateFittingDialog.Set(context, false);
            }
            else
            {
                throw new WorkflowExtensionNotExistsException("IDisplayInitiateWirelessConnectionAddressExceptionNotifier", "InstrumentConnectionStatusWorkflow");
            }

            // The side is appended to the bookmark name, so left and right dialogs can be pending
            // at once without a name clash. The host must resume using the same combined name.
            context.CreateBookmark(bookmarkName + side, Resumed);
        }

        /// <summary>
        /// Handles the resume event and sets the result
        /// </summary>
        /// <param name="context">The native activity context</param>
        /// <param name="bookmark">The bookmark pause point</param>
        /// <param name="value">The bookmark value</param>
        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
            // The resume value must be a boxed DialogResult, otherwise this cast throws.
            DialogResult result = (DialogResult)value;
            Result.Set(context, result);
        }
    }
}
