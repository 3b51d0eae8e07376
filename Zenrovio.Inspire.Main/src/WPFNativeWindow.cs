/*
 * Adapts a WPFDialog to the INativeWindow contract so it can be shown modally over an owner and
 * can own other windows. While a TopMostDialog or WinForms form it owns is open, any close request
 * on the dialog is cancelled and remembered. When that owned window closes, the remembered request
 * force-closes the dialog. ShowDialog restores a minimized WPF owner, disables the owner window
 * for the duration of the modal call and re-enables it afterwards.
 */
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Runtime.InteropServices;

namespace Zenrovio.Inspire.Main
{	
	
    public class WpfNativeWindow : INativeWindow
	{
        private WPFDialog _Dialog;		
        /// <summary>
        /// Set when a close was cancelled because an owned window was open; it is checked when that
        /// owned window closes.
        /// </summary>
        private bool _WasCloseRequestedWhileOwnedWindowWasOpen;        
        private bool _IsAnOwnedWindowCurrentlyOpen;
        public WpfNativeWindow(WPFDialog dialog)
		{
            _Dialog = dialog;
			// Subscribed here, so this handler runs ahead of any handler added later through this
			// wrapper's Closing event.
			_Dialog.Closing += new System.ComponentModel.CancelEventHandler(_Dialog_Closing);
		}

		void _Dialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
            // Cancelling keeps the dialog alive as owner of the open window; the close is carried
            // out later from window_Closed or form_FormClosed.
            if (_IsAnOwnedWindowCurrentlyOpen)
            {
                e.Cancel = true;
                _WasCloseRequestedWhileOwnedWindowWasOpen = true;
            }
		}

        #region ITopMostDialogOwner Members

		public IntPtr Handle
        {
            get { return _Dialog.Handle; }
        }

		/// <summary>
		/// Property that returns the result of the dialog
		/// </summary>
		public object DialogResult
		{
            get { return _Dialog.DialogResult; }
		}

		/// <summary>
		/// Sets the dialog box into wrapper modal mode.
		/// </summary>
		public bool UsingModalWrapper
		{
			set
			{
                _Dialog.IsUsingModalWrapper = value;
			}
		}

		/// <summary>
		/// Checks if the dialog should show.
		/// </summary>
		public bool ShouldSkipShow
		{
			get
			{
				// Always false, so callers never skip showing this dialog.
				return false;
			}
		}
        #endregion

        #region INativeWindow Members

		[DllImport("user32.dll")]
		static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

		/// <summary>
		/// Show the dialog.
		/// </summary>
        public void ShowDialog(IDialogOwner owner)
        {                        
            if (owner != null)
            {
                // The owner is set before the show call so the dialog opens over that owner.
                _Dialog.SetOwner(owner);          
            }

            try
            {
                if (owner != null && owner.Handle != IntPtr.Zero)
                {//If a child form is open, disable the parent until the modeless dialog closes.

                    // We need to restore a minimized owner before showing a modal dialog to 
                    // prevent the "Tab Search Busy" feature from hanging if you begin searching for tabs, then 
                    // try to open a dialog.
                    var source = System.Windows.Interop.HwndSource.FromHwnd(owner.Handle);

                    //Find the relevent window hosting the owner.
                    var windowsForm = source?.RootVisual as System.Windows.Window;

                    if (windowsForm != null && windowsForm.WindowState == System.Windows.WindowState.Minimized)
                    {
                        // Restore the minimized window
                        BasicLogManager.GetLogger("").Info("Bug 165039. Inspire is minimized and we are trying to show a dialog. Attempting to restore the Inspire window ...");
                        windowsForm.WindowState = System.Windows.WindowState.Normal;
                        BasicLogManager.GetLogger("").Info("Restore succeeded!");
                    }

                    // Disabling the owner blocks its mouse and keyboard input while the dialog's
                    // ShowDialog call is running.
                    EnableWindow(owner.Handle, false);
                }
                _Dialog.ShowDialog();
            }
            finally
            {

                // Runs even if ShowDialog throws, so this call does not leave the owner window
                // disabled.
                if (owner != null && owner.Handle != IntPtr.Zero)
                {
                    EnableWindow(owner.Handle, true);
                }
            }

        }

        public event System.ComponentModel.CancelEventHandler Closing
        {
            add
            {
                // Handlers go straight onto the dialog's event, so they run after _Dialog_Closing
                // and see any Cancel it has set.
                _Dialog.Closing += value;
            }
            remove
            {
                _Dialog.Closing -= value;
            }
        }

        public event EventHandler Closed
        {
            add { _Dialog.Closed += value; }
            remove { _Dialog.Closed -= value; }
        }

        public bool SetAsOwner(TopMostDialog dialog)
        {
            _IsAnOwnedWindowCurrentlyOpen = true;
            dialog.Closed += new EventHandler(window_Closed);
            dialog.Owner = _Dialog;
            // Always reports success; unlike the WinForms wrapper, it does not check for a window
            // handle first.
            return true;
        }

        public void SetAsOwnerOfForm(System.Windows.Forms.Form form)
        {
            _IsAnOwnedWindowCurrentlyOpen = true;
            form.FormClosed += new System.Windows.Forms.FormClosedEventHandler(form_FormClosed);
            // The form is WinForms and the dialog is WPF, so ownership is set through the Win32
            // owner handle instead of an Owner property.
            Win32TopLevelWindowHelpers.SetHwndAsOwner(new System.Runtime.InteropServices.HandleRef(form, form.Handle), 
                                          new System.Runtime.InteropServices.HandleRef(_Dialog, _Dialog.Handle));
        }

        void form_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            _IsAnOwnedWindowCurrentlyOpen = false;
            // Completes the close that was cancelled while the owned window was open.
            if(_WasCloseRequestedWhileOwnedWindowWasOpen)
            {
                _Dialog.ForceClose();
            }
        }

        void window_Closed(object sender, EventArgs e)
        {
            _IsAnOwnedWindowCurrentlyOpen = false;
            if (_WasCloseRequestedWhileOwnedWindowWasOpen)
            {
                _Dialog.ForceClose();
            }
        }

        public void Close()
        {
            _Dialog.Close();
        }

		#endregion

    }//Class
}
