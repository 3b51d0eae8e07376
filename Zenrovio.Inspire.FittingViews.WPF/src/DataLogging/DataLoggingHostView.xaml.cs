/*
 * Hosts a caller-supplied content panel inside the view's ContentContainer grid. It also turns
 * show-all and hide-all clicks into changes of a recommendations view model's expanded state.
 * Setting ContentPanel removes the previous panel before adding the new one, so the container
 * holds at most one panel set through this property.
 */
using System.Windows;
using System.Windows.Controls;


namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{


    /// <summary>
    /// Interaction logic for DataLoggingHostView.xaml
    /// </summary>
    public partial class DataLoggingHostView : UserControl
    {
        private ContentControl _ContentPanel;
        public DataLoggingHostView()
        {
            InitializeComponent();
        }

        public ContentControl ContentPanel
        {
            get { return this._ContentPanel; }
            set
            {
                // Removing the old panel first keeps it from staying in the grid alongside its
                // replacement; assigning null only clears it.
                if (this._ContentPanel != null)
                {
                    ContentContainer.Children.Remove(this._ContentPanel);
                }

                this._ContentPanel = value;

                if (this._ContentPanel != null)
                {
                    // The panel is anchored at the top-left cell and spans two rows and two
                    // columns.
                    Grid.SetRow(this._ContentPanel, 0);
                    Grid.SetColumn(this._ContentPanel, 0);
                    Grid.SetRowSpan(this._ContentPanel, 2);
                    Grid.SetColumnSpan(this._ContentPanel, 2);

                    // NaN is WPF's Auto size, which clears any fixed size so the panel sizes to
                    // its grid area.
                    this._ContentPanel.Width = double.NaN;
                    this._ContentPanel.Height = double.NaN;

                    ContentContainer.Children.Add(this._ContentPanel);
                }
            }
        }

        private void ShowAll_Click(object sender, RoutedEventArgs e)
        {
            SetRecommendationsExpandedFromTextBlock(sender, true);
        }

        private void HideAll_Click(object sender, RoutedEventArgs e)
        {
            SetRecommendationsExpandedFromTextBlock(sender, false);
        }

        /// <summary>
        /// The clicked element's DataContext must be a RecommendationsViewModel. If the sender is
        /// not a FrameworkElement or the context is another type, the click is ignored.
        /// </summary>
        private void SetRecommendationsExpandedFromTextBlock(object sender, bool value)
        {
            FrameworkElement content = sender as FrameworkElement;
            if (content == null) { return; }

            RecommendationsViewModel viewModel = content.DataContext as RecommendationsViewModel;
            if (viewModel == null) { return; }

            viewModel.IsExpanded = value;
        }
    }
}
