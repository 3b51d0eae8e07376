/*
 * Shows a binaural confirmation dialog. Show builds the view around a supplied view model, links
 * the two both ways, and passes the view with its caption to whatever delegate the host has put in
 * ShowWpfDialogInInspire. Closing runs the other way: from the view model's Close, through this
 * view's Close, to the PerformClose action that the host sets.
 */
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Windows.Controls;
using System.Windows.Input;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

namespace Zenrovio.Inspire.Controls.General.WPF.BinauralConfirmationDialog
{
    /// <summary>
    /// Interaction logic for BinauralConfirmationView.xaml
    /// </summary>
    public partial class BinauralConfirmationView : UserControl, ICloseableDialog
    {
        public static Func<string, object, object> ShowWpfDialogInInspire
        { get; set; }

        private BinauralConfirmationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// If ShowWpfDialogInInspire is unset, nothing is shown, but the cursor calls still run.
        /// The finally block runs RestoreFromCursor even if the delegate throws.
        /// </summary>
        public static void Show(string caption, BinauralConfirmationViewModel viewModel, string automationID = "")
        {
            BinauralConfirmationView view = new BinauralConfirmationView { DataContext = viewModel };
            viewModel.View = view;
            try
            {
                ApplicationCursorManager.SetCursor(CursorType.WaitCursor);
                Mouse.OverrideCursor = null;
                Mouse.UpdateCursor();
                // send in our new window
                ShowWpfDialogInInspire?.Invoke(caption, view);
            }
            finally
            {
                // restore the cursor back
                ApplicationCursorManager.RestoreFromCursor(CursorType.WaitCursor);
            }
        }

        public Action PerformClose
        {
            get; set;
        }

        /// <summary>
        /// Does nothing until a host assigns PerformClose.
        /// </summary>
        public void Close()
        {
            if (PerformClose != null)
            {
                this.PerformClose();
            }
        }
    }
}
