namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    using System.Windows;
    using System.Windows.Controls;
    using Zenrovio.Shared.Controls.WPF;

    /// <summary>
    /// Wireless recovery popup.
    /// </summary>
    public partial class WirelessRecoveryWindow : PopupWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WirelessRecoveryWindow"/> class.
        /// </summary>
        public WirelessRecoveryWindow()
        {
            InitializeComponent();
            // Both calls are needed, the XAML load first and then the popup setup that PopupWindow
            // provides.
            InitalizePopupWindow();
        }
    }
}
