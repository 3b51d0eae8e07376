namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
  using Zenrovio.Inspire.FittingViews.WPF.Graphing;

  /// <summary>
  /// Interaction logic for CrosTransmitterLabel.xaml
  /// </summary>
  public partial class CrosTransmitterLabel : GraphItemsPanel
  {

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="CrosTransmitterLabel"/> class.
    /// </summary>
    public CrosTransmitterLabel()
    {
      // This GraphItemsPanel adds no code-behind logic, and its XAML declares no child items.
      InitializeComponent();
    }

    #endregion
  }
}
