/*
 * Provides an IPatientBaseAPI whose only working member reads client hierarchies from a
 * SqlPatientBaseDataProvider passed to the constructor. Nearly every interface method throws
 * NotImplementedException, and the auto-properties with private setters are never assigned here,
 * so they keep their default values. Any code path that hands this API to an action or patient and
 * then calls back into it, such as saving an action or reading launch info, fails with
 * NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using PbAPI = Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Common =  Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    /// <summary>
    /// The purpose of this API is to support preview mode in the Document designer.
    /// </summary>
    public class PatientBasePreviewApi : PbAPI.IPatientBaseAPI
    {
        /// <summary>
        /// The provider is stored through the interface-typed PatientBaseDataProvider property;
        /// GetClientChildren casts it back to a client-management interface.
        /// </summary>
        public PatientBasePreviewApi(Data.SqlPatientBaseDataProvider provider)
        {
            PatientBaseDataProvider = provider;
        }

        #region IDisposable

        /// <summary>
        /// Holds nothing that needs releasing; the provider given to the constructor is not
        /// disposed here.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region IPatientBaseAPI

        /// <summary>
        /// This property and the other read-only properties below are never set in this class, so
        /// they return their default values.
        /// </summary>
        public IPatientBaseAPIVersion ClientVersion { get; private set; }

        public IPatientBasePatient CurrentPatient { get; private set; }

        public IPatientBaseSession CurrentSession { get; private set; }

        /// <summary>
        /// Never assigned here, yet GetClientChildren passes it to the provider as the session
        /// token.
        /// </summary>
        public Guid SessionToken { get; private set; }

        public IPatientBaseUser CurrentUser { get; private set; }

        /// <summary>
        /// PatientBaseAction.CreateAction overloads read ModuleId from GetLaunchInfo, so creating a
        /// new action against this API throws.
        /// </summary>
        public IPatientBaseLaunchInfo GetLaunchInfo()
        {
            throw new NotImplementedException();
        }

        public IPatientBaseAction CreateAction()
        {
            throw new NotImplementedException();
        }

        public IPatientBaseAction CreateAction(IPatientBaseDataType dataType)
        {
            throw new NotImplementedException();
        }

        public IPatientBaseDataType CreateDataType()
        {
            throw new NotImplementedException();
        }

        public IPatientBaseDataType CreateDataType(short code, int format, int formatExt)
        {
            throw new NotImplementedException();
        }

        public void SetCurrentPatient(IPatientBasePatient patient)
        {
            throw new NotImplementedException();
        }

        public IList<IPatientBaseModule> Modules { get; private set; }

        public IPatientBaseEventPublisher EventPublisher { get; private set; }

        public ILoginData Login(string username, string password)
        {
            throw new NotImplementedException();
        }

        public void Connect(int moduleId, ICallbackHandler callbackHandler, PatientBase.Common.StartupOperation pbStartupOperation)
        {
            throw new NotImplementedException();
        }

        public void Disconnect()
        {
            throw new NotImplementedException();
        }

        public void LaunchWithAction(IPatientBaseModule module, IPatientBaseAction action, out Action callback)
        {
            throw new NotImplementedException();
        }

        public bool SetPatientByInfo(int[] patientInfo, out IPatientBasePatient patient)
        {
            throw new NotImplementedException();
        }

        public byte[] GetSetupData(IPatientBaseModule module)
        {
            throw new NotImplementedException();
        }

        public void SetSetupData(IPatientBaseModule module, XmlDocument preferencesDocument)
        {
            throw new NotImplementedException();
        }

        public IList<IPatientBasePatient> GetSearchPatientDataForRange(string searchText, int start, int count, out int totalRows)
        {
            throw new NotImplementedException();
        }

        public IList<IPatientBasePatient> GetRecentPatientDataForRange(int start, int count, out int totalRows)
        {
            throw new NotImplementedException();
        }

        public IPatientBasePatientDataContainer GetPatientData(IPatientBasePatient patient)
        {
            throw new NotImplementedException();
        }

        public Guid AddNewPatient(IPatientBasePatientDataContainer patientData)
        {
            throw new NotImplementedException();
        }

        public void UpdatePatient(IPatientBasePatient patient, IPatientBasePatientDataContainer patientData)
        {
            throw new NotImplementedException();
        }

        public void ActivatePatient(IPatientBasePatient patient)
        {
            throw new NotImplementedException();
        }

        public void DeactivatePatient(IPatientBasePatient patient)
        {
            throw new NotImplementedException();
        }

        public void SelectPatient(IPatientBasePatient patient)
        {
            throw new NotImplementedException();
        }

        public IList<IPatientBaseSession> GetSessionHeaders(Guid patientId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The only member holding real state; it is set once by the constructor and read by
        /// GetClientChildren.
        /// </summary>
        public Data.Common.IPatientBaseDataProvider PatientBaseDataProvider
        {
            get; private set;
        }

        public IList<IPatientBaseSession> GetSessions(Guid patientId)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<IPatientBaseAction> GetActionHeaders(DateTime actionGroup, Guid patientId)
        {
            throw new NotImplementedException();
        }

        public IList<IPatientBaseAction> GetActions(DateTime actionGroup, Guid patientId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// PatientBaseAction.Save calls SaveAction on its API before broadcasting, so saving an
        /// action bound to this API throws and no broadcast happens.
        /// </summary>
        public Guid SaveAction(IPatientBaseAction action)
        {
            throw new NotImplementedException();
        }

        public void MergeClient(Guid parentId, Guid childId)
        {
            throw new NotImplementedException();
        }

        public void UnLinkClient(Guid clientId)
        {
            throw new NotImplementedException();
        }

        public void LinkClients(Guid parentId, Guid childId)
        {
            throw new NotImplementedException();
        }

        public void ShowTargetAudienceLocaleDialog(ref string region, ref string country, ref string targetAudience, ref string locale)
        {
            throw new NotImplementedException();
        }

        public bool ShowLegacyDatabaseUpgradeDialog(string databaseName)
        {
            throw new NotImplementedException();
        }

        public void ShowRestartRequiredPopupMessage()
        {
            throw new NotImplementedException();
        }

        public string ChooseInactiveDatabaseDialog()
        {
            throw new NotImplementedException();
        }

        public string UpgradeLegacyInactiveDatabaseDialog()
        {
            throw new NotImplementedException();
        }

        public void UpdateTargetAudienceLocaleInDatabase(string targetAudience, string locale)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// The cast sits inside the try block, so a provider that does not implement
        /// IPatientBaseClientManagement is logged like any other failure. A null result from the
        /// provider, or any exception, yields an empty list. Each returned client is turned into a
        /// patient bound to this preview API.
        /// </summary>
        public IList<IPatientBasePatient> GetClientChildren(Guid clientId)
        {
            var result = new List<IPatientBasePatient>();

            try
            {
                var clients = ((Data.Common.IPatientBaseClientManagement) PatientBaseDataProvider).GetChildrenOfClient(
                    SessionToken, clientId);

                if (clients != null)
                {
                    result.AddRange(
                        clients.Select(client => PatientBasePatient.CreatePatient(this, client)));
                }
            }
            catch (Exception ex)
            {
                // Logged through the PatientBaseAPI type's logger; the exception is not rethrown,
                // so callers cannot tell a failure from a client with no children.
                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(typeof(PatientBaseAPI)).Error("Error get client children", ex);
            }

            return result;
        }
    }
}
