/*
 * Offers a Help menu command that starts an updater check for updates. The constructor prepares
 * the updater's application properties when the updater is available; Action queues the check
 * through the application controller, and the state methods tell the menu whether to remove,
 * enable, check or radio-select the item.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Directors;
using System;

namespace Zenrovio.Inspire.Main
{
    public class MenuItem_Help_UpdaterCheckForUpdates : IRemovableCommand
    {
        public MenuItem_Help_UpdaterCheckForUpdates()
        {
            if (UpdaterDirector.IsUpdaterAvailable())
            {
                UpdaterDirector.SetApplicationProperties();
            }
        }

        public void Action()
        {
            // Queued through BeginInvoke, so the check runs after the menu click handler has
            // returned instead of inside it.
            AppController.Instance.BeginInvoke.BeginInvoke(new Action(() =>
            {
                UpdaterDirector.CheckForUpdates();
            }));
        }
        public string DisplayString()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Menu_HelpCheckForUpdates);            
        }

        #region IRemoveable Members
        /// <summary>
        /// Returns 0 (kept) when the updater is allowed and 1 (removed) otherwise.
        /// </summary>
        public int RemovedState()
        {
            if (UpdaterDirector.IsUpdaterAllowed())
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        #endregion IRemoveable Members

        #region ICommand Members

        public int EnabledState()
        {
            // All three must hold; the internet check runs first, so the updater is queried only
            // when there is a connection.
            if (WebHelper.IsConnectedToInternet && UpdaterDirector.IsUpdaterAvailable() && UpdaterDirector.IsInspireRegistered())
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Always 0, so the item is never shown checked.
        /// </summary>
        public int CheckedState()
        {
            return 0;
        }

        public int RadioState()
        {
            return 0;
        }

        #endregion ICommand Members
    }
}
