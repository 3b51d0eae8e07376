/*
 * Code-behind for a popup control that exposes three dependency properties so its XAML can bind to
 * two binaural adjustment view models and a boolean flag. The properties hold no logic of their
 * own. Values come in through WPF binding or direct setting and are read back through GetValue.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Zenrovio.Inspire.Controls.General.WPF;


namespace Zenrovio.Inspire.FittingViews.WPF.Features
{
    /// <summary>
    /// Interaction logic for FeaturesDirectionalPopup.xaml
    /// </summary>
    public partial class FeaturesDirectionalPopup : UserControl
    {

        public FeaturesDirectionalPopup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered with a null default, so the popup has no switching adjustment until one is
        /// bound or set.
        /// </summary>
        public static readonly DependencyProperty SwitchingAdjustmentProperty =
            DependencyProperty.Register("SwitchingAdjustment", typeof(BinauralOptionAdjustmentCompositeViewModel), typeof(FeaturesDirectionalPopup), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// WPF bindings in XAML read and write the dependency property directly, so any logic added
        /// to this getter or setter would be skipped by them.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel SwitchingAdjustment
        {
            get { return (BinauralOptionAdjustmentCompositeViewModel)GetValue(SwitchingAdjustmentProperty); }
            set { SetValue(SwitchingAdjustmentProperty, value); }
        }

        public static readonly DependencyProperty TimeConstantAdjustmentProperty =
            DependencyProperty.Register("TimeConstantAdjustment", typeof(BinauralOptionAdjustmentCompositeViewModel), typeof(FeaturesDirectionalPopup), new FrameworkPropertyMetadata(null));

        public BinauralOptionAdjustmentCompositeViewModel TimeConstantAdjustment
        {
            get { return (BinauralOptionAdjustmentCompositeViewModel)GetValue(TimeConstantAdjustmentProperty); }
            set { SetValue(TimeConstantAdjustmentProperty, value); }
        }

        /// <summary>
        /// Defaults to false and is independent of TimeConstantAdjustment here, so setting one does
        /// not change the other.
        /// </summary>
        public static readonly DependencyProperty HasTimeConstantAdjustmentProperty =
            DependencyProperty.Register("HasTimeConstantAdjustment", typeof(bool), typeof(FeaturesDirectionalPopup), new FrameworkPropertyMetadata(false));

        public bool HasTimeConstantAdjustment
        {
            get { return (bool)GetValue(HasTimeConstantAdjustmentProperty); }
            set { SetValue(HasTimeConstantAdjustmentProperty, value); }
        }
    }
}
