/*
 * Help menu entry that opens the cloud programming patient consent view in a modal dialog, and
 * removes itself from the menu while cloud programming is unavailable. Action builds a new dialog,
 * view and view model on every call and binds them together before showing the dialog. Most menu
 * states are fixed values. RemovedState instead reads the cloud fitting flag each time it is
 * asked, so the entry appears or disappears as that flag changes.
 */
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.GlobalViews.WPF.Dialogs;
using Zenrovio.Shared.Controls.WPF;
using System;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Menu_Items
{
    using Zenrovio.Inspire.Main;
    using System.Windows;

    /// <summary>
    /// A Help Menu item, which constructs a <see cref="CloudProgrammingPatientConsentView"/>.
    /// </summary>
    public sealed class MenuItem_Help_CloudProgrammingPatientConsent : IRemovableCommand
    {
        public void Action()
        {
            WPFDialog dialog = new WPFDialog();
            CloudProgrammingPatientConsentView cloudProgrammingPatientConsentView = new CloudProgrammingPatientConsentView();
            // The view model is given the dialog it is shown in, with false as its second
            // argument. The view is bound to it through DataContext before the view becomes the
            // dialog's content.
            CloudProgrammingPatientConsentViewModel cloudProgrammingPatientConsentViewModel = new CloudProgrammingPatientConsentViewModel(dialog, false);            
            cloudProgrammingPatientConsentView.DataContext = cloudProgrammingPatientConsentViewModel;
            dialog.Title =  UITranslator.GetString(InspireStringEnums.InspireStringKeys.CloudProgrammingConsentTitle);
            dialog.Content = cloudProgrammingPatientConsentView;
            // ShowDialog blocks until the dialog closes, so Action returns only after the user
            // dismisses the consent view.
            dialog.ShowDialog();
        }

        public string DisplayString()
        {
            return UITranslator.GetString(InspireStringKeys.CloudProgrammingConsent);
        }

        public int EnabledState()
        {
            return Zenrovio.Inspire.Framework.GlobalResources.MenuKeys.Menu_ON;
        }

        public int CheckedState()
        {
            return Zenrovio.Inspire.Framework.GlobalResources.MenuKeys.Menu_UNCHECKED;
        }

        public int RadioState()
        {
            return Zenrovio.Inspire.Framework.GlobalResources.MenuKeys.Menu_UNCHECKED;
        }

        public int RemovedState()
        {
            // Returns 1 to remove the entry and 0 to keep it. For example, whenever the flag reads
            // false the result is 1 and the item is dropped from the menu.
            if (!CloudFittingFunctions.IsRemoteCloudProgrammingSupportedAndEnabled)
            {
                return 1;
            }

            return 0;
        }
    }
}
