/*
 * Code-behind for a user control whose content comes wholly from its XAML; construction only loads
 * that markup.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
  using System.Windows.Controls;

  /// <summary>
  /// Interaction logic for CautionRegion.xaml
  /// </summary>
  public partial class CautionRegion : UserControl
  {
    #region Constructors

    public CautionRegion()
    {
      InitializeComponent();
    }

    #endregion
  }
}
