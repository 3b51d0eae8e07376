/*
 * Builds the options dialog's tabs in a fixed order (users, sync, data) and marks as selected the
 * tab whose Mode matches the requested mode. The OK command only closes the hosting dialog.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Options
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows.Input;
  using Common;
  using Shared.Controls.WPF;

  public class OptionsContainerViewModel : PatientBaseViewModelBase
  {
    public OptionsContainerViewModel(MaintenanceMode mode)
    {
      OkCommand = new DelegateCommand(ExecuteOK);
      Tabs = new List<OptionsViewModelBase>();
      UsersTab = new UsersOptionsViewModel();
      SyncTab = new SyncOptionsViewModel();
      // The data tab is always created in Normal startup mode, so it shows the reconfigure welcome
      // text.
      DataTab = new DataOptionsViewModel(DataOptionsStartupMode.Normal);

      Tabs.Add(UsersTab);
      Tabs.Add(SyncTab);
      Tabs.Add(DataTab);

      // First throws InvalidOperationException if no tab reports the requested mode.
      var startTab = Tabs.First(t => t.Mode == mode);
      startTab.IsSelected = true;
    }

    public ICommand OkCommand { get; private set; }
    public UsersOptionsViewModel UsersTab { get; private set; }
    public SyncOptionsViewModel SyncTab { get; private set; }
    public DataOptionsViewModel DataTab { get; private set; }

    public List<OptionsViewModelBase> Tabs { get; private set; }

    private void ExecuteOK(object parameter)
    {
      Dialog?.Close();
    }
  }
}
