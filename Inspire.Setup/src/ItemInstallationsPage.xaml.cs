using System;
using System.Windows.Controls;
using Inspire.Setup.ViewModel;

namespace Inspire.Setup
{
    /// <summary>
    /// Lists the queued install items with their state.
    /// </summary>
    public partial class ItemInstallationsPage : Page
    {
        private const int ItemsPerScroll = 8;
        private readonly ItemInstallationPageModel _model;

        public ItemInstallationsPage(ItemInstallationPageModel itemInstallationPageModel)
        {
            InitializeComponent();
            _model = itemInstallationPageModel;
            DataContext = itemInstallationPageModel;
        }

        /// <summary>
        /// Brings the next group of items, starting at the one being installed, into view.
        /// </summary>
        public void ScrollInstallItems()
        {
            var items = _model.Installs.InstallDataList;
            int last = Math.Min(_model.Installs.InstalledCount + ItemsPerScroll - 1, items.Count - 1);
            if (last >= 0)
            {
                InstallItems.ScrollIntoView(items[last]);
            }
        }
    }
}
