using System.Windows;
using System.Windows.Controls;

using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics
{
    /// <summary>
    /// The UI Component of the Wireless Diagnostic Test ViewModel - i.e. the User Interface portion for the Wireless
    /// Diagnostic Test.
    /// </summary>
    public partial class WirelessDiagnosticsTestControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the WirelessDiagnosticsTestControl class.
        /// </summary>
        public WirelessDiagnosticsTestControl()
        {
            InitializeComponent();
        }

        #region Event Handlers

        /// <summary>
        /// Called whenever the user control is unloaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The caution cursor shows while closing; the catch restores it if Close or
                // navigation throws, and the error goes no further.
                ApplicationCursorManager.SetCursor(CursorType.Caution);

                // Close the View model which will cancel any existing tests and end any communications.
                WirelessCommViewModel viewModel = (WirelessCommViewModel)this.DataContext;
                // The DataContext must be a WirelessCommViewModel; any other type throws, and the
                // catch swallows the exception.
                viewModel.Close();

                // When the LQA dialog is taking over, ExecuteLQA navigates to welcome after it
                // closes instead.
                if (!viewModel.EnteringSecondaryCommDialog)
                {
                    AppController.Instance.NavigateToWelcome(false);
                }
                ApplicationCursorManager.RestoreFromCursor(CursorType.Caution);
            }
            catch { ApplicationCursorManager.RestoreFromCursor(CursorType.Caution); }
        }

        #endregion
    }
}
