/*
 * Code-behind for a WPF user control whose constructor only loads the layout defined in its XAML
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.ShippedSettings
{
    /// <summary>
    /// Interaction logic for SetToShipSettingsPanel.xaml
    /// </summary>
    public partial class SetToShipSettingsPanel : UserControl
    {
        #region Constructors
        public SetToShipSettingsPanel()
        {
            InitializeComponent();
        }
        #endregion Constructors
    }
}
