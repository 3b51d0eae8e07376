using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar;

/// <summary>
/// Interaction logic for AdvancedRealEarGraphsPanel.xaml
/// </summary>
public partial class AdvancedRealEarGraphsPanel : UserControl
{
    #region Constructor
    /// <summary>
    /// Constructor for creating a new instance of the AdvancedRealEarGraphsPanel class.
    /// </summary>
    public AdvancedRealEarGraphsPanel()
    {
        // InitializeComponent must run before the left and right graph content controls are
        // reached through the view.
        InitializeComponent();
    }
    #endregion Constructor
}
