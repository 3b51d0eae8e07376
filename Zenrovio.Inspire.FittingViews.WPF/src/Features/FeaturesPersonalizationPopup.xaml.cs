/*
 * Code-behind for a popup's content control whose close button hides the popup that encloses it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace Zenrovio.Inspire.FittingViews.WPF.Features
{
    /// <summary>
    /// Interaction logic for FeaturesPersonalizationPopup.xaml
    /// </summary>
    public partial class FeaturesPersonalizationPopup : UserControl
    {
        public FeaturesPersonalizationPopup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes by setting IsOpen on the direct parent, so the control must be placed directly
        /// inside a Popup, or the cast throws.
        /// </summary>
        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            ((Popup)Parent).IsOpen = false;
        }
    }
}
