using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar;

/// <summary>
/// Interaction logic for AdvancedRealEarAnimationPanel.xaml
/// </summary>
public partial class AdvancedRealEarAnimationPanel : UserControl
{
    #region Constructor

    /// <summary>
    /// Constructor for creating a new instance of the AdvancedRealEarAnimationPanel class.
    /// </summary>
    public AdvancedRealEarAnimationPanel()
    {
        // InitializeComponent loads the XAML layout and must run before any named element of the
        // panel is used.
        InitializeComponent();
    }
    #endregion Constructor
}
