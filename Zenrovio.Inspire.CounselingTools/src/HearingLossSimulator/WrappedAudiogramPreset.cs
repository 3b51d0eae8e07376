/*
 * Wraps an audiogram preset for display in a WPF list: it copies the preset's data into its own
 * base, adds a normal and a disabled brush taken from a resource dictionary, and adds a bindable
 * IsChecked state. The brushes are looked up once, in the constructor, and never change
 * afterwards, so they raise no change notification. IsChecked is normally driven by Refresh, which
 * receives the currently selected preset type, and it raises PropertyChanged so that bound
 * controls update. If a preset type has no brush mapping, construction fails with an exception.
 */
using Zenrovio.Inspire.Framework.MVC;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Zenrovio.Inspire.CounselingTools.HearingLossSimulator
{
    /// <summary>
    /// Wrapper for the audiogram preset
    /// </summary>
    public class WrappedAudiogramPreset : AudiogramPreset, INotifyPropertyChanged
    {
        /// <summary>
        /// Set only by LookupBrushes during construction.
        /// </summary>
        private Brush _presetBrush;
        private Brush _disabledPresetBrush;
        private bool _isChecked;

        /// <summary>
        /// The base constructor receives the description, audiogram, key and favorite flag from the
        /// given preset, so the wrapper stands in for it. The resources dictionary must contain
        /// both brush keys for the preset's type.
        /// </summary>
        public WrappedAudiogramPreset(AudiogramPreset preset, ResourceDictionary resources) : base(preset.TranslatedDescription, preset.Audiogram, preset.Key, preset.UserFavorite)
        {
            LookupBrushes(preset.Key, resources);
        }

        public Brush PresetBrush
        {
            get { return _presetBrush; }
        }

        public Brush DisabledPresetBrush
        {
            get { return _disabledPresetBrush; }
        }

        /// <summary>
        /// The setter raises PropertyChanged only when the value actually changes, so assigning the
        /// current value again causes no rebinding.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set { if (value != _isChecked) { _isChecked = value; OnNotifyPropertyChanged("IsChecked"); } }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Checks the wrapper only if the given type equals its own Key. Calling this on each
        /// wrapper in a list with the selected type checks the wrappers with that key and unchecks
        /// the rest, and only those whose state changes raise an event.
        /// </summary>
        public void Refresh(AudiogramPresetType preset)
        {
            if (preset == Key)
            {
                IsChecked = true;
            }
            else
            {
                IsChecked = false;
            }
        }

        /// <summary>
        /// The null check covers the case where no handler has subscribed yet.
        /// </summary>
        private void OnNotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Maps each known preset type to a pair of resource keys, one for the normal brush and one
        /// for the disabled brush, and returns as soon as a pair is assigned. The direct cast
        /// throws an InvalidCastException if a resource exists but is not a Brush.
        /// </summary>
        private void LookupBrushes(AudiogramPresetType presetType, ResourceDictionary resources)
        {
            switch (presetType)
            {
                case AudiogramPresetType.GradFlatMild:
                    _presetBrush = (Brush)resources["hls_grad_flat_mild"];
                    _disabledPresetBrush = (Brush)resources["hls_grad_flat_mild_disabled"];
                    return;
                case AudiogramPresetType.GradFlatModerate:
                    _presetBrush = (Brush)resources["hls_grad_flat_moderate"];
                    _disabledPresetBrush = (Brush)resources["hls_grad_flat_moderate_disabled"];
                    return;
                case AudiogramPresetType.GradFlatSevere:
                    _presetBrush = (Brush)resources["hls_grad_flat_severe"];
                    _disabledPresetBrush = (Brush)resources["hls_grad_flat_severe_disabled"];
                    return;
                case AudiogramPresetType.Notched:
                    _presetBrush = (Brush)resources["hls_grad_flat_notched"];
                    _disabledPresetBrush = (Brush)resources["hls_grad_flat_notched_disabled"];
                    return;
                case AudiogramPresetType.Precip1500MildMod:
                    _presetBrush = (Brush)resources["hls__500mild_mod"];
                    _disabledPresetBrush = (Brush)resources["hls__500mild_mod_disabled"];
                    return;
                case AudiogramPresetType.Precip1500ModSev:
                    _presetBrush = (Brush)resources["hls__500mod_severe"];
                    _disabledPresetBrush = (Brush)resources["hls__500mod_severe_disabled"];
                    return;
                case AudiogramPresetType.Precip2000MildMod:
                    _presetBrush = (Brush)resources["hls__000mild_mod"];
                    _disabledPresetBrush = (Brush)resources["hls__000mild_mod_disabled"];
                    return;
                case AudiogramPresetType.Precip2000Severe:
                    _presetBrush = (Brush)resources["hls__000mod_severe"];
                    _disabledPresetBrush = (Brush)resources["hls__000mod_severe_disabled"];
                    return;
                case AudiogramPresetType.RisingMild:
                    _presetBrush = (Brush)resources["hls_grad_rising_mild"];
                    _disabledPresetBrush = (Brush)resources["hls_grad_rising_mild_disabled"];
                    return;
                case AudiogramPresetType.RisingModerate:
                    _presetBrush = (Brush)resources["hls_grad_rising_mod"];
                    _disabledPresetBrush = (Brush)resources["hls_grad_rising_mod_disabled"];
                    return;
                case AudiogramPresetType.RisingSevere:
                    _presetBrush = (Brush)resources["hls_grad_rising_severe"];
                    _disabledPresetBrush = (Brush)resources["hls_grad_rising_severe_disabled"];
                    return;
                case AudiogramPresetType.SteeplySlopingMild:
                    _presetBrush = (Brush)resources["hls_steep_slope_mild"];
                    _disabledPresetBrush = (Brush)resources["hls_steep_slope_mild_disabled"];
                    return;
                case AudiogramPresetType.SteeplySlopingModerate:
                    _presetBrush = (Brush)resources["hls_steep_slope_mod"];
                    _disabledPresetBrush = (Brush)resources["hls_steep_slope_mod_disabled"];
                    return;
                case AudiogramPresetType.SteeplySlopingSevere:
                    _presetBrush = (Brush)resources["hls_steep_slope_severe"];
                    _disabledPresetBrush = (Brush)resources["hls_steep_slope_severe_disabled"];
                    return;
                case AudiogramPresetType.CookieBite:
                    _presetBrush = (Brush)resources["hls_cookiebite"];
                    _disabledPresetBrush = (Brush)resources["hls_cookiebite_disabled"];
                    return;
                // Any preset type that is not listed above throws here, which makes the wrapper's
                // constructor fail.
                default:
                    throw new Exception("No brush for audiogram preset type");
            }
        }
    }
}
