namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
  using System.Windows.Controls;

  /// <summary>
  /// Interaction logic for ExperienceLevelIndicator.xaml
  /// </summary>
  public partial class ExperienceLevelIndicator : Button
  {

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ExperienceLevelIndicator"/> class.
    /// </summary>
    public ExperienceLevelIndicator()
    {
      // This Button subclass adds no code-behind behaviour; its XAML only names the root.
      InitializeComponent();
    }

    #endregion
  }
}
