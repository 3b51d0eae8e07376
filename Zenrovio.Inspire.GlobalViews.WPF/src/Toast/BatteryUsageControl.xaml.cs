namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// An enumeration to use for the instrument battery state.
    /// </summary>
    public enum BatteryState
    {
        /// <summary>
        /// Not Applicable
        /// </summary>
        NA,

        /// <summary>
        /// Decent
        /// </summary>
        Decent,

        /// <summary>
        /// Low
        /// </summary>
        Low,

        /// <summary>
        /// Critical
        /// </summary>
        Critical,

        /// <summary>
        /// Indeterminate
        /// </summary>
        Indeterminate
    }

    /// <summary>
    /// Displays the percentage of battery usage for the user.
    /// </summary>
    public partial class BatteryUsageControl : UserControl
    {
        /// <summary>
        /// The battery remaining property for the control.
        /// </summary>
        public static readonly DependencyProperty BatteryRemainingProperty
                              = DependencyProperty.RegisterAttached(
                              "BatteryRemaining", 
                              typeof(int), 
                              typeof(BatteryUsageControl),
                              new UIPropertyMetadata(100));

        /// <summary>
        /// The battery state property for the control.
        /// </summary>
        public static readonly DependencyProperty BatteryStateProperty =
                                DependencyProperty.RegisterAttached(
                                "BatteryState", 
                                typeof(BatteryState), 
                                typeof(BatteryUsageControl),
                                new UIPropertyMetadata(BatteryState.NA));

        /// <summary>
        /// Initializes a new instance of the <see cref="BatteryUsageControl"/> class. 
        /// </summary>
        public BatteryUsageControl()
        {
            // Both properties are registered as attached, so other elements can carry them too;
            // defaults are 100 remaining and state NA.
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the battery remaining property.
        /// </summary>
        public int BatteryRemaining
        {
            get
            {
                // The value is read from the registered property; the getter does not limit it to
                // a 0 to 100 range.
                return (int)GetValue(BatteryRemainingProperty);
            }

            set
            {
                SetValue(BatteryRemainingProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the battery state property.
        /// </summary>
        public BatteryState BatteryState
        {
            get
            {
                return (BatteryState)GetValue(BatteryStateProperty);
            }

            set
            {
                SetValue(BatteryStateProperty, value);
            }
        }
    }
}
