/*
 * Base window for WPF dialogs that applies the application icon and CustomWindow style, binds the
 * Help command, and exposes a Win32 handle so Windows Forms code can use it as an owner. Dialogs
 * open either modally through the main view or non-modally with an owner, and when shown
 * non-modally they are listed in the view's OpenWindows. When DataTrackingKey is set before
 * opening, the open time is recorded and reported as a dialog visit on close.
 */
namespace Zenrovio.Inspire.Main
{
    using Zenrovio.DataTracking;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.MVC;
    using Zenrovio.Shared.Controls.WPF;
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interop;

    // This base class will pull the window icon from the main UI.
    public class WPFDialog : TopMostDialog, System.Windows.Forms.IWin32Window, IWindowOperations, IWPFDialog
    {
        /// <summary>
        /// Set to true by ShowNonModal.
        /// </summary>
        public bool IsUsingModalWrapper = false;

        public WPFDialog()
            : base()
        {
            this.Icon = IconLoader.IconImageSource;

            // TryFindResource returns null when no CustomWindow style is in scope, and the window
            // then keeps its default style.
            Style style = (Style)TryFindResource(typeof(CustomWindow));
            if (style != null)
            {
                this.Style = style;
            }
            // Routes the Help command, by default F1, to dialog-specific help with this window as
            // owner.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, HelpExecutedRoutedEventHandler));
        }

        public void HelpExecutedRoutedEventHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // The cast works because this class implements IWin32Window through Handle.
            InspireHelp.DisplayHelp((System.Windows.Forms.IWin32Window)this, HelpAccessMethod.F1InDialog);
        }

        private DateTime DialogStartTime { get; set; }

        public Object ShowDialog()
        {
            this.IsModal = true;

            // Only tracked dialogs record a start time, so DataTrackingKey must be set before
            // showing or the visit time is not captured.
            if (!String.IsNullOrEmpty(DataTrackingKey))
            {
                DialogStartTime = DateTime.Now;
            }

            // The main view runs the modal display, and its result is returned unchanged.
            var result = InspireController.Instance.View.ShowFormAsModal(this);

            return result;
        }

        public String DataTrackingKey { get; set; }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
        }

        public void ShowNonModal(IDialogOwner dialogOwner)
        {
            this.IsModal = false;

            this.IsUsingModalWrapper = true;

            // The owner passed in must also implement ITopMostDialogOwner, or this cast throws
            // InvalidCastException.
            this.SetOwner((ITopMostDialogOwner)dialogOwner);

            // Added before Show so the window is listed while visible; OnClosed removes it again.
            InspireController.Instance.View.OpenWindows.Add(this);

            if (!String.IsNullOrEmpty(DataTrackingKey))
            {
                DialogStartTime = DateTime.Now;
            }

            Show();
        }

        protected override void OnClosed(EventArgs e)
        {
            // The base close logic runs before the visit is reported and before the window leaves
            // OpenWindows.
            base.OnClosed(e);

            if (!String.IsNullOrEmpty(DataTrackingKey))
            {
                TrackData.DialogVisited(DataTrackingKey, DialogStartTime);
            }

            InspireController.Instance.View.OpenWindows.Remove(this);
        }

        public void PerformClose()
        {
            ForceClose();
        }

        #region IWin32Window implementation
        /// <summary>
        /// WindowInteropHelper gives IntPtr.Zero until the underlying Win32 window has been
        /// created, for example before the dialog is first shown.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                // this method is the one implemented in IWin32Window

                // use this to get the handle of the WPF window
                IntPtr handle = new WindowInteropHelper(this).Handle;

                return handle;
            }
        }
        #endregion IWin32Window implementation
    }
}
