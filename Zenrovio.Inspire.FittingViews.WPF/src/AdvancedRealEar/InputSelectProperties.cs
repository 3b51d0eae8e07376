/*
 * Builds the soft, average and loud speech input toggles for the real-ear view from translated
 * labels and user preference keys. The soft or loud toggle is then forced off and disabled when
 * its target level preference is zero or below. Pending preference updates are committed at the
 * end of the constructor, after those forced changes.
 */
using System.ComponentModel;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar
{

    public class InputSelectProperties : AdvancedRealEarProperties, INotifyPropertyChanged
    {
        private AdvancedRealEarPropertyInfo _SoftSpeech;
        private AdvancedRealEarPropertyInfo _AverageSpeech;
        private AdvancedRealEarPropertyInfo _LoudSpeech;

        public InputSelectProperties()
        {
            // if soft speech target is zero, you cannot have it turned on
            // if loud speech target is zero, you cannot have it turned on

            TargetAccessUserPreferencesFacade userPrefs = new TargetAccessUserPreferencesFacade();

            _SoftSpeech = CreateProperty(UITranslator.GetString(InspireStringEnums.InspireStringKeys.SOFT), true, true, UserPreference.REALEAR_INPUT_OPTION_SOFT);
            // Average speech is the only toggle created with false as the third argument.
            _AverageSpeech = CreateProperty(UITranslator.GetString(InspireStringEnums.InspireStringKeys.AVERAGE), true, false, UserPreference.AREInputSelectAverageSpeech);
            _LoudSpeech = CreateProperty(UITranslator.GetString(InspireStringEnums.InspireStringKeys.LOUD), true, true, UserPreference.AREInputSelectLoudSpeech);

            // Example: a soft target level of 0 or -5 turns soft speech off and disables it, while
            // 1 leaves it as created. This runs inside the constructor, so a
            // DisplayOptionProperties built afterwards never receives this change as an event.
            if (userPrefs.TargetLevelSoft <= 0)
            {
                _SoftSpeech.IsSelected = false;
                _SoftSpeech.IsEnabled = false;
            }

            if (userPrefs.TargetLevelLoud <= 0)
            {
                _LoudSpeech.IsSelected = false;
                _LoudSpeech.IsEnabled = false;
            }

            // Committing last means that any preference updates queued by the property changes
            // above are included.
            UserPreferencesManagerProxy.Manager.CommitPendingUpdates(true);
        }

        public PropertyInfo SoftSpeech=> _SoftSpeech;
        public PropertyInfo AverageSpeech=> _AverageSpeech;
        public PropertyInfo LoudSpeech=> _LoudSpeech;

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
