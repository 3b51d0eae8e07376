/*
 * Adapts a WinForms Form to INativeWindow, with the same deferred-close rule as the WPF wrapper.
 * While a WPF TopMostDialog or another form it owns is open, closing the form is cancelled and
 * remembered. The owned window's Closed or FormClosed handler then closes the form again.
 * Ownership of a WPF dialog is set through its Win32 handle, and ownership of a form through
 * Form.Owner.
 */
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main
{
    public class WinFormsNativeWindow : INativeWindow
    {
        private readonly Form _Form;

        private bool _WasCloseRequestedWhileOwnedWindowWasOpen;        
        private bool _IsAnOwnedWindowCurrentlyOpen;
        public WinFormsNativeWindow(Form form)
        {            
            _Form = form;
            _Form.FormClosing += _Form_FormClosing;
        }

        private void _Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            if(_IsAnOwnedWindowCurrentlyOpen)
            {
                e.Cancel = true;
                _WasCloseRequestedWhileOwnedWindowWasOpen = true;
            }
        }

        public IntPtr Handle
        {
            get 
            { 
                // Returns zero instead of forcing handle creation when the form has no window
                // handle yet.
                if(_Form != null && _Form.IsHandleCreated)
				{
					return _Form.Handle;
				}
                return IntPtr.Zero;
            }
        }

        #region ITopMostDialogOwner Members

        public bool SetAsOwner(TopMostDialog dialog)
        {
            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(dialog);
            // WindowInteropHelper.Handle is zero until the dialog's window has been created; in
            // that case false is returned and the deferred-close state is left untouched.
            if(helper.Handle != IntPtr.Zero)
            {
                _IsAnOwnedWindowCurrentlyOpen = true;
				dialog.Closed += new EventHandler(windowToBeOwned_Closed);
                return Win32TopLevelWindowHelpers.SetHwndAsOwner(new System.Runtime.InteropServices.HandleRef(dialog, helper.Handle), 
                                                           new System.Runtime.InteropServices.HandleRef(this, Handle));
            }
			
			return false;
        }

		void windowToBeOwned_Closed(object sender, EventArgs e)
		{
            _IsAnOwnedWindowCurrentlyOpen = false;

            // Calling Close again raises FormClosing, which now goes through because the flag was
            // cleared first.
            if(_WasCloseRequestedWhileOwnedWindowWasOpen)
            {
                _Form.Close();
            }
		}

        #endregion

        #region IDialogOwner Members

        public void SetAsOwnerOfForm(Form form)
        {
            _IsAnOwnedWindowCurrentlyOpen = true;
            form.FormClosed += new FormClosedEventHandler(form_FormClosed);
            // Setting Owner keeps the owned form above this form.
            form.Owner = _Form;
        }

        void form_FormClosed(object sender, FormClosedEventArgs e)
        {
            _IsAnOwnedWindowCurrentlyOpen = false;
            if (_WasCloseRequestedWhileOwnedWindowWasOpen)
            {
                _Form.Close();
            }
        }

        public void ShowDialog( IDialogOwner owner )
        {
            _Form.ShowDialog(owner);
        }

        /// <summary>
		/// Sets whether using modal wrapper.
		/// </summary>
		public bool UsingModalWrapper
		{
			set
			{
				if( _Form is ShellFormView )
				{
                    ((ShellFormView)_Form).UsingModalWrapper = true;
				}
			}
		}

		/// <summary>
		/// Checks if should skip show.
		/// </summary>
		public bool ShouldSkipShow
		{
			get
			{
                // Show is skipped for a disposed form, and for a ShellFormView also when that view
                // asks to be skipped.
                var result = _Form.IsDisposed;
				if( _Form is ShellFormView )
				{
					result |= ((ShellFormView)_Form).ShouldSkipShow;
				}

				return result;
			}
		}

		public object DialogResult
		{
			get { return _Form.DialogResult; }
        }
        #endregion

        #region INativeWindow Members


        public event System.ComponentModel.CancelEventHandler Closing
        {
            add { _Form.Closing += value; }
            remove { _Form.Closing -= value;  }
        }

        public event EventHandler Closed
        {
            add { _Form.Closed += value; }
            remove { _Form.Closed -= value; }
        }

        public void Close()
        {
            _Form.Close();
        }

        #endregion
    }
}
