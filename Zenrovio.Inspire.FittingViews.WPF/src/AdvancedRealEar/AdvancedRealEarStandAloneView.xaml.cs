using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar;

/// <summary>
/// Interaction logic for AdvancedRealEarStandAloneView.xaml
/// </summary>
public partial class AdvancedRealEarStandAloneView : UserControl
{
    #region Constructor

    public AdvancedRealEarStandAloneView()
    {
        // The graph host properties forward to advancedRealEarPanel, which exists only after this
        // call.
        InitializeComponent();
    }
    #endregion Constructor

    #region Methods

    /// <summary>
    /// The WindowsFormsHost for the right ear graph
    /// </summary>
    public WindowsFormsHost RightGraphHost
    {
        // Both ears pass through to the inner view, so its content-control rules apply here too.
        get => advancedRealEarPanel.RightGraphHost;

        set => advancedRealEarPanel.RightGraphHost = value;
    }

    /// <summary>
    /// The WindowsFormsHost for the left ear graph
    /// </summary>
    public WindowsFormsHost LeftGraphHost
    {
        get => advancedRealEarPanel.LeftGraphHost;

        set => advancedRealEarPanel.LeftGraphHost = value;
    }

    #endregion Methods
}
