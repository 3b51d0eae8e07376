/*
 * Declares the patient database as a connected module works with it. It exposes the current user,
 * patient and session, the registered modules and an event publisher, plus calls that read and
 * change patients and their sessions and actions. A module joins with Connect, handing in its
 * ICallbackHandler and startup operation, and leaves with Disconnect. New actions come from
 * CreateAction, optionally with a data type from CreateDataType, and SaveAction returns a Guid for
 * the saved action. Patient lists come back one range at a time, with the full row count returned
 * through an out parameter.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// The patient database as a connected module sees it: current user, patient and session, patients and
    /// their sessions and actions, and the database dialogs.
    /// </summary>
    public interface IPatientBaseAPI
    {
        Guid SessionToken { get; }

        IPatientBaseUser CurrentUser { get; }

        IPatientBasePatient CurrentPatient { get; }

        IPatientBaseSession CurrentSession { get; }

        IList<IPatientBaseModule> Modules { get; }

        IPatientBaseEventPublisher EventPublisher { get; }

        void Connect(int moduleId, ICallbackHandler callbackHandler, StartupOperation pbStartupOperation);

        void Disconnect();

        IPatientBaseLaunchInfo GetLaunchInfo();

        void LaunchWithAction(IPatientBaseModule module, IPatientBaseAction action, out Action callback);

        byte[] GetSetupData(IPatientBaseModule module);

        void SetSetupData(IPatientBaseModule module, XmlDocument preferencesDocument);

        IPatientBaseAction CreateAction();

        IPatientBaseAction CreateAction(IPatientBaseDataType dataType);

        IPatientBaseDataType CreateDataType();

        IPatientBaseDataType CreateDataType(short code, int format, int formatExt);

        Guid SaveAction(IPatientBaseAction patientBaseAction);

        void SetCurrentPatient(IPatientBasePatient patient);

        /// <summary>
        /// The bool result says whether the info matched a patient, and the matched patient comes
        /// back through the out parameter.
        /// </summary>
        bool SetPatientByInfo(int[] patientInfo, out IPatientBasePatient patient);

        void SelectPatient(IPatientBasePatient patient);

        /// <summary>
        /// Start and count pick the slice of the search result to return, and totalRows reports how
        /// many patients match in all, so callers can request further ranges.
        /// </summary>
        IList<IPatientBasePatient> GetSearchPatientDataForRange(string searchText, int start, int count, out int totalRows);

        IList<IPatientBasePatient> GetRecentPatientDataForRange(int start, int count, out int totalRows);

        IPatientBasePatientDataContainer GetPatientData(IPatientBasePatient patient);

        Guid AddNewPatient(IPatientBasePatientDataContainer patientData);

        void UpdatePatient(IPatientBasePatient patient, IPatientBasePatientDataContainer patientData);

        void DeactivatePatient(IPatientBasePatient patient);

        IList<IPatientBaseSession> GetSessionHeaders(Guid patientId);

        IList<IPatientBaseSession> GetSessions(Guid patientId);

        IEnumerable<IPatientBaseAction> GetActionHeaders(DateTime actionGroup, Guid patientId);

        IList<IPatientBaseAction> GetActions(DateTime actionGroup, Guid patientId);

        void MergeClient(Guid parentId, Guid childId);

        void UnLinkClient(Guid childId);

        void LinkClients(Guid parentId, Guid childId);

        IList<IPatientBasePatient> GetClientChildren(Guid clientId);

        string ChooseInactiveDatabaseDialog();

        string UpgradeLegacyInactiveDatabaseDialog();

        bool ShowLegacyDatabaseUpgradeDialog(string databaseName);

        void ShowRestartRequiredPopupMessage();

        /// <summary>
        /// All four values go in by ref, so whatever the dialog leaves in them replaces the
        /// caller's values.
        /// </summary>
        void ShowTargetAudienceLocaleDialog(ref string region, ref string country, ref string targetAudience, ref string locale);

        void UpdateTargetAudienceLocaleInDatabase(string targetAudience, string locale);
    }
}
