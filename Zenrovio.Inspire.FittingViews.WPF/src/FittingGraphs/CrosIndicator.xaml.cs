namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
  using System.Windows.Controls;

  /// <summary>
  /// Interaction logic for CrosIndicator.xaml
  /// </summary>
  public partial class CrosIndicator : ContentControl
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="CrosIndicator"/> class.
    /// </summary>
    public CrosIndicator()
    {
      // This ContentControl adds no behaviour; its XAML only names the root and sets no content.
      InitializeComponent();
    }

    #endregion
  }
}
