// The fitting screens' single-option popup (Zenrovio.Inspire.FittingViews.WPF's time-constant, feedback-canceller, noise-control and comfort popups).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// Popup content for one option adjustment: a header, the adjustment's choices laid out in a
    /// row between a left and a right label (the two ends of the range), and an optional footnote.
    /// Choosing a choice selects it on the active side's adjustment.
    /// </summary>
    public class PopupSingleOptionRange : UserControl
    {
        private readonly TextBlock _header = new TextBlock { FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 6) };
        private readonly TextBlock _leftLabel = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 6, 0) };
        private readonly TextBlock _rightLabel = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(6, 0, 0, 0) };
        private readonly TextBlock _footnote = new TextBlock { TextWrapping = TextWrapping.Wrap, FontSize = 10, Margin = new Thickness(0, 6, 0, 0), Visibility = Visibility.Collapsed };
        private readonly ItemsControl _choices = new ItemsControl { VerticalAlignment = VerticalAlignment.Center };
        private BinauralOptionAdjustmentCompositeViewModel _adjustment;

        public PopupSingleOptionRange()
        {
            // Each popup keeps its own radio group, so two open popups never uncheck each other.
            string groupName = "PopupSingleOptionRange" + GetHashCode();
            var button = new FrameworkElementFactory(typeof(RadioButton));
            button.SetValue(RadioButton.GroupNameProperty, groupName);
            button.SetValue(FrameworkElement.MarginProperty, new Thickness(4, 0, 4, 0));
            button.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay });
            button.SetBinding(UIElement.IsEnabledProperty, new Binding("IsEnabled"));
            button.SetBinding(FrameworkElement.ToolTipProperty, new Binding("ToolTip"));
            _choices.ItemTemplate = new DataTemplate { VisualTree = button };
            var row = new FrameworkElementFactory(typeof(StackPanel));
            row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            _choices.ItemsPanel = new ItemsPanelTemplate(row);
            _choices.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("ActiveAdjustment.AvailableChoices"));

            var range = new DockPanel { LastChildFill = false };
            DockPanel.SetDock(_leftLabel, Dock.Left);
            DockPanel.SetDock(_rightLabel, Dock.Right);
            DockPanel.SetDock(_choices, Dock.Left);
            range.Children.Add(_leftLabel);
            range.Children.Add(_rightLabel);
            range.Children.Add(_choices);

            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(_header);
            panel.Children.Add(range);
            panel.Children.Add(_footnote);
            Content = new Border { Child = panel, Background = System.Windows.Media.Brushes.White, BorderBrush = System.Windows.Media.Brushes.Gray, BorderThickness = new Thickness(1) };
        }

        public string HeaderText
        {
            get { return _header.Text; }
            set { _header.Text = value; }
        }

        public string LeftLabelText
        {
            get { return _leftLabel.Text; }
            set { _leftLabel.Text = value; }
        }

        public string RightLabelText
        {
            get { return _rightLabel.Text; }
            set { _rightLabel.Text = value; }
        }

        public string Footnote
        {
            get { return _footnote.Text; }
            set { _footnote.Text = value; }
        }

        public bool ShowFootnote
        {
            get { return _footnote.Visibility == Visibility.Visible; }
            set { _footnote.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// The adjustment whose active side's choices the popup offers.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel Adjustment
        {
            get { return _adjustment; }
            set
            {
                _adjustment = value;
                _choices.DataContext = value;
            }
        }
    }
}
