using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Interaction logic for LevelSectionControl.xaml
    /// </summary>
    public partial class LevelSectionControl : UserControl
    {
        /// <summary>
        /// ShowIndicatorSection Dependency Property
        /// </summary>
        public static readonly DependencyProperty ShowIndicatorSectionProperty =
            DependencyProperty.Register("ShowIndicatorSection", typeof(bool), typeof(LevelSectionControl));

        /// <summary>
        /// Gets or sets the ShowIndicatorSection 
        /// </summary>
        public bool ShowIndicatorSection
        {
            // No metadata is given, so the default is false and the indicator section stays off
            // unless it is set.
            get { return (bool)GetValue(ShowIndicatorSectionProperty); }
            set { SetValue(ShowIndicatorSectionProperty, value); }
        }

        /// <summary>
        /// ShowUserControlDescriptionsSection Dependency Property
        /// </summary>
        public static readonly DependencyProperty ShowUserControlDescriptionsSectionProperty =
            DependencyProperty.Register("ShowUserControlDescriptionsSection", typeof(bool), typeof(LevelSectionControl));

        /// <summary>
        /// Gets or sets the ShowUserControlDescriptionsSection 
        /// </summary>
        public bool ShowUserControlDescriptionsSection
        {
            // No metadata is given, so the default is false and this section stays off unless it
            // is set.
            get { return (bool)GetValue(ShowUserControlDescriptionsSectionProperty); }
            set { SetValue(ShowUserControlDescriptionsSectionProperty, value); }
        }

        /// <summary>
        /// Builds the visual tree from the XAML; the two flags only control what the XAML shows.
        /// </summary>
        public LevelSectionControl()
        {
            InitializeComponent();
        }
    }

}
