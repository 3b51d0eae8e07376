/*
 * Only the caption and the tab differ from the base preferences command; enabling and removal are
 * inherited from MenuItem_Preferences unchanged.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf;

namespace Zenrovio.Inspire.Main
{
    using GlobalResources = Zenrovio.Inspire.Framework.GlobalResources;
    /// <summary>
    /// Opens preferences on the Target tab.
    /// </summary>
    public class MenuItem_Preferences_Target : MenuItem_Preferences
    {
        public override string DisplayString()
        {
            return GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.Target);
        }

        /// <summary>
        /// A fixed value on every call; apart from the caption, it is what separates this command
        /// from General.
        /// </summary>
        protected override UserPreferenceTab ActiveTab
        {
            get { return UserPreferenceTab.Target; }
        }
    }
}
