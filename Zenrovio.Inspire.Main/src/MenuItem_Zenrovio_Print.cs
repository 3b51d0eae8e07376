/*
 * Menu item that opens the print dialog, with an optional report preselected. Both Action
 * overloads run the print engine's validation first, and only after it passes do they build a
 * PrintView, a WPFDialog and a PrintViewModel tied to the session's fitting controller. The item
 * is enabled when PrintViewModel reports a supported report for the current fitting state. It is
 * shown only in full mode when the Printing UI feature is supported.
 */
using System;
using Zenrovio.Hia.Fitting.Reports;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.CustomPrintDialog;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Managers;
using Zenrovio.Inspire.Main.Printing;

namespace Zenrovio.Inspire.Main
{
    public class MenuItem_Zenrovio_Print : IRemovableCommand
    {
        #region Public Methods

        #region Action

        public void Action()
        {
            LaunchPrintAction();
        }

        public void Action(int reportNumber)
        {
            // The integer is cast straight to Report, so a number that matches no member still
            // produces a Report value.
            Report report = (Report)reportNumber;
            LaunchPrintAction(report);
        }
        private void LaunchPrintAction(Report? defaultReport = null)
        {
            // Validation runs before anything is created, so a failed check shows no dialog.
            if (!new PrintPrintEngine().DoPrintingValidationActions())
            {
                return;
            }

            PrintView content = new PrintView();
            WPFDialog dialog = new WPFDialog { Content = content, Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.PRINT) ,DataTrackingKey = "Print"};
            // The view model receives the dialog instance and the default report; the default
            // report is null for the parameterless Action.
            PrintViewModel viewModel = new PrintViewModel(
                InspireController.Instance.SessionController.FittingController,
                dialog,
                new PrintManager(),
                defaultReport);

            content.DataContext = viewModel;
            dialog.ShowDialog();
        }

        #endregion Action

        #region EnabledState

        public int EnabledState()
        {
            bool hasEnabledReports = PrintViewModel.SupportsAnyReport(InspireController.Instance.SessionController.FittingController.IsInFitting);
            return hasEnabledReports ? ComponentFactory.MenuManager.Enabled : ComponentFactory.MenuManager.Disabled;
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

        public int RemovedState()
        {
            // Here removed is true when the item should be shown. Full mode together with printing
            // support gives Normal, and if either is false the result is Removed.
            bool removed = AppController.Instance.InspireIsInFullMode;
            removed = removed && UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.Printing);
            return !removed ? ComponentFactory.MenuManager.Removed : ComponentFactory.MenuManager.Normal;
        }

        #endregion RemovedState

        #region DisplayString

        public string DisplayString()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Menu_Print);
        }

        #endregion DisplayString
    }
}
