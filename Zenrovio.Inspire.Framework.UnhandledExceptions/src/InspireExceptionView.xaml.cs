/*
 * Code-behind for the exception control, which switches between a compact and an expanded layout.
 * Setting IsViewExpanded writes three layout dependency properties together: lower section height,
 * its minimum height, and the top-level width. Pressing F12 does not resize anything in place. It
 * sets ToggleExpansionAndRedisplay and calls the host-supplied PerformClose, so the host must
 * check that flag after closing to decide whether to show the view again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

// ReSharper disable CheckNamespace

// ReSharper restore CheckNamespace

namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    /// <summary>
    /// Interaction logic for InspireExceptionView.xaml
    /// </summary>
    public partial class InspireExceptionView : UserControl
    {
        /// <summary>
        /// The default star height of 0 gives the lower section no space, which matches the
        /// collapsed state.
        /// </summary>
        public static readonly DependencyProperty LowerSectionHeightProperty = DependencyProperty.Register(
            nameof(LowerSectionHeight),
            typeof(GridLength),
            typeof(InspireExceptionView),
            new FrameworkPropertyMetadata(new GridLength(0, GridUnitType.Star)));

        public static readonly DependencyProperty LowerSectionMinHeightProperty = DependencyProperty.Register(
            nameof(LowerSectionMinHeight),
            typeof(double),
            typeof(InspireExceptionView),
            new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// The 650 default is the same width the collapsed branch of IsViewExpanded writes.
        /// </summary>
        public static readonly DependencyProperty TopLevelWidthProperty = DependencyProperty.Register(
            nameof(TopLevelWidth),
            typeof(double),
            typeof(InspireExceptionView),
            new FrameworkPropertyMetadata(650.0));

        public bool _isViewExpanded;

        public InspireExceptionView()
        {
            // Assigning here runs the setter, so the three layout properties hold their collapsed
            // values before the XAML is loaded.
            IsViewExpanded = false;
            InitializeComponent();
            Loaded += InspireExceptionWindow_Loaded;
        }

        private void InspireExceptionWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs once the control is loaded, so keyboard focus starts on the OK button.
            OKButton.Focus();
        }

        public Action PerformClose { get; set; }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F12)
            {
                // The flag must be set before PerformClose runs so the closing host can already
                // read it. If no PerformClose is assigned, F12 only sets the flag.
                ToggleExpansionAndRedisplay = true;
                PerformClose?.Invoke();
            }
        }

        public bool ToggleExpansionAndRedisplay { get; set; }

        public GridLength LowerSectionHeight
        {
            get => (GridLength)GetValue(LowerSectionHeightProperty);
            set => SetValue(LowerSectionHeightProperty, value);
        }

        public double LowerSectionMinHeight
        {
            get => (double)GetValue(LowerSectionMinHeightProperty);
            set => SetValue(LowerSectionMinHeightProperty, value);
        }

        public double TopLevelWidth
        {
            get => (double)GetValue(TopLevelWidthProperty);
            set => SetValue(TopLevelWidthProperty, value);
        }

        public bool IsViewExpanded
        {
            get => _isViewExpanded;
            set
            {
                _isViewExpanded = value;
                if (IsViewExpanded)
                {
                    LowerSectionHeight = new GridLength(1.0, GridUnitType.Star);
                    // Expanded mode gives the lower section the remaining space and keeps it at
                    // least 400 tall.
                    LowerSectionMinHeight = 400;
                    // double.NaN is the value WPF width properties treat as Auto.
                    TopLevelWidth = double.NaN;
                }
                else
                {
                    LowerSectionHeight = new GridLength(0, GridUnitType.Star);
                    LowerSectionMinHeight = 0;
                    TopLevelWidth = 650;
                }
            }
        }
    }
}
