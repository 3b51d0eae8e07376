using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.nFusionUpdater.ServiceManager
{
  /// <summary>
  /// Dialog showing the product, version and client id.
  /// </summary>
  public partial class AboutDialog : CustomWindow, ITopMostDialogOwner
  {
    public AboutDialog()
    {
      InitializeComponent();
    }

    public bool SetAsOwner(TopMostDialog dialog)
    {
      dialog.Owner = this;
      return true;
    }
  }
}
