/*
 * Code-behind for a popup listing up to three directionality adjustments: switching, time constant
 * and low-frequency rolloff. Each adjustment comes with a bool dependency property saying whether
 * it is shown. A change callback on each flag adds to the ActiveAdjustments count. The count's
 * setter then decides the two separators from the current values of all three flags. Because
 * separators are decided inside these callbacks, they depend on the order in which the host
 * assigns the flags.
 */
using Zenrovio.Inspire.Controls.General.WPF;
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.NoiseControl
{
    /// <summary>
    /// Interaction logic for NoiseControlDirectionalityPopupView.xaml
    /// </summary>
    public partial class NoiseControlDirectionalityPopupView : UserControl
    {
        public NoiseControlDirectionalityPopupView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Counts flag changes to true; its setter is the only place in this class that decides the
        /// separators.
        /// </summary>
        private int ActiveAdjustments
        {
            get
            {
                return _activeAdjustments;
            }
            set
            {
                // An unchanged count skips separator evaluation, for example when a flag turns
                // false and adds 0.
                if (_activeAdjustments == value) return;
                _activeAdjustments = value;

                // The first separator needs switching plus at least one of the other two sections.
                if (HasSwitchingAdjustment)
                {
                    if (HasTimeConstantAdjustment || HasLowFrequencyRolloffAdjustment)
                    {
                        ShowFirstSeparator = true;
                    }
                }

                // The second separator needs both time constant and low-frequency rolloff.
                if (HasTimeConstantAdjustment && HasLowFrequencyRolloffAdjustment)
                {
                    ShowSecondSeparator = true;
                }
            }
        }

        private int _activeAdjustments;

        #region DependencyProperties
        /// <summary>
        /// The three adjustment view models default to null and have no change callback, so they
        /// affect neither the count nor the separators.
        /// </summary>
        public static readonly DependencyProperty SwitchingAdjustmentProperty =
            DependencyProperty.Register("SwitchingAdjustment", typeof(BinauralOptionAdjustmentCompositeViewModel), typeof(NoiseControlDirectionalityPopupView),
            new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty TimeConstantAdjustmentProperty =
            DependencyProperty.Register("TimeConstantAdjustment", typeof(BinauralOptionAdjustmentCompositeViewModel), typeof(NoiseControlDirectionalityPopupView),
            new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty LowFrequencyRolloffAdjustmentProperty =
            DependencyProperty.Register("LowFrequencyRolloffAdjustment", typeof(BinauralOptionAdjustmentCompositeViewModel), typeof(NoiseControlDirectionalityPopupView),
            new FrameworkPropertyMetadata(null));


        /// <summary>
        /// Defaults are true for switching and false for the other two. WPF calls the change
        /// callback only when the value changes, so assigning true to HasSwitchingAdjustment on a
        /// fresh instance adds nothing to the count.
        /// </summary>
        public static readonly DependencyProperty HasSwitchingAdjustmentProperty =
            DependencyProperty.Register("HasSwitchingAdjustment", typeof(bool), typeof(NoiseControlDirectionalityPopupView),
            new FrameworkPropertyMetadata(true, OnHasSwitchingAdjustmentChanged));

        public static readonly DependencyProperty HasTimeConstantAdjustmentProperty =
            DependencyProperty.Register("HasTimeConstantAdjustment", typeof(bool), typeof(NoiseControlDirectionalityPopupView),
            new FrameworkPropertyMetadata(false, OnHasTimeConstantAdjustmentChanged));

        public static readonly DependencyProperty HasLowFrequencyRolloffAdjustmentProperty =
            DependencyProperty.Register("HasLowFrequencyRolloffAdjustment", typeof(bool), typeof(NoiseControlDirectionalityPopupView),
            new FrameworkPropertyMetadata(false, OnHasLowFrequencyRolloffAdjustmentChanged));

        /// <summary>
        /// Plain CLR property without change notification; this class only ever sets it to true.
        /// </summary>
        public bool ShowFirstSeparator
        {
            get
            {
                return _showFirstSeparator;
            }
            set
            {
                if (_showFirstSeparator == value) return;

                _showFirstSeparator = value;
            }
        }

        public bool ShowSecondSeparator
        {
            get
            {
                return _showSecondSeparator;
            }
            set
            {
                if (_showSecondSeparator == value) return;
                _showSecondSeparator = value;
            }
        }

        private bool _showFirstSeparator;
        private bool _showSecondSeparator;

        public BinauralOptionAdjustmentCompositeViewModel SwitchingAdjustment { get { return (BinauralOptionAdjustmentCompositeViewModel)GetValue(SwitchingAdjustmentProperty); } set { SetValue(SwitchingAdjustmentProperty, value); } }
        public BinauralOptionAdjustmentCompositeViewModel TimeConstantAdjustment { get { return (BinauralOptionAdjustmentCompositeViewModel)GetValue(TimeConstantAdjustmentProperty); } set { SetValue(TimeConstantAdjustmentProperty, value); } }
        public BinauralOptionAdjustmentCompositeViewModel LowFrequencyRolloffAdjustment { get { return (BinauralOptionAdjustmentCompositeViewModel)GetValue(LowFrequencyRolloffAdjustmentProperty); } set { SetValue(LowFrequencyRolloffAdjustmentProperty, value); } }

        public bool HasSwitchingAdjustment { get { return (bool)GetValue(HasSwitchingAdjustmentProperty); } set { SetValue(HasSwitchingAdjustmentProperty, value); } }

        private static void OnHasSwitchingAdjustmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NoiseControlDirectionalityPopupView)d).OnHasSwitchingAdjustmentChanged(e);
        }

        /// <summary>
        /// Adds 1 when the new value is true and 0 when false, so the count never goes down.
        /// </summary>
        protected virtual void OnHasSwitchingAdjustmentChanged(DependencyPropertyChangedEventArgs e)
        {
            ActiveAdjustments += ((bool)e.NewValue ? 1 : 0);
        }


        public bool HasTimeConstantAdjustment { get { return (bool)GetValue(HasTimeConstantAdjustmentProperty); } set { SetValue(HasTimeConstantAdjustmentProperty, value); } }

        private static void OnHasTimeConstantAdjustmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NoiseControlDirectionalityPopupView)d).OnHasTimeConstantAdjustmentChanged(e);
        }

        /// <summary>
        /// Example with time constant and rolloff true: setting time constant takes the count from
        /// 0 to 1. Switching is still at its default of true, so ShowFirstSeparator becomes true.
        /// Setting rolloff then takes the count to 2, and ShowSecondSeparator becomes true.
        /// </summary>
        protected virtual void OnHasTimeConstantAdjustmentChanged(DependencyPropertyChangedEventArgs e)
        {
            ActiveAdjustments += ((bool)e.NewValue ? 1 : 0);
        }


        public bool HasLowFrequencyRolloffAdjustment { get { return (bool)GetValue(HasLowFrequencyRolloffAdjustmentProperty); } set { SetValue(HasLowFrequencyRolloffAdjustmentProperty, value); } }

        private static void OnHasLowFrequencyRolloffAdjustmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NoiseControlDirectionalityPopupView)d).OnHasLowFrequencyRolloffAdjustmentChanged(e);
        }

        protected virtual void OnHasLowFrequencyRolloffAdjustmentChanged(DependencyPropertyChangedEventArgs e)
        {
            ActiveAdjustments += ((bool)e.NewValue ? 1 : 0);
        }
        #endregion
    }
}
