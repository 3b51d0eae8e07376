/*
 * Menu command that saves the current session explicitly. EnabledState disables it when the active
 * fitting view lacks template support, when saving is turned off, or while a save is running.
 * Action rechecks this, shows a wait cursor, hands an explicit save process to the session
 * controller, and logs and swallows CancelException. The item is removed when launched standalone
 * and either not in full mode or unable to save.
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
    public class MenuItem_Zenrovio_Save : IRemovableCommand
    {
        public string DisplayString()
        {
            return GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.Save);
        }

        public int EnabledState()
        {
            // An active view that is not a fitting view, or no active view, skips the template
            // check instead of disabling the item.
            IFittingView fittingView = AppController.Instance.ActiveView as IFittingView;
            if (fittingView != null)
            {
                if (!fittingView.SupportsFeature(FittingFeatures.IsTemplateSupported))
                {
                    return (int)MenuCommandState.MF_DISABLED;
                }
            }

            if (!SaveProcess.Enabled)
            {
                return (int)MenuCommandState.MF_DISABLED;
            }

            if (SaveProcess.IsSaving)
            {
                return (int)MenuCommandState.MF_DISABLED;
            }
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

        public void Action()
        {
            // Guards direct calls: while disabled, the click does nothing and the cursor does not
            // change.
            if (EnabledState() == (int)MenuCommandState.MF_DISABLED)
            {
                return;
            }

            try
            {
                // Set inside the try, so the finally block restores the cursor even if setting it
                // throws.
                InspireController.Instance.View.SetCursor(CursorType.WaitCursor);

                AppController.Instance.SessionController.Save(SaveProcess.CreateExplicitSaveProcess());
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
            if (OfficeSystemRoot.Instance.IsLaunchedAsStandalone && (!AppController.Instance.InspireIsInFullMode || !OfficeSystemRoot.Instance.CanSave))
            {
                return (int)MenuCommandState.MF_REMOVED;
            }
            return (int)MenuCommandState.MF_DISABLED;
        }
    }
}
