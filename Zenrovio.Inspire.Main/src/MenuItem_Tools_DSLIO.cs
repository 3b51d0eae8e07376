/*
 * Preferences menu item that opens the dialog on the DSLio tab. Unlike the base, it enables itself
 * only on whether MenuManager reports DSLio as available, and it ignores the shared static enabled
 * flag.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf;

namespace Zenrovio.Inspire.Main
{
    using GlobalResources = Zenrovio.Inspire.Framework.GlobalResources;
    public class MenuItem_Tools_DSLIO : MenuItem_Preferences
    {
        public override string DisplayString()
        {
            return GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLio);
        }

        public override int EnabledState()
        {
            return IsDSLioAvailable() ? (int)MenuCommandState.MF_ENABLED : (int)MenuCommandState.MF_DISABLED;
        }

        protected override UserPreferenceTab ActiveTab
        {
            get { return UserPreferenceTab.DSLio; }
        }
    }
}
