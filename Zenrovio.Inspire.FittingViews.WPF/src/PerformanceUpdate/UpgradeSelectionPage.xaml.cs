/*
 * Page offering the four upgrade kinds. Each click handler asks the shared
 * PerformanceUpdateViewModel to enter the upgrade screen for one UpgradeType and shows a wait
 * cursor until that call returns. The same view model also serves as the page's data context, so
 * bindings and handlers act on one object.
 */
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate
{
    public partial class EmptyPage : Page
    {
        /// <summary>
        /// Also assigned as DataContext; kept in a field so the handlers can call it without
        /// casting.
        /// </summary>
        PerformanceUpdateViewModel _ViewModel;

        public EmptyPage(PerformanceUpdateViewModel viewModel)
        {
            InitializeComponent();

            _ViewModel = viewModel;
            // Set data context to viewmodel
            this.DataContext = _ViewModel;
        }

        /// <summary>
        /// The finally block restores the wait cursor even if EnterUpgradeScreen throws, and it
        /// names the same cursor type that was set. The other three handlers follow this pattern.
        /// </summary>
        private void Firmware_Click(object sender, RoutedEventArgs e)
        {
            ApplicationCursorManager.SetCursor(CursorType.Wait);
            try
            {
                _ViewModel.EnterUpgradeScreen(UpgradeType.FirmwareUpgrade);
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
            }
        }

        private void FirmwareProduct_Click(object sender, RoutedEventArgs e)
        {
            ApplicationCursorManager.SetCursor(CursorType.Wait);
            try
            {
                _ViewModel.EnterUpgradeScreen(UpgradeType.FirmwareProductUpgrade);
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
            }
        }

        private void Product_Click(object sender, RoutedEventArgs e)
        {
            ApplicationCursorManager.SetCursor(CursorType.Wait);
            try
            {
                _ViewModel.EnterUpgradeScreen(UpgradeType.ProductUpgrade);
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
            }
        }

        private void Tier_Click(object sender, RoutedEventArgs e)
        {
            ApplicationCursorManager.SetCursor(CursorType.Wait);
            try
            {
                _ViewModel.EnterUpgradeScreen(UpgradeType.TierUpgrade);
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
            }
        }
    }
}
