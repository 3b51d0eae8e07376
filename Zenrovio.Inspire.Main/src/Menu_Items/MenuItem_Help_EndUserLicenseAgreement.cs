/*
 * Help menu entry that shows the end user license agreement in a modal dialog with a translated
 * title. Action creates a new dialog, view and view model each time and binds the view to the view
 * model through DataContext. It then sets the dialog's title and content and blocks in ShowDialog
 * until the user closes it. The menu states are fixed: enabled, unchecked and not a selected radio
 * item. Because this class implements ICommand rather than IRemovableCommand, it has no removal
 * state.
 */
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.GlobalViews.WPF.Dialogs;
using Zenrovio.Shared.Controls.WPF;
using System;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Menu_Items
{
    using Zenrovio.Inspire.Main;
    using System.Windows;

    /// <summary>
    /// A Help Menu item, which constructs a <see cref="EndUserLicenseAgreementView"/>.
    /// </summary>
    public sealed class MenuItem_Help_EndUserLicenseAgreement : ICommand
    {
        public void Action()
        {
            var dialog = new WPFDialog();
            EndUserLicenseAgreementView endUserLicenseAgreementView = new EndUserLicenseAgreementView();
            EndUserLicenseAgreementViewModel endUserLicenseAgreementDialog = new EndUserLicenseAgreementViewModel(dialog);
            endUserLicenseAgreementView.DataContext = endUserLicenseAgreementDialog;
            dialog.Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.License_Agreement_Title);
            dialog.Content = endUserLicenseAgreementView;
            dialog.ShowDialog();
        }

        public string DisplayString()
        {
            // The menu text is looked up through the translator on each call rather than stored.
            return UITranslator.GetString(InspireStringKeys.EndUserLicenseAgreement_MenuTitle);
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
    }

}
