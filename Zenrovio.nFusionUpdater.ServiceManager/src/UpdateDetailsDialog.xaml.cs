using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.nFusionUpdater.ServiceManager
{
  /// <summary>
  /// Dialog listing the downloaded updates with the description or error of the selected one.
  /// </summary>
  public partial class UpdateDetailsDialog : CustomWindow
  {
    public UpdateDetailsDialog()
    {
      InitializeComponent();
    }
  }
}
