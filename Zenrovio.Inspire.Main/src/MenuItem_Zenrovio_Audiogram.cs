/*
 * Command that opens the audiogram through OfficeSystemRoot. It is always enabled and has an empty
 * display string.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
    internal class MenuItem_Zenrovio_Audiogram : ICommand
    {
        #region Public Methods

        #region actionMethod
        public void Action()
        {
            // Action checks EnabledState again and returns early when it is disabled. Because
            // EnabledState always returns Enabled, this guard does not block the call.
            if (EnabledState() == ComponentFactory.MenuManager.Disabled)
            {
                return;
            }

            OfficeSystemRoot.Instance.InvokeAudiogram();
        }

        #endregion
        public string DisplayString()
        {
            return string.Empty;
        }

        #endregion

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
    }
}
