namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    using System.Windows;
    using System.Windows.Controls;
    
    using Primitives = System.Windows.Controls.Primitives;

    /// <summary>
    /// Interaction logic for InformationTabView.xaml
    /// </summary>
    public partial class InformationTabView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InformationTabView" /> class.
        /// </summary>
        public InformationTabView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the Click event of the ToggleButton control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="RoutedEventArgs"/> instance containing the event data.
        /// </param>
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // Clicking a checked toggle button would normally uncheck it. Setting IsChecked back
            // to true makes it behave like a radio button, so the current selection cannot be
            // cleared by clicking it again.
            var button = sender as Primitives.ToggleButton;
            button.IsChecked = true;
        }
    }
}
