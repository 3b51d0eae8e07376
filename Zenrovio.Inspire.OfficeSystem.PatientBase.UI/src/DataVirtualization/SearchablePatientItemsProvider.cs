#region Directives

using System;
using System.Collections.Generic;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

#endregion

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.DataVirtualization
{
    /// <summary>
    /// Class which will implement IItemsProvider for Searchable clients list.
    /// </summary>
    internal class SearchablePatientItemsProvider : IItemsProvider<IPatientBasePatient>
    {
        #region Properties

        /// <summary>
        /// Gets or Sets the SearchText
        /// </summary>
        private string SearchText { get; set; }

        /// <summary>
        /// Guid.Empty means no explicit selection, and the API's CurrentPatient is marked instead.
        /// </summary>
        private Guid _selectedClientGuid;
        /// <summary>
        /// Gets or Sets the PatientBase Object
        /// </summary>
        private readonly IPatientBaseAPI _patientBaseApi;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor implementation.
        /// </summary>
        /// <param name="patientBaseAPI">pbAPI object.</param>
        /// <param name="searchText">Search text for patients.</param>
        public SearchablePatientItemsProvider(IPatientBaseAPI patientBaseAPI, string searchText, Guid selectGuid)
        {
            this._patientBaseApi = patientBaseAPI;
            this.SearchText = searchText;
            _selectedClientGuid = selectGuid;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Method which will return the fetch count from GetSearchPatientDataForRange
        /// </summary>
        /// <returns>Fetch count</returns>
        public int FetchCount()
        {
            int countTotal = 0;
            // Asks for one row only to get the total match count through countTotal. Null or empty
            // search text is sent as an empty string.
            this._patientBaseApi.GetSearchPatientDataForRange(string.IsNullOrEmpty(this.SearchText) ? "" : this.SearchText, 0, 1, out countTotal);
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
            int countTotal = 0;
            // countTotal is filled by this call but not used here.
            var patients =  this._patientBaseApi.GetSearchPatientDataForRange(string.IsNullOrEmpty(this.SearchText) ? "" : this.SearchText, startIndex, count, out countTotal);
            var tempPatients = new List<IPatientBasePatient>();
            foreach (var patient in patients)
            {

                // IsSelected is only ever set to true, never cleared, so a flag already set on a
                // returned patient stays set.
                if (_selectedClientGuid == System.Guid.Empty)
                {
                    // With no explicit Guid, the current patient is marked when there is one.
                    if (_patientBaseApi.CurrentPatient != null && patient.ID == _patientBaseApi.CurrentPatient.ID)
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

                // Every fetched patient is returned; the selection check sets a flag and never
                // filters.
                tempPatients.Add(patient);
            }
            return tempPatients;
        }
        #endregion
    }
}
