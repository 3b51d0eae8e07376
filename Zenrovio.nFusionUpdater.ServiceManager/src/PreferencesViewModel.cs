using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.nFusionUpdater.Common;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.nFusionUpdater.ServiceManager
{
  /// <summary>
  /// This class contains the commmand and list objects used by the preferences dialog.
  /// Also contains various properties that convert the internal representation of 
  /// various preference values to strings that can be viewed against.
  /// </summary>
  public class PreferencesViewModel : PropertyChangedViewModel
  {
    private readonly IUpdaterServiceUIController _updaterService;
    private readonly Action _closeAction;
    private readonly ITopMostDialogOwner _topMostDialogOwner;
    private readonly Preferences _preferences;
    
    public ICommand OkCommand { get; private set; }

    public ICommand CancelCommand { get; private set; }

    public ICommand ApplyCommand { get; private set; }

    public BasicTabViewModel BasicTabViewModel { get; private set; }

    public List<TabViewModelBase> Tabs { get; private set; }

    public string Title
    {
      get
      {
        return string.Format(CultureInfo.CurrentCulture,
            UpdaterTranslator.GetString(UpdaterStringKeys.Preference_Title), UpdaterTranslator.GetString(UpdaterStringKeys.Preference_Tool_Name));
      }
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public PreferencesViewModel(IUpdaterServiceUIController updaterService,
        IProxyCredentialsManager proxyCredentialsManager,
        Action closeAction, ITopMostDialogOwner topMostDialogOwner)
    {
      _updaterService = updaterService;
      _closeAction = closeAction;
      _topMostDialogOwner = topMostDialogOwner;
      // All tabs edit this single preferences instance, and the commit sends that same object
      // back.
      _preferences = _updaterService.GetPreferences();

      OkCommand = new DelegateCommand(ExecuteOK);
      CancelCommand = new DelegateCommand(ExecuteCancel);
      ApplyCommand = new DelegateCommand(ExecuteApply);

      CreateChildTabs(proxyCredentialsManager);

      // Selects the first tab so the dialog opens with some content showing.
      BasicTabViewModel.IsSelected = true;

      // Runs after the tabs are built, so any dirty flags raised while they load their values are
      // cleared.
      ClearDirtyFlag();
    }

    private void CreateChildTabs(IProxyCredentialsManager proxyCredentialsManager)
    {      
      BasicTabViewModel = new BasicTabViewModel(this, _preferences);
      Tabs = new List<TabViewModelBase>
      {
        BasicTabViewModel
      };

    }

    public void ExecuteOK(object parameter)
    {
      bool result = CommitChanges();
      if (result)
      {
        _closeAction();
      }
    }

    private void ExecuteCancel(object parameter)
    {
      _closeAction();
    }

    private void ExecuteApply(object parameter)
    {
      // The result is ignored because CommitChanges only ever returns true.
      CommitChanges();
      ClearDirtyFlag();
    }

    /// <summary>
    /// Gets whether the dialog has been changed and the user should act on it.
    /// </summary>
    public bool IsDirty
    {
      get
      {
        // Tabs must be filled before this runs; CreateChildTabs sets it in the constructor.
        return Tabs.Any(t => t.IsDirty);
      }
    }

    /// <summary>
    /// Called when property changes on a tab's data such that our Dirty flag may have also changed.
    /// </summary>
    public void OnDirtyChanged()
    {
      RaisePropertyChanged(() => IsDirty);
    }

    /// <summary>
    /// Resets the dirty flag for all tabs.
    /// </summary>
    public void ClearDirtyFlag()
    {
      Tabs.ForEach(t => t.IsDirty = false);
    }

    /// <summary>
    /// Commits the changes to the updater service.
    /// </summary>
    private bool CommitChanges()
    {
      // Saved on every commit, even when nothing changed.
      _updaterService.SetPreferences(_preferences);
      // The language lives in Configuration rather than in the preferences, and the user is only
      // told about a restart when it really changes.
      if (Configuration.Language != BasicTabViewModel.SelectedCulture)
      {
        Configuration.Language = BasicTabViewModel.SelectedCulture;
        SimpleCustomWpfMessageBox.Show(string.Format(CultureInfo.CurrentCulture,
            UpdaterTranslator.GetString(UpdaterStringKeys.Update_Language_Information_Message), UpdaterTranslator.GetString(UpdaterStringKeys.Preference_Tool_Name)),
          UpdaterTranslator.GetString(UpdaterStringKeys.Preference_Tool_Name), System.Windows.Forms.MessageBoxButtons.OK,
          CustomMessageBoxIcon.Information, "", _topMostDialogOwner, true);
      }
     
      return true;
    }
  }
}
