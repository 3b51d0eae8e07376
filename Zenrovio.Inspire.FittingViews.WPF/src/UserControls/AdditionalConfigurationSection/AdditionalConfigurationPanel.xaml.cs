/*
 * WPF UserControl code-behind that adds no logic beyond loading its XAML layout.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.AdditionalConfigurationSection
{
    /// <summary>
    /// Interaction logic for AdditionalConfigurationPanel.xaml
    /// </summary>
    public partial class AdditionalConfigurationPanel : UserControl
    {
        #region Constructor

        public AdditionalConfigurationPanel()
        {
            // Builds the controls declared in the markup.
            InitializeComponent();
        }

        #endregion
    }
}
