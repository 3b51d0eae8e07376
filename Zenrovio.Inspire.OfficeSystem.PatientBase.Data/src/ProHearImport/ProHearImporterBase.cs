#region

using System;
using System.Data;
using System.Data.Odbc;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import;
using Zenrovio.PatientBase.Config;

#endregion

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.ProHearImport
{
    /// <summary>
    /// Prohear Import Class.
    /// </summary>
    public abstract class ProHearImporterBase : IProHearImport, IImport
    {
        #region Public Methods
        /// <summary>
        /// Same check as the outer import class: false on any failure to open the source.
        /// </summary>
        public bool VerifyDatabase()
        {
            BasicLogManager.GetLogger(typeof(ProHearImporterBase)).Debug("PB ProHearImporterBase.VerifyDatabase()");
            using (var conn = new OdbcConnection(SourceDbConnectionString))
            {
                try
                {
                    conn.Open();
                    return true;
                }
                catch
                {
                    return false;
                }
                finally
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                }
            }
        }

        public abstract void Import();

        public abstract void CommitImport();

        /// <summary>
        /// Requires RunImport to have run; before that the engine field is null.
        /// </summary>
        public virtual void CancelImport()
        {
            _phImport.Cancel();
        }
        
        public virtual ISearchResult GetPreviewData()
        {
            BasicLogManager.GetLogger(typeof(ProHearImporterBase)).Debug("PB ProHearImporterBase.GetPreviewData()");
            SqlPatientBaseDataProvider tempPatientBaseDataProvider = new SqlPatientBaseDataProvider(TargetDbConnectionString);
            IClientStatistics clientStatistics = tempPatientBaseDataProvider.GetClientStatistics();
            
            // Page size equals the total client count, so the first page holds every client in the
            // target database.
            return tempPatientBaseDataProvider.PerformPatientSearch(1, clientStatistics.TotalClientsCount, string.Empty);
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when [import progress].
        /// </summary>
        public event EventHandler<ImportProgressEventArgs> ImportProgress;

        /// <summary>
        /// Runs the import.
        /// </summary>
        protected void RunImport()
        {
            // The target connection string carries a password, so it is stripped before logging.
            BasicLogManager.GetLogger(typeof(ProHearImporterBase)).Debug(
                string.Format("PB ProHearImporterBase.RunImport(): DatabasePath = {0}, SourceDbConnectionString = {1}, TargetDbConnectionString = {2}, UserId = {3}",
                DatabasePath, SourceDbConnectionString, PatientBaseConfig.StripPasswordFromConnectionString(TargetDbConnectionString), UserId));

            // The engine is created here, so ErrorCount and CancelImport are only valid after this
            // point.
            _phImport = ImportEngine.Create(ProHearDataProvider, TargetDbConnectionString);
             _phImport.ImportProgress += (sender, args) => OnImportProgress(args);
             _phImport.RunImport(UserId);
        }

        /// <summary>
        /// Raises the <see cref="E:ImportProgress" /> event.
        /// </summary>
        /// <param name="e">The <see cref="ImportProgressEventArgs"/> instance containing the event data.</param>
        protected virtual void OnImportProgress(ImportProgressEventArgs e)
        {
            EventHandler<ImportProgressEventArgs> handler = this.ImportProgress;
            if (handler != null) handler(this, e);
        }
        #endregion
                
        #region Properties
        /// <summary>
        /// Created lazily and cached; the connection string is captured on first access, so later
        /// changes to SourceDbConnectionString have no effect on it.
        /// </summary>
        protected IDataProvider ProHearDataProvider
        {
            get
            {
                if (_phDataProvider == null)
                {
                    _phDataProvider = new ProHear32DataProvider();
                    _phDataProvider.ConnectionString = SourceDbConnectionString;
                    _phDataProvider.ImportProgress += (sender, args) => OnImportProgress(args);
                }
                return _phDataProvider;
            }
        }

        /// <summary>
        /// Gets or sets the database path.
        /// </summary>
        /// <value>The database path.</value>
        public string DatabasePath { get; set; }

        /// <summary>
        /// Gets or sets the source db connection string.
        /// </summary>
        /// <value>The source db connection string.</value>
        public string SourceDbConnectionString { get; set; }

        /// <summary>
        /// Gets the target db connection string.
        /// </summary>
        /// <value>The target db connection string.</value>
        public string TargetDbConnectionString { get; protected set; }

        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        /// <value>The user id.</value>
        public Guid UserId { get; set; }
        
        /// <summary>
        /// Gets the error count.
        /// </summary>
        /// <value>The error count.</value>
        public int ErrorCount { get { return _phImport.ImportErrors.ErrorCount; } }
        
        /// <summary>
        /// Gets the imported client count.
        /// </summary>
        /// <value>The imported client count.</value>
        public int ImportedClientCount { get { return ProHearDataProvider.ClientList.Count; } }
        #endregion

        #region Private Fields
        
        private IDataProvider _phDataProvider;
        private IImportEngine _phImport;

        #endregion
    }
}
