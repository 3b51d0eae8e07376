using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts
{
  /// <summary>
  /// The master view of product
  /// </summary>
  public partial class MasterView : UserControl
  {
    /// <summary>
    /// Constructor 
    /// </summary>
    public MasterView()
    {
      // Sets up the XAML-defined content.
      InitializeComponent();
    }
  }
}
