/*
 * Holds the display option toggles for the real-ear view. Each toggle is created through
 * CreateProperty with a translated label, two true flags and a user preference key. The soft and
 * loud response toggles follow the matching input select speech toggles. When one of those raises
 * PropertyChanged for IsSelected, its value is copied into both IsEnabled and IsSelected of the
 * response toggle. The average response toggle and the other toggles have no such link.
 */
using System.ComponentModel;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar
{
    public class DisplayOptionProperties : AdvancedRealEarProperties, INotifyPropertyChanged
    {
        /// <summary>
        /// Read by the handlers to get the current soft and loud speech state. Subscribing to its
        /// properties makes them hold a reference to this object.
        /// </summary>
        private readonly InputSelectProperties _InputSelectProperties;
        private AdvancedRealEarPropertyInfo _SoftResponse;
        private AdvancedRealEarPropertyInfo _AverageResponse;
        private AdvancedRealEarPropertyInfo _LoudResponse;

        public DisplayOptionProperties(InputSelectProperties inputSelectProperties)
        {
            _InputSelectProperties = inputSelectProperties;
            _SoftResponse = CreateProperty(UITranslator.GetString(InspireStringEnums.InspireStringKeys.SOFT), true, true, UserPreference.AREDisplayOptionsSoftResponse);
            _AverageResponse = CreateProperty(UITranslator.GetString(InspireStringEnums.InspireStringKeys.AVERAGE), true, true, UserPreference.AREDisplayOptionsAverageResponse);
            _LoudResponse = CreateProperty(UITranslator.GetString(InspireStringEnums.InspireStringKeys.LOUD), true, true, UserPreference.AREDisplayOptionsLoudResponse);
            
            Targets = CreateProperty(UITranslator.GetString(InspireStringEnums.InspireStringKeys.TARGETS), true, true, UserPreference.AREDisplayOptionsTargets);
            TargetRegions = CreateProperty(UITranslator.GetString(InspireStringEnums.InspireStringKeys.TARGET_REGION), true, true, UserPreference.AREDisplayOptionsTargetRegions);
            AudiometricThresholds = CreateProperty(UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOMETRIC_THRESHOLDS), true, true, UserPreference.AREDisplayOptionsAudiometricThresholds);
            UnaidedSpeech = CreateProperty(UITranslator.GetString(InspireStringEnums.InspireStringKeys.UNAIDED_SPEECH), true, true, UserPreference.AREDisplayOptionsUnaidedSpeech);

            // No initial sync happens here. The response toggles keep whatever CreateProperty gave
            // them until an IsSelected change arrives.
            _InputSelectProperties.SoftSpeech.PropertyChanged += SoftSpeech_PropertyChanged;
            _InputSelectProperties.LoudSpeech.PropertyChanged += LoudSpeech_PropertyChanged;
        }

        private void LoudSpeech_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any other property of the loud speech toggle are ignored.
            if (e.PropertyName == "IsSelected")
            {
                RefreshFromInputSelect( _LoudResponse, _InputSelectProperties.LoudSpeech);
            }
        }

        private void SoftSpeech_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                RefreshFromInputSelect(_SoftResponse, _InputSelectProperties.SoftSpeech);
            }
        }

        /// <summary>
        /// Deselecting an input toggle both unchecks and disables its response toggle. Reselecting
        /// it re-enables and rechecks the response toggle, so an earlier manual uncheck is not
        /// restored.
        /// </summary>
        private void RefreshFromInputSelect(AdvancedRealEarPropertyInfo displayProp, PropertyInfo inputSelectProp)
        {
            displayProp.IsEnabled = inputSelectProp.IsSelected;
            displayProp.IsSelected = inputSelectProp.IsSelected;
        }

        /// <summary>
        /// Exposed as PropertyInfo, while the fields keep the AdvancedRealEarPropertyInfo type that
        /// the refresh helper takes as its target.
        /// </summary>
        public PropertyInfo SoftResponse=> _SoftResponse;
        public PropertyInfo AverageResponse=> _AverageResponse;
        public PropertyInfo LoudResponse=> _LoudResponse;

        public PropertyInfo Targets { get; private set; }
        public PropertyInfo TargetRegions { get; private set; }
        public PropertyInfo AudiometricThresholds { get; private set; }
        public PropertyInfo UnaidedSpeech { get; private set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
