/*
 * Lays out the real-ear view. A top panel can be swapped into row 0 of ContentContainer, two
 * WinForms graph hosts are stored in the graphs panel's left and right content controls, and
 * button clicks open the option popups. BottomContentBackground is a dependency property with a
 * light gray default, so XAML can bind or style it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Media;
using System.Windows.Threading;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar;
/// <summary>
///     Interaction logic for AdvancedRealEarView.xaml
/// </summary>
public partial class AdvancedRealEarView : UserControl
{
    #region Private Member Veriables

    /// <summary>
    /// Remembers which child the setter last added to ContentContainer, so that child can be
    /// removed on the next assignment.
    /// </summary>
    private ContentControl _TopContentPanel;

    #endregion
    #region DependencyProperties
    /// <summary>
    /// The light gray default applies until XAML or code sets another brush.
    /// </summary>
    public static readonly DependencyProperty BottomContentBackgroundProperty = DependencyProperty.Register(nameof(BottomContentBackground), typeof(Brush), typeof(AdvancedRealEarView), new UIPropertyMetadata(Brushes.LightGray));

    public Brush BottomContentBackground
    {
        get => (Brush)GetValue(BottomContentBackgroundProperty);
        set => SetValue(BottomContentBackgroundProperty, value);
    }

    #endregion

    /// <summary>
    ///     Constructor for the class AdvancedRealEarView
    /// </summary>
    public AdvancedRealEarView()
    {
        InitializeComponent();
    }

    #region Properties
    /// <summary>
    /// The top content panel for the view, should be above the image control and horizontally centered.
    /// </summary>
    public ContentControl TopContentPanel
    {
        get => _TopContentPanel;
        set
        {
            // Removing the old panel first keeps at most one top panel in the container. Assigning
            // null only removes the old one.
            if (_TopContentPanel != null)
            {
                ContentContainer.Children.Remove(_TopContentPanel);
            }
            _TopContentPanel = value;
            if (_TopContentPanel != null)
            {
                Grid.SetRow(_TopContentPanel, 0);
                // NaN width and height let WPF size the panel from its content and row instead of
                // keeping a fixed size it arrived with.
                _TopContentPanel.Width = double.NaN;
                _TopContentPanel.Height = double.NaN;
                _TopContentPanel.Margin = new Thickness(10);
                // The value must not already have a parent, since a WPF element can be the child
                // of only one panel.
                ContentContainer.Children.Add(_TopContentPanel);
            }
        }
    }

    /// <summary>
    /// The WindowsFormsHost for the right ear graph
    /// </summary>
    public WindowsFormsHost RightGraphHost
    {
        // The "as" cast returns null if the content control holds anything other than a
        // WindowsFormsHost.
        get => GraphsPanel.rightGraphContentControl.Content as WindowsFormsHost;

        set => GraphsPanel.rightGraphContentControl.Content = value;
    }
    /// <summary>
    /// The WindowsFormsHost for the left ear graph
    /// </summary>
    public WindowsFormsHost LeftGraphHost
    {
        get => GraphsPanel.leftGraphContentControl.Content as WindowsFormsHost;

        set => GraphsPanel.leftGraphContentControl.Content = value;
    }


    #endregion
    #region UI Event Handlers
    /// <summary>
    /// Both handlers only open their popup; nothing here closes it.
    /// </summary>
    private void btnDisplayOptions_Click(object sender, RoutedEventArgs e) => popupDisplayOptions.IsOpen = true;


    private void btnInputSelectClick(object sender, RoutedEventArgs e) => popupInputSelect.IsOpen = true;
    #endregion
}
