/*
 * Menu command that opens the technical toolbox dialog, or brings the open one to the front on
 * later use. The entry appears only when an app setting asks for it, and it is enabled only while
 * in fitting.
 */
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main;
using Zenrovio.Inspire.TechnicalToolbox;
using System;

namespace Zenrovio.Inspire.Main
{
    public class MenuItem_Display_TechnicalToolbox : IRemovableCommand
    {
        /// <summary>
        /// Static, so every instance of this command shares one dialog; null means none is open.
        /// </summary>
        private static TechnicalToolBoxDialog _activeDialog;

        #region IRemovableCommand Members

        public void Action()
        {
            if (_activeDialog == null)
            {
                _activeDialog = new TechnicalToolBoxDialog();
                // The close handler clears the shared reference so the next Action creates a new
                // dialog.
                _activeDialog.FormClosed += new FormClosedEventHandler(ActiveDialog_FormClosed);
                _activeDialog.Show();
            }
            else
            {
                _activeDialog.BringToFront();
            }
        }

        void ActiveDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Detaching drops the closed form's reference to this command before the field is
            // cleared.
            _activeDialog.FormClosed -= ActiveDialog_FormClosed;
            _activeDialog = null;
        }

        public string DisplayString()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MENUTitle_Technical_Toolbox);
        }

        public int EnabledState()
        {
            return CurrentViewManager.Instance.IsInFitting ? (int)EEnabledState.enabled : (int)EEnabledState.disabled;
        }

        public int CheckedState()
        {
            return (int)ECheckedState.checkedOff;
        }

        public int RadioState()
        {
            return (int)ERadioState.visibleNotSelected;
        }

        public int RemovedState()
        {
            string value = Zenrovio.Hia.Audiology.SDKAppSettings.GetAppSettingFromAnywhere("ShowTechnicalToolbox");
            // The comparison ignores case, so "True" or "TRUE" also show the item; a missing
            // setting (null) or any other text removes it.
            if (value != null && value.ToLowerInvariant() == "true")
            {
                return (int)ERemovedState.visible;
            }
            else
            {
                return (int)ERemovedState.removed;
            }
        }

        #endregion
    }
}
