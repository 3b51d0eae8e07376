/*
 * Backs a voice-language picker. It loads the language sets of one product family, sorts them for
 * display, and preselects the choice saved in the general user preferences. The constructor must
 * fill AvailableChoices before it reads the preferences, because that step checks the stored
 * language against the array. A stored value may be either a numeric language ID or a language
 * name, and either way the family's default voice language is used when it is missing or not
 * offered. TextColorBrush takes its colour from the theme or from the pediatric settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument.Indicators;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.VoiceLanguage
{
    /// <summary>
    /// View model for a voice language selector.
    /// </summary>
    public class VoiceLanguagePanelViewModel : PropertyChangedViewModel {
        /// <summary>
        /// Product family used by the parameterless constructor, by the ID lookup of stored
        /// preferences and for the fallback default language.
        /// </summary>
        public const int DefaultProductFamilyID = 635;
        public string[] AvailableChoices { get; set; }

        /// <summary>
        /// Default constructor - no-parameter.
        /// </summary>
        public VoiceLanguagePanelViewModel() 
            : this( DefaultProductFamilyID ) {    
        }

        /// <summary>
        /// Constructor takes product family ID as a parameter
        /// </summary>
        /// <param name="productFamilyID">Product family whose language sets are offered.</param>
        public VoiceLanguagePanelViewModel( int productFamilyID ) {
            this.ShowLabel = true;
            string[] choices = LanguageSets.GetLanguageSets( productFamilyID );
            // Array.Sort works in place, so the choices are listed alphabetically. This must
            // happen before the preference lookup, which checks Contains on AvailableChoices.
            Array.Sort( choices );
            this.AvailableChoices = choices;

            GeneralTabUserPreferencesFacade generalPreferences = new GeneralTabUserPreferencesFacade();
            GetSelectedVoiceLanguageFromPreferences( generalPreferences );
        }

        private bool _showLabel;
        public bool ShowLabel {
            get { return _showLabel; }
            set {
                _showLabel = value;
                // Notifies bindings by passing an expression that names this property.
                base.RaisePropertyChanged<bool>( () => this.ShowLabel );
            }
        }

        public PediatricGroup PediatricGroup { get; set; }
        /// <summary>
        /// Read by TextColorBrush only when PediatricGroup is not None. It is white by default.
        /// </summary>
        public System.Drawing.Color PediatricTextColor { get; set; } = System.Drawing.Color.White;
        public Side CurrentSide { get; set; } = Side.Both;

        public Brush TextColorBrush {
            get {
                System.Drawing.Color color = ColorTheme.GetColor( ThemeColor.PresetOptionTextColor );
                if( this.PediatricGroup != PediatricGroup.None ) {
                    color = this.PediatricTextColor;
                }

                // Copies the System.Drawing colour into a WPF colour channel by channel, keeping
                // alpha. A new brush is built on every read.
                return new SolidColorBrush( System.Windows.Media.Color.FromArgb( color.A, color.R, color.G, color.B ) );
            }
        }

        public string SelectedChoice { get; set; }

        /// <summary>
        /// Selects the voice language stored in the user preferences, or the
        /// default voice language when the stored one is not available.
        /// </summary>
        /// <param name="generalPrefs">Preferences holding the voice language.</param>
        private void GetSelectedVoiceLanguageFromPreferences( GeneralTabUserPreferencesFacade generalPrefs ) {
            double languageID = 0;
            // The invariant-culture parse decides the format of the stored value. A value such as
            // "12" is treated as ID 12, while text that fails to parse is used directly as the
            // language name.
            bool canConvertToID = double.TryParse( generalPrefs.VoiceLanguage, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out languageID );
            string selectedLanguage = string.Empty;

            if( canConvertToID ) {
                // IDs are looked up in the default family's list. An ID with no match leaves
                // selectedLanguage empty, which leads to the default below.
                List<LanguagePair> langSetList = LanguageSets.GetLanguageSetList( DefaultProductFamilyID );
                bool idExists = langSetList.Any( X => X.ID == languageID );
                if( idExists ) {
                    // The Any check above guarantees that FirstOrDefault finds a match here.
                    selectedLanguage = langSetList.FirstOrDefault( x => x.ID == languageID ).Name;
                }
            }
            else {
                selectedLanguage = generalPrefs.VoiceLanguage;
            }

            // The selection must be one of AvailableChoices. A null, empty or unlisted name falls
            // through to the default language.
            if( !string.IsNullOrEmpty( selectedLanguage ) && this.AvailableChoices.Contains( selectedLanguage ) ) {
                this.SelectedChoice = selectedLanguage;
            }
            else {
                this.SelectedChoice = LanguageSets.GetDefaultVoiceLanguage( DefaultProductFamilyID );
            }
        }
    }
}
