/*
 * Menu command that hands off to the shared media player manager; the item is always enabled,
 * never checked, and stays in the menu only while the app runs in full mode.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.MediaPlayer;

namespace Zenrovio.Inspire.Main
{
    using GlobalResources = Zenrovio.Inspire.Framework.GlobalResources;
    /// <summary>
    /// Shows the media player.
    /// </summary>
    public class MenuItem_Tools_MediaPlayer : IRemovableCommand
    {
        public void Action()
        {
            // No state is kept on this command; each click goes through the shared manager
            // instance.
            MediaPlayerManager.Instance.ShowMediaPlayer();
        }

        public string DisplayString()
        {
            return GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.MediaPlayer);
        }

        public int EnabledState()
        {
            return (int)MenuCommandState.MF_ENABLED;
        }

        public int CheckedState()
        {
            return (int)MenuCommandState.MF_UNCHECKED;
        }

        public int RadioState()
        {
            return (int)MenuCommandState.MF_UNCHECKED;
        }

        /// <summary>
        /// Removed outside full mode. MF_DISABLED keeps the item.
        /// </summary>
        public int RemovedState()
        {
            // The mode flag is read on each call rather than cached, so the result follows the
            // current mode.
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return (int)MenuCommandState.MF_REMOVED;
            }
            return (int)MenuCommandState.MF_DISABLED;
        }
    }
}
