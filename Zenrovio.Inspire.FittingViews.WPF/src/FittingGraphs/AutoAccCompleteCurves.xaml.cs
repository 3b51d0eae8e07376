namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
  using Zenrovio.Inspire.FittingViews.WPF.Graphing;

  /// <summary>
  /// Interaction logic for AutoAccCompleteCurves.xaml
  /// </summary>
  public partial class AutoAccCompleteCurves : GraphItemsPanel
  {

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="AutoAccCompleteCurves"/> class.
    /// </summary>
    public AutoAccCompleteCurves()
    {
      // This GraphItemsPanel adds no code-behind logic, and its XAML declares no child items.
      InitializeComponent();
    }

    #endregion
  }
}
