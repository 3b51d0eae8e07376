/*
 * Code-behind for a graph items panel whose visual content comes entirely from its XAML markup,
 * loaded at construction.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
  /// <summary>
  /// Interaction logic for AudiometerElements.xaml
  /// </summary>
  public partial class AudiometerElements : Zenrovio.Inspire.FittingViews.WPF.Graphing.GraphItemsPanel
  {

    #region Constructors

    public AudiometerElements()
    {
      InitializeComponent();
    }

    #endregion
  }
}
