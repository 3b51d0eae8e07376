/*
 * Opens the serial number override dialog as a modal WPF window from the menu. Action makes a new
 * view model the dialog's DataContext, tags the dialog with a data tracking key, and closes the
 * dialog when the view model raises CancelCommandExecuted. The item is always enabled, and it is
 * removed outside full mode and for one target audience.
 */
using System;
using System.Text;
using System.Windows;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.GlobalViews.WPF.SerialNumberOverride;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Main.Menu_Items
{
    public class MenuItem_Tools_SerialNumberOverride:IRemovableCommand
    {
        public void Action()
        {
            // Each opening of the dialog gets its own view model instance.
            SerialNumberOverrideViewModel snoVM = new SerialNumberOverrideViewModel();
            WPFDialog serialNumberOverrideDialog = new WPFDialog() 
                                                    { 
                                                        Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.HelpMenu_SerialNumberOverride), 
                                                        Content = new SerialNumberOverrideView(), 
                                                        DataContext = snoVM,
                                                        DataTrackingKey = "SerialNumberOverride" 
                                                    };

            // The handler must be attached before ShowDialog, which blocks until the window
            // closes.
            snoVM.CancelCommandExecuted += (s, e) =>
            {
                serialNumberOverrideDialog.Close();
            };

            serialNumberOverrideDialog.ShowDialog();
        }

        public string DisplayString()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.HelpMenu_SerialNumberOverride);
        }

        public int EnabledState()
        {
            return ((int)MenuStateEnum.UncheckedEnabled);
        }

        public int CheckedState()
        {
            return ((int)MenuStateEnum.UncheckedDisabled);
        }

        public int RadioState()
        {
            return ((int)MenuStateEnum.UncheckedDisabled);
        }

        /// <summary>
        /// Removed outside full mode and for the Pelvitix target audience.
        /// </summary>
        public int RemovedState()
        {
            if (!AppController.Instance.InspireIsInFullMode || UITranslator.Context.targetAudience == "Pelvitix")
            {
                return ((int)MenuStateEnum.Removed);
            }

            return ((int)MenuStateEnum.Keep);
        }
    }
}
