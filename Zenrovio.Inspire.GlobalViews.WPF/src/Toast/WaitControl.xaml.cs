using System;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using System.Diagnostics.CodeAnalysis;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    /// <summary>
    /// Wait control.
    /// </summary>
    public partial class WaitControl : UserControl
    {
        /// <summary>
        /// Wait Text
        /// </summary>
        public static readonly DependencyProperty WaitTextProperty =
            DependencyProperty.Register(
            "WaitText", 
            typeof(string), 
            typeof(WaitControl), 
            new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Show cancel button property
        /// </summary>
        public static readonly DependencyProperty ShowCancelButtonProperty =
            DependencyProperty.Register(
            "ShowCancelButton", 
            typeof(bool), 
            typeof(WaitControl), 
            new UIPropertyMetadata(false));

        /// <summary>
        /// Initializes a new instance of the <see cref="WaitControl"/> class.
        /// </summary>
        public WaitControl()
        {
            // The wait text defaults to an empty string and the cancel button defaults to hidden
            // until a binding or caller sets them.
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the wait text.
        /// </summary>
        public string WaitText
        {
            get
            {
                return (string)GetValue(WaitTextProperty);
            }

            set
            {
                SetValue(WaitTextProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the cancel button is shown.
        /// </summary>
        public bool ShowCancelButton
        {
            get
            {
                return (bool)GetValue(ShowCancelButtonProperty);
            }

            set
            {
                SetValue(ShowCancelButtonProperty, value);
            }
        }

        /// <summary>
        /// Occurs when the cancel button is clicked.
        /// </summary>
        public event EventHandler CancelButtonClicked;

        /// <summary>
        /// Handles the Click event of the Button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // No handler attached means the click does nothing.
            if (CancelButtonClicked != null)
            {
                // Plain CLR event, raised with empty args; it does not bubble through the visual
                // tree like a routed event.
                CancelButtonClicked(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// WaitControlDataContext
    /// </summary>
    public class WaitControlDataContext
    {
        /// <summary>
        /// Gets or sets a value indicating whether in progress
        /// </summary>
        public bool InProgress { get; set; }
    }
}
