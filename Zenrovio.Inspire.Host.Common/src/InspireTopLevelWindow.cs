using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Host.Common
{
    /// <summary>
    /// The program's main window, which InspireView holds as its top-level window and which owns
    /// the program's dialogs, popups and Windows Forms.
    /// </summary>
    public class InspireTopLevelWindow : Window, ITopLevelWindow
    {
        public InspireTopLevelWindow()
        {
            Icon = IconLoader.IconImageSource;
        }

        /// <summary>
        /// True once the window has closed.
        /// </summary>
        public bool IsClosed { get; private set; }

        /// <summary>
        /// The window's handle, created on first use so that owners can be set before it is shown.
        /// </summary>
        public IntPtr Handle
        {
            get { return new WindowInteropHelper(this).EnsureHandle(); }
        }

        public bool IsTopLevelWindow
        {
            get { return true; }
        }

        Window ITopLevelWindow.Window
        {
            get { return this; }
        }

        public void ShutDown()
        {
            Close();
        }

        public void FocusOnTopMostWindow()
        {
            TopWindow().Focus();
        }

        public void ActivateTopWindow()
        {
            TopWindow().Activate();
        }

        /// <summary>
        /// The last shown window that this one owns, or this window when it owns none.
        /// </summary>
        private Window TopWindow()
        {
            return OwnedWindows.Cast<Window>().LastOrDefault(w => w.IsVisible) ?? this;
        }

        public void SetAsParentOfVisual(Visual topLevelView)
        {
            Content = topLevelView;
        }

        public void SetAsOwnerOfForm(System.Windows.Forms.Form form)
        {
            Win32TopLevelWindowHelpers.SetHwndAsOwner(new HandleRef(form, form.Handle), new HandleRef(this, Handle));
        }

        public bool SetAsOwner(TopMostDialog dialog)
        {
            dialog.Owner = this;
            return true;
        }

        public bool SetAsOwner(PopupWindow popupWindow)
        {
            popupWindow.Owner = this;
            return true;
        }

        public void SetAsOwnerOfWindow(Window window)
        {
            window.Owner = this;
        }

        /// <summary>
        /// Closing the window shuts the program down as the office system's own close does; the
        /// window stays open when the user cancels or the program can't close yet.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            var closingArgs = new OfficeSystemClosingEventArgs(false, false);
            AppController.Instance.ShutDown(closingArgs);
            e.Cancel = !closingArgs.IsSafeToClose;
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            IsClosed = true;
            InspireController.Instance.Dispose();
            base.OnClosed(e);
        }
    }
}
