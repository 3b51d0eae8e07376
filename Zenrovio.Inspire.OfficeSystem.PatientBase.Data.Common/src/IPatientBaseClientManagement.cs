/*
 * Client operations behind the data provider: paged searches, recent patients, action lists,
 * patient details, add, update, activate, deactivate and select, action writes, and parent-child
 * linking. Every member except PerformPatientSearch, GetClientStatistics and GetClientsForExport
 * takes a session token first.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    public interface IPatientBaseClientManagement
    {
        /// <summary>
        /// The two SearchPatientList overloads differ in matching a text value or a birth date;
        /// both take a starting record and a count.
        /// </summary>
        ISearchResult SearchPatientList(Guid sessionToken, int startingRecord, int count, string searchValue);
        ISearchResult SearchPatientList(Guid sessionToken, int startingRecord, int count, DateTime birthdate);
        ISearchResult PerformPatientSearch(int startingRecord, int count, string searchValue);
        ISearchResult GetRecentPatients(Guid sessionToken, int startingRecord, int count);
        List<IActionData> GetActionList(Guid sessionToken, Guid patientId, bool includeDataBlobs);
        List<IActionData> GetActionListByActionGroup(Guid sessionToken, Guid clientId, DateTime startDate, DateTime endDate, bool includeDataBlobs);
        IClient GetPatientDetails(Guid sessionToken, Guid clientId);
        Guid AddPatient(Guid sessionToken, IPatientBasePatientDataContainer patientData);
        void UpdatePatient(Guid sessionToken, Guid patientId, IPatientBasePatientDataContainer patientData);
        void ActivatePatient(Guid sessionToken, Guid patientId);
        void DeactivatePatient(Guid sessionToken, Guid patientId);
        void SelectPatient(Guid sessionToken, Guid patientId);
        Guid WriteAction(Guid sessionToken, IActionData actionData);
        /// <summary>
        /// These three calls and GetChildrenOfClient take parent and child ids, matching the
        /// ParentId and HasChildren properties on IClient.
        /// </summary>
        void MergeChildWithParent(Guid sessionToken, Guid parentId, Guid childId);
        void UnlinkChildFromParent(Guid sessionToken, Guid childId);
        void LinkClients(Guid sessionToken, Guid parentId, Guid childId);
        List<IClient> GetChildrenOfClient(Guid sessionToken, Guid parentId);
        IClientStatistics GetClientStatistics();
        List<IClient> GetClientsForExport();
    }
}
