/*
 * Opens the Report a Problem dialog on the saved-submissions splash page as a menu command. Action
 * builds the dialog, a data provider from the general-tab country, target audience and locale, and
 * a view model whose close command closes the dialog. It then keeps the dialog title in step with
 * the view model state while the modal dialog is shown. The item is always enabled, and it is
 * removed when the UI configuration lacks the InspireLogFilesEmail feature.
 */
using System;
using InspireStringEnums;
using System.Windows;
using Zenrovio.Inspire.Framework.UnhandledExceptions;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Main.Menu_Items
{
    public class MenuItem_Help_PreviousProblemSubmissions:IRemovableCommand
    {
        public void Action()
        {
            WPFDialog dialog = new WPFDialog()           
            {
                Title = GetDialogTitleForState(ReportAProblemState.ViewSavedSubmissionsSplashPage),
                Content = new ReportAProblemView(),
                ShowSystemMenu = false
            };
            GeneralTabUserPreferencesFacade userPreferencesAccess = new GeneralTabUserPreferencesFacade();
            InspireReportAProblemDataProvider provider = new InspireReportAProblemDataProvider(userPreferencesAccess.Country, userPreferencesAccess.TargetAudience,userPreferencesAccess.Locale);
            bool showTechnicalToolboxLink = SDKAppSettings.GetAppSettingBool("ShowTechnicalToolbox") == true;
            // The view model is disposed when ShowDialog returns, after the dialog closes. The
            // link flag is true only when the setting is present and true; a null setting counts
            // as false.
            using (ReportAProblemViewModel viewModel = new ReportAProblemViewModel(provider, new DelegateCommand(_=> dialog.Close()), showTechnicalToolboxLink))
            {
                viewModel.State = ReportAProblemState.ViewSavedSubmissionsSplashPage;
                // need to update the window title as the state for the dialog changes so that they are synchronized.
                viewModel.StateChanged += (s, e) =>
                    {
                        dialog.Title = GetDialogTitleForState(viewModel.State);
                    };
                // The handler and DataContext are set before ShowDialog, which blocks until the
                // dialog closes.
                dialog.DataContext = viewModel;
                dialog.ShowDialog();
            }

        }

        /// <summary>
        /// Only the splash-page state gets its own title; every other state uses the general Report
        /// a Problem title.
        /// </summary>
        private string GetDialogTitleForState(ReportAProblemState state)
        {
            return state == ReportAProblemState.ViewSavedSubmissionsSplashPage ? 
                UITranslator.GetString(InspireStringKeys.ReportAProblemViewSavedSubmissionsSplashPageTitle) :  
                UITranslator.GetString(InspireStringKeys.ReportAProblemTitle);
        }
        public int CheckedState()
        {
            return (int)MenuStateEnum.UncheckedDisabled;
        }

        public string DisplayString()
        {
            return UITranslator.GetString(InspireStringKeys.ReportAProblemSavedSubmissionsButton);
        }

        public int EnabledState()
        {
            return (int)MenuStateEnum.UncheckedEnabled;
        }

        public int RadioState()
        {
            return (int)MenuStateEnum.UncheckedDisabled;
        }

        public int RemovedState()
        {
            return 
                !UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.InspireLogFilesEmail)
                ? ((int)MenuStateEnum.Removed)
                : ((int)MenuStateEnum.Keep);
        }
    }
}
