namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
  using Zenrovio.Inspire.FittingViews.WPF.Graphing;

  /// <summary>
  /// Interaction logic for AutomatedTestingControls.xaml
  /// </summary>
  public partial class AutomatedTestingControls : GraphItemsPanel
  {

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="AutomatedTestingControls"/> class.
    /// </summary>
    public AutomatedTestingControls()
    {
      // This GraphItemsPanel has no code-behind logic, and its XAML declares no child elements.
      InitializeComponent();
    }

    #endregion
  }
}
