/*
 * Preferences menu item labelled Information that opens the dialog on the Shipping tab. It is
 * never removed, and it uses the shared static enablement of the base class.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf;

namespace Zenrovio.Inspire.Main
{
    using GlobalResources = Zenrovio.Inspire.Framework.GlobalResources;
    public class MenuItem_Preferences_Information : MenuItem_Preferences
    {
        public override string DisplayString()
        {
            return GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.Information);
        }

        protected override UserPreferenceTab ActiveTab
        {
            get { return UserPreferenceTab.Shipping; }
        }

        /// <summary>
        /// Same value the base returns.
        /// </summary>
        public override int RemovedState()
        {
            return (int)MenuCommandState.MF_DISABLED;
        }
    }
}
