using System.Windows;
using Zenrovio.nFusionUpdater.Common;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.nFusionUpdater.ServiceManager
{
  /// <summary>
  /// Dialog for editing the updater preferences.
  /// </summary>
  public partial class PreferencesDialog : CustomWindow, ITopMostDialogOwner
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public PreferencesDialog()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Returning true tells the caller it took ownership, so top-most dialogs open above the
    /// preferences window.
    /// </summary>
    public bool SetAsOwner(TopMostDialog dialog)
    {
      dialog.Owner = this;
      return true;
    }
  }
}
