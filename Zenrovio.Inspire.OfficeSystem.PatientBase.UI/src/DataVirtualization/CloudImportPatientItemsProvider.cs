#region Directives

using System.Collections.Generic;
using System.Linq;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

#endregion

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.DataVirtualization
{
    /// <summary>
    /// Class which will implement IItemsProvider for Cloud Import Clients list.
    /// </summary>
    public class CloudImportPatientItemsProvider : IItemsProvider<IPatientBasePatient>
    {
        #region Members

        /// <summary>
        /// Gets or Sets the PatientBase Object
        /// </summary>
        private readonly IPatientBaseAPI patientBaseApi;

        /// <summary>
        /// SQL manager used to manage data.
        /// </summary>
        private readonly SqlDatabaseManager sqlDbManager;

        #endregion

        #region Constructor

        /// <summary>
        /// Object of CloudImportPatientItemsProvider class which will initialize the instances of PatientBaseApi and SQL database manager.
        /// </summary>
        /// <param name="sqlDbManager">SQL database manager object</param>
        public CloudImportPatientItemsProvider(SqlDatabaseManager sqlDbManager)
        {
            // Patients built by this provider use a preview API over the temp database connection,
            // not an API supplied by the caller.
            SqlPatientBaseDataProvider dataProvider = new SqlPatientBaseDataProvider(sqlDbManager.GetTempDbConnectionString());
            this.patientBaseApi = new PatientBasePreviewApi(dataProvider);
            this.sqlDbManager = sqlDbManager;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Method which will returns fetched count.
        /// </summary>
        /// <returns>value of fetched count.</returns>
        public int FetchCount()
        {
            // Requests a one-row page only to read its ResultCount.
            return GetPreviewTotalDataCount(0, 1);
        }

        /// <summary>
        /// Method which will returns the collection of patients.
        /// </summary>
        /// <param name="startIndex">starting index.</param>
        /// <param name="count">number of patients to be fetched.</param>
        /// <returns>List of patients between start index and count.</returns>
        public IList<IPatientBasePatient> FetchRange(int startIndex, int count)
        {
            return GetPreviewData(startIndex, count);
        }

        /// <summary>
        /// Fetches patients from preview cloud database.
        /// </summary>
        /// <param name="start">Start index</param>
        /// <param name="count">Fetch count</param>
        /// <returns>Fetched patients</returns>
        public IList<IPatientBasePatient> GetPreviewData(int start, int count)
        {
            // Every call queries again; nothing is cached between pages.
            ISearchResult searchResults = this.sqlDbManager.GetPreviewData(start, count);

            // Capacity is preset to count, but the list may hold fewer. It is empty, never null,
            // when there is no result or no Clients. A negative count throws here.
            List<IPatientBasePatient> patients = new List<IPatientBasePatient>(count);

            if (searchResults != null && searchResults.Clients != null)
            {
                // Each raw client is wrapped as a patient bound to this provider's preview API.
                patients.AddRange(searchResults.Clients.Select(patient => PatientBasePatient.CreatePatient(this.patientBaseApi, patient)));
            }

            return patients;
        }

        /// <summary>
        /// Method to be used to fetch total preview clients from cloud db.
        /// </summary>
        /// <param name="start">Start index</param>
        /// <param name="count">Fetch count</param>
        /// <returns>Preview clients count</returns>
        public int GetPreviewTotalDataCount(int start, int count)
        {
            int totalCount = 0;

            // The returned clients are discarded; only ResultCount is kept, and a null result
            // gives 0.
            ISearchResult searchResults = this.sqlDbManager.GetPreviewData(start, count);

            if (searchResults != null)
            {
                totalCount = searchResults.ResultCount;
            }

            return totalCount;
        }

        /// <summary>
        /// Method to be used to fetch local preview clients from cloud db.
        /// </summary>
        /// <param name="start">Start index</param>
        /// <param name="count">Fetch count</param>
        /// <returns>Preview local clients count</returns>
        public int GetPreviewLocalDataCount(int start, int count)
        {
            int localCount = 0;

            // Same query as GetPreviewTotalDataCount, but reads LocalCount instead; a null result
            // gives 0.
            ISearchResult searchResults = this.sqlDbManager.GetPreviewData(start, count);

            if (searchResults != null)
            {
                localCount = searchResults.LocalCount;
            }

            return localCount;
        }

        #endregion
    }
}
