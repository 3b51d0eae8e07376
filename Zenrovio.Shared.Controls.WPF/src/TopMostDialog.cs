using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Dialog that puts itself on top of the other windows each time it is activated (unless
    /// SetTopmostOnActivated is off or a third-party window is being shown), can hide its system
    /// menu, and with RequiresForceClose can only be closed through ForceClose. It can own other
    /// top-most dialogs.
    /// </summary>
    public class TopMostDialog : CustomWindow, ITopMostDialogOwner
    {
        private const uint WS_SYSMENU = 0x00080000;

        private bool _isForceClosing;

        public TopMostDialog()
        {
            ShowSystemMenu = true;
            SetTopmostOnActivated = true;
        }

        /// <summary>
        /// Whether the title bar shows the system menu (icon and close button); set it before the
        /// window is shown.
        /// </summary>
        public bool ShowSystemMenu { get; set; }

        /// <summary>
        /// When true, a close that does not come from ForceClose is cancelled.
        /// </summary>
        public bool RequiresForceClose { get; set; }

        /// <summary>
        /// True once the dialog was closed through ForceClose.
        /// </summary>
        public bool WasCloseForced { get; private set; }

        public bool SetTopmostOnActivated { get; set; }

        public void SetModal(bool isModal)
        {
            IsModal = isModal;
        }

        /// <summary>
        /// Asks the owner to take ownership of this dialog; a null owner leaves it unowned.
        /// </summary>
        public bool SetOwner(ITopMostDialogOwner owner)
        {
            return owner != null && owner.SetAsOwner(this);
        }

        public bool SetAsOwner(TopMostDialog dialog)
        {
            dialog.Owner = this;
            return true;
        }

        /// <summary>
        /// Closes the dialog even when RequiresForceClose is set.
        /// </summary>
        public void ForceClose()
        {
            WasCloseForced = true;
            _isForceClosing = true;
            try
            {
                Close();
            }
            finally
            {
                _isForceClosing = false;
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            if (!ShowSystemMenu)
            {
                IntPtr handle = new WindowInteropHelper(this).Handle;
                long style = NativeMethods.GetWindowLongPtr(handle, GWL.STYLE);
                NativeMethods.SetWindowLongPtr(handle, GWL.STYLE, (IntPtr)(style & ~(long)WS_SYSMENU));
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            if (SetTopmostOnActivated)
            {
                Topmost = !CustomWindowModalStateManager.Instance.IsThirdPartyWindowShowing;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (RequiresForceClose && !_isForceClosing)
            {
                e.Cancel = true;
            }

            base.OnClosing(e);
        }
    }
}
