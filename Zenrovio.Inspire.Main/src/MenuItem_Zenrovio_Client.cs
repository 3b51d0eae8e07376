/*
 * Menu command that opens the client screen through the office system, choosing which screen to
 * return to from the active view. Its state methods report it as enabled and unchecked with an
 * empty label. It implements ICommand rather than the removable interface, so it has no
 * RemovedState.
 */
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.TeleHear;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
    internal class MenuItem_Zenrovio_Client : ICommand
    {
        #region Public Methods

        #region actionMethod
        /// <summary>
        /// From the TeleHear director view, the client screen returns there instead of to the main
        /// screen.
        /// </summary>
        public void Action()
        {
            // Action re-checks EnabledState, so a direct call to Action obeys the same rule as the
            // menu.
            if (EnabledState() == ComponentFactory.MenuManager.Disabled)
            {
                return;
            }

            OfficeSystemRoot.InvokeClientReturnScreen screen = OfficeSystemRoot.InvokeClientReturnScreen.Main;

            if (AppController.Instance.ActiveView is TeleHearDirectorView)
            {
                screen = OfficeSystemRoot.InvokeClientReturnScreen.TeleHearDirector;
            }

            try
            {
                OfficeSystemRoot.Instance.InvokeClient(screen);
            }
            catch (CancelException)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);
            }
        }

        #endregion

        public string DisplayString()
        {
            return string.Empty;
        }

        public int EnabledState()
        {
            return ComponentFactory.MenuManager.Enabled;
        }

        public int CheckedState()
        {
            return ComponentFactory.MenuManager.Unchecked;
        }

        public int RadioState()
        {
            return ComponentFactory.MenuManager.Unchecked;
        }

        #endregion
    }
}
