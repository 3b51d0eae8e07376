using System.Windows.Controls;

namespace Zenrovio.nFusionUpdater.ServiceManager
{
  /// <summary>
  /// This class is a .cs wrapper for the LastCheckForUpdatesControl.xaml
  /// </summary>
  public partial class LastCheckForUpdatesControl : UserControl
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public LastCheckForUpdatesControl()
    {
      // Loads the XAML-defined layout for the last-check panel.
      InitializeComponent();
    }
  }
}
