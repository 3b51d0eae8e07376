/*
 * Preferences menu item that opens the dialog on the audio-file management tab. It is removed
 * unless the application runs in full mode; otherwise it keeps the base class rules for removal
 * and enablement.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf;

namespace Zenrovio.Inspire.Main
{
    using GlobalResources = Zenrovio.Inspire.Framework.GlobalResources;
    public class MenuItem_Preferences_AudioFiles : MenuItem_Preferences
    {
        public override string DisplayString()
        {
            return GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudioFileManager);
        }

        protected override UserPreferenceTab ActiveTab
        {
            get { return UserPreferenceTab.AudioFileManagement; }
        }

        public override int RemovedState()
        {
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return (int)MenuCommandState.MF_REMOVED;
            }
            // The base returns the value that keeps the item in the menu.
            return base.RemovedState();
        }
    }
}
