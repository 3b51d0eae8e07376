/*
 * Code-behind for a banner control that builds its XAML content and lets callers turn its AFI and
 * self-check buttons on or off together.
 */
using System.Windows.Controls;
using System.Windows.Markup;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Features
{
    /// <summary>
    /// Interaction logic for FeaturesBanner.xaml
    /// </summary>
    public partial class FeaturesBanner : UserControl
    {
        public FeaturesBanner()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both buttons always get the same value, so this method cannot enable one without the
        /// other.
        /// </summary>
        public void EnableDisableButtons(bool enabled)
        {
            buttonAFI.IsEnabled = enabled;
            buttonSelfCheck.IsEnabled = enabled;
        }
    }
}
