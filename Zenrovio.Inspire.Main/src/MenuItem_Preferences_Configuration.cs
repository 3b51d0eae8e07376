/*
 * Preferences menu item that shows the translated Configuration label and overrides the base
 * class's ActiveTab to return the Configuration tab of the user preferences.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// This class implements the Child Menu behavior
    /// </summary>
    public class MenuItem_Preferences_Configuration : MenuItem_Preferences
    {
        #region constructors
        public MenuItem_Preferences_Configuration()
            : base()
        {
        }
        #endregion
        public override string DisplayString()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Configuration);
        }

        /// <summary>
        /// Always returns Configuration; the base class reads this property.
        /// </summary>
        protected override UserPreferenceTab ActiveTab
        {
            get { return UserPreferenceTab.Configuration; }
        }
    }
}
