namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
  using System.Windows.Controls;

  /// <summary>
  /// Interaction logic for CrosWatermarkGraph.xaml
  /// </summary>
  public partial class CrosWatermarkGraph : UserControl
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="CrosWatermarkGraph"/> class.
    /// </summary>
    public CrosWatermarkGraph()
    {
      // The watermark graph has no code-behind logic; it only hosts a GraphControl declared in its
      // XAML.
      InitializeComponent();
    }

    #endregion
  }
}
