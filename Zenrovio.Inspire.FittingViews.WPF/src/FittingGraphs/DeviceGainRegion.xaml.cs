namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
  using Zenrovio.Inspire.FittingViews.WPF.Graphing;

  /// <summary>
  /// Interaction logic for DeviceGainRegion.xaml
  /// </summary>
  public partial class DeviceGainRegion : GraphItemsPanel
  {

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceGainRegion"/> class.
    /// </summary>
    public DeviceGainRegion()
    {
      // This GraphItemsPanel has no code-behind logic, and its XAML declares no child elements.
      InitializeComponent();
    }
    #endregion
  }
}
