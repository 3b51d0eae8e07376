/*
 * Menu command that navigates back to the welcome screen. It is disabled while saving is turned
 * off or a save is in progress, and Action rechecks this itself, so a call made while disabled
 * does nothing. Navigation runs under a wait cursor, and a CancelException from it is logged and
 * swallowed. The item is removed only when launched standalone and not in full mode.
 */
using System;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main
{
    using GlobalResources = Zenrovio.Inspire.Framework.GlobalResources;
    public class MenuItem_Zenrovio_New : IRemovableCommand
    {
        public string DisplayString()
        {
            return GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.New);
        }

        public int EnabledState()
        {
            if (!SaveProcess.Enabled)
            {
                return (int)MenuCommandState.MF_DISABLED;
            }

            if(SaveProcess.IsSaving)
            {
                return (int)MenuCommandState.MF_DISABLED;
            }
            return (int) MenuCommandState.MF_ENABLED;
        }

        public int CheckedState()
        {
            return (int)MenuCommandState.MF_UNCHECKED;
        }

        public int RadioState()
        {
            return (int)MenuCommandState.MF_UNCHECKED;
        }

        public void Action()
        {
            if (EnabledState() == (int)MenuCommandState.MF_DISABLED)
            {
                return;
            }
            // Set after the enabled check, so an early return leaves no wait cursor behind. The
            // finally block restores it on success, on cancellation and on any other exception.
            InspireController.Instance.View.SetCursor(CursorType.WaitCursor);
            try
            {
                AppController.Instance.NavigateToWelcome();
            }
            catch (CancelException)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "");
            }
            finally
            {
                InspireController.Instance.View.RestoreCursor(CursorType.WaitCursor);
            }
        }

        public int RemovedState()
        {
            if (OfficeSystemRoot.Instance.IsLaunchedAsStandalone && !AppController.Instance.InspireIsInFullMode)
            {
                return (int)MenuCommandState.MF_REMOVED;
            }
            return (int)MenuCommandState.MF_DISABLED;
        }
    }
}
