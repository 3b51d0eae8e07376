#region Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

#endregion

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.DataVirtualization
{
    /// <summary>
    /// Class which will implement IItemsProvider for Linkable Clients list.
    /// </summary>
    internal class LinkablePatientItemsProvider : IItemsProvider<IPatientBasePatient>
    {
        /// <summary>
        /// Gets or Sets the PatientBase Object
        /// </summary>
        private readonly IPatientBaseAPI _patientBaseApi;

        /// <summary>
        /// Parent patient to which other patients are linked
        /// </summary>
        private readonly IPatientBasePatient _parentPatient;

        /// <summary>
        /// Gets or Sets the SearchText
        /// </summary>
        private string SearchText { get; set; }

        /// <summary>
        /// Object of LinkablePatientItemsProvider class which will initialize the instances of PatientBaseApi, SearchText and parent patient.
        /// </summary>
        /// <param name="patientBaseAPI">Imports PatientBaseAPI</param>
        /// <param name="searchText">Imports search term</param>
        /// <param name="parentPatient">Parent patient</param>
        public LinkablePatientItemsProvider(IPatientBaseAPI patientBaseAPI, string searchText, IPatientBasePatient parentPatient)
        {
            this._patientBaseApi = patientBaseAPI;
            this.SearchText = searchText;
             _parentPatient = parentPatient;
        }

        /// <summary>
        /// Method which will return the fetch count from GetSearchPatientDataForRange
        /// </summary>
        /// <returns>Fetch count</returns>
        public int FetchCount()
        {
            int countTotal = 0;
            // Asks for one row only to get the total match count through countTotal; the row is
            // discarded. Null or empty search text is sent as an empty string. This total includes
            // patients that GetLinkableCount leaves out.
            this._patientBaseApi.GetSearchPatientDataForRange(string.IsNullOrEmpty(this.SearchText) ? "" : this.SearchText, 0, 1, out countTotal);
            return countTotal;
        }
        public int GetLinkableCount()
        {
            int countTotal = 0;
            // Fetches up to 100000 rows in one call and filters them in memory; matches beyond
            // that limit are not counted.
            var patints = this._patientBaseApi.GetSearchPatientDataForRange(string.IsNullOrEmpty(this.SearchText) ? "" : this.SearchText, 0, 100000, out countTotal);
            var patientCount = 0;
            foreach (var patient in patints)
            {
                // A patient counts as linkable when it has no children, no parent and is not the
                // parent patient itself. _parentPatient must not be null here.
                if (patient != null && patient.HasChildren == false && patient.HasParent == false && patient.ID != _parentPatient.ID)
                {
                    patientCount++;
                }
                    
            }
            return patientCount;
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
            // Returns the search page as it comes, without the linkable filter used in
            // GetLinkableCount.
            return this._patientBaseApi.GetSearchPatientDataForRange(string.IsNullOrEmpty(this.SearchText) ? "" : this.SearchText, startIndex, count, out countTotal).ToList();
        }
    }
}
