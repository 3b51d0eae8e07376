using Zenrovio.Shared.Controls.WPF;
using Zenrovio.nFusionUpdater.Common;

namespace Zenrovio.nFusionUpdater.ServiceManager
{
  public class TabViewModelBase : PropertyChangedViewModel
  {
    protected PreferencesViewModel _parentViewModel;
    protected Preferences _preferences;

    public TabViewModelBase(PreferencesViewModel parentViewModel, Preferences preferences)
    {
      _parentViewModel = parentViewModel;
      _preferences = preferences;
    }

    private bool _isSelected = false;
    private bool _isDirty = false;
    protected bool _restoringToDefaults = false;

    /// <summary>
    /// Overriden by child classes
    /// </summary>
    public virtual bool ApplyChanges()
    {
      // The base has nothing to apply, so it reports success.
      return true;
    }

    public virtual void RestoreToDefaults()
    {
    }

    public virtual PreferencesTab UserPreferenceType
    {
      // Tabs that don't override this report the Basic tab.
      get { return PreferencesTab.Basic; }
    }

    /// <summary>
    /// Overriden by child classes
    /// </summary>
    public virtual string DisplayName
    {
      get { return "Unknown"; }
    }

    public bool IsSelected
    {
      get
      {
        return _isSelected;
      }
      set
      {
        _isSelected = value;
        RaisePropertyChanged(() => IsSelected);
      }
    }

    /// <summary>
    /// Gets whether the dialog has been changed and the user should act on it.
    /// </summary>
    public bool IsDirty
    {
      get
      {
        return _isDirty;
      }
      set
      {
        // The parent's handler may raise notifications that come back here; without the equality
        // check a repeated set keeps calling the parent.
        if (_isDirty != value) // oddly enough, if I don't check this it will infinite loop
        {
          _isDirty = value;
          RaisePropertyChanged(() => IsDirty);
          _parentViewModel.OnDirtyChanged();
        }
      }
    }
  }
}
