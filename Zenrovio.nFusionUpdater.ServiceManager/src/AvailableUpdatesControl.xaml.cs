using System.Windows.Controls;

namespace Zenrovio.nFusionUpdater.ServiceManager
{
  /// <summary>
  /// This class is a .cs wrapper for the AvailableUpdatesControl.xaml file.
  /// </summary>
  public partial class AvailableUpdatesControl : UserControl
  {
    public AvailableUpdatesControl()
    {
      InitializeComponent();
    }
  }
}
