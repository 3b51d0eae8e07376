/*
 * Hosts a WPF user control in a reusable window and runs a one-shot callback when the user closes
 * or minimizes it. Closing only hides the window. The window can also be set as the owner of a
 * TopMostDialog.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.nFusionUpdater.Common;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.nFusionUpdater.ServiceManager
{
    public partial class UpdaterWindow : CustomWindow, ITopMostDialogOwner
    {
        private Action _closeOrMinimizeAction;

        public UpdaterWindow()
        {
            InitializeComponent();
            Title = UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.ProductDescription);
        }

        public void ShowControl(UserControl wpfUpdaterControl, Action closeOrMinimizeAction)
        {
            // Clearing first leaves exactly one hosted control after the add.
            wpfGrid.Children.Clear();
            wpfGrid.Children.Add(wpfUpdaterControl);
            _closeOrMinimizeAction = closeOrMinimizeAction;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Cancelling the close keeps the window alive so a later ShowControl can reuse it; the
            // window is hidden instead.
            e.Cancel = true;

            if (_closeOrMinimizeAction != null)
            {
                _closeOrMinimizeAction();
                // Cleared after the call so a later close or minimize does not run the callback
                // again until ShowControl supplies a new one.
                _closeOrMinimizeAction = null;
            }

            Hide();
        }

        protected override void OnStateChanged(EventArgs e)
        {
            switch (WindowState)
            {
                case WindowState.Minimized:
                {
                    if (_closeOrMinimizeAction != null)
                    {
                        _closeOrMinimizeAction();
                        _closeOrMinimizeAction = null;
                    }
                    break;
                }
                case WindowState.Normal:
                case WindowState.Maximized:
                default:
                {
                    break;
                }
            }

            base.OnStateChanged(e);
        }

        public bool SetAsOwner(TopMostDialog dialog)
        {
            dialog.Owner = this;
            // Always reports success after taking ownership.
            return true;
        }
    }
}
