/*
 * Code-behind for the acoustic analyzer details host. The ContentPanel setter places a
 * caller-supplied ContentControl into the ContentContainer grid so that it fills the grid. The
 * go-live toggle reports its checked state to data tracking.
 */
using Zenrovio.DataTracking;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using Zenrovio.Inspire.FittingViews.WPF.Memories;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    public partial class AcousticAnalyzerDetailsHostView
    {
        private ContentControl _ContentPanel;

        public AcousticAnalyzerDetailsHostView()
        {
            InitializeComponent();
        }

        public ContentControl ContentPanel
        {
            get => _ContentPanel;
            set
            {
                // Remove the previous panel first so that a new one replaces it instead of
                // stacking on top of it. Setting null only clears the grid.
                if (_ContentPanel != null)
                {
                    ContentContainer.Children.Remove(_ContentPanel);
                }

                _ContentPanel = value;

                if (_ContentPanel != null)
                {
                    // The panel starts at the top-left cell and spans two rows and two columns, so
                    // it covers the whole container grid.
                    Grid.SetRow(_ContentPanel, 0);
                    Grid.SetColumn(_ContentPanel, 0);
                    Grid.SetRowSpan(_ContentPanel, 2);
                    Grid.SetColumnSpan(_ContentPanel, 2);

                    // NaN means automatic size, so any fixed width or height the panel had is
                    // dropped and it stretches to fill its cells.
                    _ContentPanel.Width = double.NaN;
                    _ContentPanel.Height = double.NaN;

                    ContentContainer.Children.Add(_ContentPanel);
                }
            }
        }

        private void GoLiveButton_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is ToggleButton button))
            {
                return;
            }

            // An indeterminate toggle, where IsChecked is null, is reported as not checked.
            TrackData.TrackGoLiveClicked(button.IsChecked ?? false);
        }
    }
}
