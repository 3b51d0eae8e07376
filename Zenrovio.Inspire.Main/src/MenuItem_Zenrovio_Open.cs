/*
 * Menu command that lets the user pick a previous session and opens it. Action returns early when
 * the item is disabled or the office-system connection fails. Otherwise it shows a modal
 * retrieve-sessions dialog. If the view model ends with a selected session whose object is an
 * office-system item, it navigates to that item's default screen. A CancelException raised inside
 * the try is logged and swallowed. The item is removed when launched standalone and either not in
 * full mode or unable to save.
 */
using System;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.GlobalViews.WPF.Dialogs;
using Zenrovio.Inspire.GlobalViews.WPF.Toast.ViewModels;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main
{
    using GlobalResources = Zenrovio.Inspire.Framework.GlobalResources;
    public class MenuItem_Zenrovio_Open : IRemovableCommand
    {
        public string DisplayString()
        {
            return GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.Open);
        }

        public int EnabledState()
        {
            // Same rule as the New and Save items: disabled while saving is turned off or a save
            // is under way.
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
            if (EnabledState() == (int)MenuCommandState.MF_DISABLED)
            {
                return;
            }

            try
            {
                // The connection is tried before the wait cursor is set, so a failed connect
                // returns without setting it, though the finally block still calls
                // RestoreFromCursor.
                if (!OfficeSystemRoot.Instance.ConnectToOfficeSystem())
                {
                    return;
                }

                ApplicationCursorManager.SetCursor(CursorType.WaitCursor);

                WPFDialog activeDialog = new WPFDialog();
                RetrieveSessionsView view = new RetrieveSessionsView();
                RetrieveSessionsViewModel viewModel = new RetrieveSessionsViewModel(activeDialog);
                view.DataContext = viewModel;                                       

                activeDialog.Title = GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.RetrieveSessionData);
                activeDialog.ShowSystemMenu = false;
                activeDialog.Content = view;

                // Gives the dialog a fixed automation id for UI automation tools.
                activeDialog.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "RetrievePreviousSessionDialog");

                // The dialog result is ignored; only the view model's SelectedSession decides
                // whether to navigate.
                var result = activeDialog.ShowDialog();
                
                // The is test also rejects a null object, so the cast below never passes null.
                if (viewModel.SelectedSession != null && viewModel.SelectedSession.OfficeSystemObject is Zenrovio.Inspire.OfficeSystem.IOfficeSystemItem)
                {
                    InspireController.Instance.NavigateToDefaultScreenForItem(viewModel.SelectedSession.OfficeSystemObject as Zenrovio.Inspire.OfficeSystem.IOfficeSystemItem);
                }
            }
            catch (CancelException)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "");
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.WaitCursor);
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
