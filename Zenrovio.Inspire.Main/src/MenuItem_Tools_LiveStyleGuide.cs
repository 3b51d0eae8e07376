using Zenrovio.Inspire.Framework.MVC;
using System;
using System.Configuration;
using Zenrovio.Inspire.Main.Dialogs.LiveStyleGuide;

namespace Zenrovio.Inspire.Main
{
    public class MenuItem_Tools_LiveStyleGuide : IRemovableCommand
    {
        #region Public Methods

        #region Action

        public void Action()
        {
            LiveStyleGuideDialog liveStyleGuideDialog = new LiveStyleGuideDialog();
            liveStyleGuideDialog.Show();
        }

        #endregion Action

        #region DisplayString

        /// <summary>
        /// Return the display string for the live style guide menu.
        /// </summary>
        /// <returns>The string value for display</returns>
        public string DisplayString()
        {
            return "Live Style Guide";
        }

        #endregion DisplayString

        #region EnabledState

        public int EnabledState()
        {
            return ComponentFactory.MenuManager.Enabled;
        }

        #endregion EnabledState

        public int CheckedState()
        {
            return ComponentFactory.MenuManager.Unchecked;
        }

        public int RadioState()
        {
            return ComponentFactory.MenuManager.Unchecked;
        }

        #endregion Public Methods

        #region RemovedState

        /// <summary>
        /// Set the removed state value based on the "ShowLiveStyleGuide" application setting.
        /// </summary>
        /// <returns><see cref="ComponentFactory.MenuManager.Normal">Normal</see> if the setting is "True",
        /// otherwise <see cref="ComponentFactory.MenuManager.Removed">Removed</see>.</returns>
        public int RemovedState()
        {
            // The item appears only when the app setting is exactly "True", with matching case. A
            // missing key or any other value removes it.
            string showLiveStyleGuideSetting = ConfigurationManager.AppSettings["ShowLiveStyleGuide"];

            if (showLiveStyleGuideSetting != null)
            {
                return showLiveStyleGuideSetting == "True" ? ComponentFactory.MenuManager.Normal : ComponentFactory.MenuManager.Removed;
            }
            else
            {
                return ComponentFactory.MenuManager.Removed;
            }


        }

        #endregion RemovedState
    }
}
