/*
 * Opens the Report a Problem dialog at the first submission step as a menu command. Action creates
 * the dialog and a view model fed by a provider built from the general-tab country, target
 * audience and locale; the view model's close command closes the dialog. The title follows the
 * view model state through StateChanged until the modal dialog returns, after which the view model
 * is disposed.
 */
using InspireStringEnums;
using System;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Windows;
using Zenrovio.Inspire.Framework.UnhandledExceptions;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Main.Menu_Items
{
    public class MenuItem_Help_ReportAProblem : IRemovableCommand
    {
        public void Action()
        {
            WPFDialog dialog = new WPFDialog()           
            {
                Title = GetDialogTitleForState(ReportAProblemState.SubmitReport1),
                Content = new ReportAProblemView(),
                ShowSystemMenu = false
            };
            GeneralTabUserPreferencesFacade userPreferencesAccess = new GeneralTabUserPreferencesFacade();
            InspireReportAProblemDataProvider provider = new InspireReportAProblemDataProvider(userPreferencesAccess.Country, userPreferencesAccess.TargetAudience,userPreferencesAccess.Locale);
            // Comparing the nullable setting with true treats a missing setting as false, which
            // hides the toolbox link.
            bool showTechnicalToolboxLink = SDKAppSettings.GetAppSettingBool("ShowTechnicalToolbox") == true;
            using (ReportAProblemViewModel viewModel = new ReportAProblemViewModel(provider, new DelegateCommand(_=> dialog.Close()), showTechnicalToolboxLink))
            {
                // State is set before the handler is subscribed, so this first change does not
                // pass through the handler. The title given in the initializer must therefore
                // already match this state.
                viewModel.State = ReportAProblemState.SubmitReport1;
                // need to update the window title as the state for the dialog changes so that they are synchronized.
                viewModel.StateChanged += (s, e) =>
                    {
                        dialog.Title = GetDialogTitleForState(viewModel.State);
                    };
                dialog.DataContext = viewModel;
                dialog.ShowDialog();
            }

        }

        /// <summary>
        /// Example: SubmitReport1 falls through to the general title; only
        /// ViewSavedSubmissionsSplashPage selects the splash-page title.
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
            return UITranslator.GetString(InspireStringKeys.ReportAProblemTitle);
        }

        public int EnabledState()
        {
            return (int)MenuStateEnum.UncheckedEnabled;
        }

        public int RadioState()
        {
            return (int)MenuStateEnum.UncheckedDisabled;
        }

        /// <summary>
        /// The item is kept only when the UI configuration supports InspireLogFilesEmail; otherwise
        /// it is removed.
        /// </summary>
        public int RemovedState()
        {
            return 
                !UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.InspireLogFilesEmail)
                ? ((int)MenuStateEnum.Removed)
                : ((int)MenuStateEnum.Keep);
        }
    }
}
