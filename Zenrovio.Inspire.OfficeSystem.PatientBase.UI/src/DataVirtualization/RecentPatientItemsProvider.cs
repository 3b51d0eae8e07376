#region Directives
using System.Collections.Generic;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
#endregion

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.DataVirtualization
{
    using System;

    /// <summary>
    /// Class which will implement IItemsProvider for Recent Clients list.
    /// </summary>
    internal class RecentPatientItemsProvider : IItemsProvider<IPatientBasePatient>
    {
        private readonly IPatientBaseAPI _patientBaseAPI;
        /// <summary>
        /// Guid.Empty means no explicit selection, and the API's CurrentPatient is marked instead.
        /// </summary>
        private Guid _selectedClientGuid;
        /// <summary>
        /// Object of RecentPatientItemsProvider class which will initialize the instances of PatientBaseApi and the selected client.
        /// </summary>
        /// <param name="patientBaseAPI">Imports PatientBaseAPI</param>
        public RecentPatientItemsProvider(IPatientBaseAPI patientBaseAPI, Guid selectGuid)
        {
            this._patientBaseAPI = patientBaseAPI;
            _selectedClientGuid = selectGuid;
        }

        /// <summary>
        /// Method which will return the fetch count from GetRecentPatientDataForRange
        /// </summary>
        /// <returns>Fetch count</returns>
        public int FetchCount()
        {
            int countTotal;
            // Requests up to 1000 rows only to read countTotal from the out parameter; the rows
            // are discarded.
            this._patientBaseAPI.GetRecentPatientDataForRange(0, 1000, out countTotal);
            return countTotal;
        }

        /// <summary>
        /// Method which will return the List of clients.
        /// </summary>
        /// <param name="startIndex">Start index which will indicate the index of first patient to return.</param>
        /// <param name="count">Number which will indicate the number of patients to return.</param>
        /// <returns>List of patients between start index and count.</returns>
        public IList<IPatientBasePatient> FetchRange(int startIndex, int count)
        {
            int countTotal;
            var patients = this._patientBaseAPI.GetRecentPatientDataForRange(startIndex, count, out countTotal);
            var tempPatients = new List<IPatientBasePatient>();
            foreach (var patient in patients)
            {
                // With Guid.Empty the current patient is marked when there is one; otherwise only
                // the patient whose ID matches _selectedClientGuid. IsSelected is only set, never
                // cleared.
                if (_selectedClientGuid == System.Guid.Empty)
                {
                    if (_patientBaseAPI.CurrentPatient != null && patient.ID == _patientBaseAPI.CurrentPatient.ID)
                    {
                        patient.IsSelected = true;
                    }
                }
                else
                {
                    if (patient.ID == _selectedClientGuid)
                    {
                        patient.IsSelected = true;
                    }
                }

                // No filtering: the page holds exactly what the API returned for this range.
                tempPatients.Add(patient);
            }

            return tempPatients;
        }
    }
}
