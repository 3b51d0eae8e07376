namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    using System.Windows;
    using System.Windows.Controls;

    using Zenrovio.Hia.Audiology;

    /// <summary>
    /// Represents a signal strength control.
    /// </summary>
    public partial class WirelessConnectivityControl : UserControl
    {
        /// <summary>
        /// Represents the left/right/singleton side property.
        /// </summary>
        public static readonly DependencyProperty SideProperty = DependencyProperty.Register(
            "Side",
            typeof(Side),
            typeof(WirelessConnectivityControl),
            new FrameworkPropertyMetadata(Side.Left));

        /// <summary>
        /// Represents the signal strength property.
        /// </summary>
        public static readonly DependencyProperty SignalStrengthProperty = DependencyProperty.Register(
            "SignalStrength",
            typeof(int),
            typeof(WirelessConnectivityControl),
            new FrameworkPropertyMetadata(default(int)));

        /// <summary>
        /// Initializes a new instance of the WirelessConnectivityControl class.
        /// </summary>
        public WirelessConnectivityControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets a value indicating the left/right/singleton side.
        /// </summary>
        public Side Side
        {
            // The CLR wrappers only forward to GetValue and SetValue, since WPF bindings set the
            // dependency property directly and skip them.
            get { return (Side)this.GetValue(SideProperty); }
            set { this.SetValue(SideProperty, value); }
        }

        /// <summary>
        /// Gets or sets the signal strength.
        /// </summary>
        public int SignalStrength
        {
            get { return (int)this.GetValue(SignalStrengthProperty); }
            set { this.SetValue(SignalStrengthProperty, value); }
        }
    }
}
