using System.Windows.Controls;

namespace Zenrovio.nFusionUpdater.ServiceManager
{
  /// <summary>
  /// This class is a .cs wrapper for the CheckForUpdatesControl.xaml file.
  /// </summary>
  public partial class CheckForUpdatesControl : UserControl
  {
    public CheckForUpdatesControl()
    {
      InitializeComponent();
    }
  }
}
