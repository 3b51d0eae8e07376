using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// The host's side of the patient database: the dialogs, messages and navigation that the patient
    /// database asks the program for. The host program implements it.
    /// </summary>
    public interface IPatientBaseObserver
    {
        ILoginData Login(ILogin patientBaseLogin, StartupOperation pbStartupOperation);

        bool ShowDisabledDatabaseDialog();

        void ShowSessionTimeOutMessage();

        void ShowDeactivatedDatabaseMessage();

        void CreatePatientBaseMenu();

        void CheckSyncStatusDisplay();

        /// <summary>
        /// Null when the user chose no patient.
        /// </summary>
        IPatientBasePatient ShowPatientBrowser(IPatientBaseAPI patientBaseApi);

        void LaunchModule(IPatientBaseAPI patientBaseApi, IPatientBaseModule module, IPatientBaseAction action, out Action callback);

        /// <summary>
        /// True when the user accepted (OK or Yes).
        /// </summary>
        bool ShowUIMessageBox(string message, string caption, ButtonTypes buttons, IconTypes icon);

        void ShowIncompatiblePatientBaseMessageBox();

        /// <summary>
        /// As ShowUIMessageBox, with the message and caption given as keys of the patient database's strings.
        /// </summary>
        bool ShowPatientBaseUiMessageBox(string messageKey, string captionKey, ButtonTypes buttons, IconTypes icon);

        void SetTitle(string title);

        string ChooseInactiveDatabaseDialog(DataOptionsStartupMode presentStrippedDownOptions);

        string UpgradeLegacyInactiveDatabaseDialog();

        bool ShowLegacyDatabaseUpgradeDialog(string databaseName);

        void ShowRestartRequiredPopupMessage();

        void ShowTargetAudienceLocaleDialog(ref string region, ref string country, ref string targetAudience, ref string locale);

        void NavigateToWelcome(bool displaySavePrompt);

        void NavigateToRemoteProgramming(bool displaySavePrompt);

        bool IsSessionActive();

        bool ShowSaveDialog(string promptOverride);

        bool IsDirty();

        void InvokeShutdown();

        bool AbortSwitchPatient();

        void ExecuteOnUIThread(Delegate method, params object[] args);
    }
}
