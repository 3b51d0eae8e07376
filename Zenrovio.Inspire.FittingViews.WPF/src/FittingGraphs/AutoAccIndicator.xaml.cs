namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
  using System.Windows.Controls;

  /// <summary>
  /// Interaction logic for AutoAccIndicator.xaml
  /// </summary>
  public partial class AutoAccIndicator : Button
  {

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="AutoAccIndicator"/> class.
    /// </summary>
    public AutoAccIndicator()
    {
      // This is a Button subclass with no added behaviour; its content comes only from its XAML.
      InitializeComponent();
    }

    #endregion
  }
}
