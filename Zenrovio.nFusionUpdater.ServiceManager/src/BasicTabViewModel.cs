using System.Collections.Generic;
using InspireStringEnums;
using Zenrovio.nFusionUpdater.Common;

namespace Zenrovio.nFusionUpdater.ServiceManager
{
  /// <summary>
  /// The basic preferences tab: the language of the updater's windows, chosen among the language
  /// files installed beside the service manager. It starts on the configured language; choosing
  /// another marks the tab dirty, and PreferencesViewModel stores it when the changes are
  /// committed.
  /// </summary>
  public class BasicTabViewModel : TabViewModelBase
  {
    private string _selectedCulture;

    public BasicTabViewModel(PreferencesViewModel parentViewModel, Preferences preferences)
      : base(parentViewModel, preferences)
    {
      _selectedCulture = Configuration.Language;
    }

    public override string DisplayName
    {
      get { return UpdaterTranslator.GetString(UpdaterStringKeys.Preference_Tool_Name); }
    }

    public List<string> AvailableCultures
    {
      get { return Configuration.AvailableLanguages; }
    }

    public string SelectedCulture
    {
      get { return _selectedCulture; }
      set
      {
        if (_selectedCulture != value)
        {
          _selectedCulture = value;
          RaisePropertyChanged(() => SelectedCulture);
          IsDirty = true;
        }
      }
    }
  }
}
