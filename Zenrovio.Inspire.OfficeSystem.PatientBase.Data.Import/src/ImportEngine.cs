/*
 * Copies client records and their fitting actions from an IDataProvider source into a SQL Server
 * target database through stored procedures. Create picks a CloudImport or LocalImport engine from
 * the provider's DatabaseType, gives it the provider, the target connection string and a fresh
 * error collection, and then calls Initialize. Initialize loads the encryption info from the
 * target database, so the connection string must be set before it runs. The subclass's RunImport
 * drives ImportClients, which for each client fetches the data, assigns ids, inserts the client
 * and then its actions, recording per-record failures in ImportErrors instead of stopping. A
 * cancel flag is checked between clients, progress goes out through the ImportProgress event, and
 * OptimizeDatabase runs a maintenance procedure under admin credentials.
 */
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.PatientBase.Config;
using Zenrovio.PatientBase.Security;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
   /// <summary>
   /// Subclasses supply RunImport and may override the virtual steps for insertion, encryption,
   /// user-id mapping, initialization and optimization.
   /// </summary>
   public abstract class ImportEngine : IImportEngine
   {
      #region Constructors and Destructors
      /// <summary>
      /// Initializes a new instance of the <see cref="ImportEngine"/> class.
      /// </summary>
      public ImportEngine()
      {
         // A new engine starts uncancelled and with optimization switched on; callers turn
         // OptimizeDatabaseAfterImport off before RunImport to skip the optimize step.
         IsCancelled = false;
         OptimizeDatabaseAfterImport = true;
      }
      #endregion

      #region Properties and Indexers
      /// <summary>
      /// Gets or sets the provider.
      /// </summary>
      /// <value>
      /// The provider.
      /// </value>
      public IDataProvider Provider { get; set; }

      /// <summary>
      /// Gets or sets the connection string.
      /// </summary>
      /// <value>
      /// The connection string.
      /// </value>
      public string ConnectionString { get; set; }

      /// <summary>
      /// Gets or sets the import errors.
      /// </summary>
      /// <value>
      /// The import errors.
      /// </value>
      public ImportErrors ImportErrors { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether the database should be optimized
      /// after importing data.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [optimize database after import]; otherwise, <c>false</c>.
      /// </value>
      public bool OptimizeDatabaseAfterImport { get; set; }
      #endregion

      #region Public static methods

      /// <summary>
      /// Creates the specified provider.
      /// </summary>
      /// <param name="provider">The provider.</param>
      /// <param name="targetDbconnectionString">The target dbconnection string.</param>
      public static IImportEngine Create(IDataProvider provider, string targetDbconnectionString)
      {
         IImportEngine engine = null;
         // A Cloud database type gets CloudImport; every other DatabaseType value falls through to
         // LocalImport.
         if (provider.DatabaseType == DatabaseType.Cloud)
         {
            engine = new CloudImport();
         }
         else
         {
            engine = new LocalImport();
         }

         engine.Provider = provider;
         engine.ConnectionString = targetDbconnectionString;
         // Each engine gets its own error collection, so failed records from one engine are kept
         // apart from another's.
         engine.ImportErrors = new ImportErrors();
         // Initialize runs last because it reads ConnectionString to load the encryption info. If
         // that load throws, Create throws as well and returns no engine.
         engine.Initialize();

         return engine;
      }
      #endregion

      #region Public Methods
      /// <summary>
      /// Implementations decide the order of steps; LocalImport fetches provider data, imports
      /// clients, then optionally optimizes, checking IsCancelled before each step.
      /// </summary>
      public abstract void RunImport(Guid userId);

      /// <summary>
      /// Initializes this instance.
      /// </summary>
      public virtual void Initialize()
      {
         // Overrides should call this base method, because InsertClient needs the encryption
         // service it creates before any protected field can be encrypted.
         InitializeEncryptionService();
      }
      #endregion

      #region Public Events methods
      /// <summary>
      /// Occurs when import progress is made.
      /// </summary>
      public event EventHandler<ImportProgressEventArgs> ImportProgress;
      #endregion

      /// <summary>
      /// Cancels this instance.
      /// </summary>
      public void Cancel()
      {
         // Setting the flag does not interrupt work in progress. ImportClients reads it only at
         // the top of each client iteration, so the current client and its actions still finish.
         IsCancelled = true;
      }

      #region Protected Properties and Indexers
      /// <summary>
      /// A thread-safe indicator as to whether this import should be cancelled.
      /// </summary>
      protected bool IsCancelled
      {
         get
         {
            return _cancel;
         }

         // Only this class can write the flag, from the constructor and Cancel; writes take
         // _cancelFlagLock.
         private set
         {
            lock (_cancelFlagLock)
            {
               _cancel = value;
            }
         }
      }
      #endregion

      #region Protected Methods
      /// <summary>
      /// Imports the clients.
      /// </summary>
      protected void ImportClients()
      {
         // A null client list means there is nothing to import, and no progress event is raised.
         if (Provider.ClientList == null)
         {
            return;
         }
         // The count is pre-incremented in the event, so with 3 clients the events report 1 of 3,
         // 2 of 3 and 3 of 3. Each event fires before its client is fetched, so a client that
         // later fails is still counted.
         int importCount = 0;
         int total = Provider.ClientList.Count;
         foreach (var clientId in Provider.ClientList)
         {
            // Returning here leaves the clients already inserted in the target database; nothing
            // is rolled back.
            if (IsCancelled)
            {
               return;
            }
            IPbClient client = null;

            try
            {
               OnImportProgress(new ImportProgressEventArgs(ImportEvent.ImportClients, total, ++importCount));
               client = Provider.GetClientData(clientId);
               var fittingActions = Provider.GetActionsForClient(client);
               // GetId keeps a source id that parses as a GUID. Any other source id gets a new
               // random GUID on every call, so re-importing such a client gives it a different id
               // each time.
               var clientGuid = GetId((client as IPbDataItem).SourceId);
               client.Id = clientGuid;
               // The client row is written before its actions, and each action is then given
               // client.Id as its ClientId.
               InsertClient(client);
               ImportFittingActions(fittingActions, client.Id);
            }
            catch (Exception ex)
            {
               // client is still null when GetClientData itself threw, so the log shows the empty
               // GUID text and AddError receives null.
               var clientIdString = client != null ? (client as IPbDataItem).SourceId : Guid.Empty.ToString();
               BasicLogManager.GetLogger(typeof(CloudImport)).Error(
                 string.Format(CultureInfo.InvariantCulture, "PB ImportEngine.ImportClients(): Error importing client with id = {0}. Message = {1}", clientIdString, ex.Message));
               ImportErrors.AddError<IPbClient>(client);
            }
         }
      }

      /// <summary>
      /// Executes the import procedure.
      /// </summary>
      /// <param name="procedureName">Name of the procedure.</param>
      /// <param name="parameters">The parameters.</param>
      protected void ExecuteImportProcedure(string procedureName, List<SqlParameter> parameters)
      {
         // Every call opens its own connection, so each client and each action is a separate round
         // trip, with no transaction spanning a client and its actions.
         using (var connection = new SqlConnection(ConnectionString))
         {
            using (var cmd = new SqlCommand())
            {
               cmd.CommandType = CommandType.StoredProcedure;
               cmd.CommandText = procedureName;
               cmd.Connection = connection;
               // A null list runs the procedure with no parameters.
               if (parameters != null)
               {
                  cmd.Parameters.AddRange(parameters.ToArray());
               }
               try
               {
                  connection.Open();
                  cmd.CommandTimeout = 3600; // Wait as much as an hour
                  cmd.ExecuteNonQuery();
               }
               finally
               {
                  // The connection is closed only if it reached the Open state; a failed Open
                  // leaves nothing to close, and the using block disposes it either way.
                  if (connection.State == ConnectionState.Open)
                  {
                     connection.Close();
                  }
               }
            }
         }
      }

      /// <summary>
      /// Inserts the client.
      /// </summary>
      /// <param name="client">The client.</param>
      protected virtual void InsertClient(IPbClient client)
      {
         // Optional values are added only when present, so any parameter left out takes whatever
         // default usp_PbImportClient declares. Parameter names must match that procedure's names.
         var parameters = new List<SqlParameter>();

         parameters.Add(new SqlParameter() { ParameterName = "id", SqlDbType = SqlDbType.UniqueIdentifier, Value = client.Id });

         if (client.ParentId != Guid.Empty)
         {
            parameters.Add(new SqlParameter() { ParameterName = "parentId", SqlDbType = SqlDbType.UniqueIdentifier, Value = client.ParentId });
         }
         if (client.FirstName != null)
         {
            parameters.Add(new SqlParameter() { ParameterName = "firstName", SqlDbType = SqlDbType.NVarChar, Value = client.FirstName });
         }
         parameters.Add(new SqlParameter() { ParameterName = "lastName", SqlDbType = SqlDbType.NVarChar, Value = client.LastName });

         if (client.MiddleName != null)
         {
            parameters.Add(new SqlParameter() { ParameterName = "middleName", SqlDbType = SqlDbType.NVarChar, Value = client.MiddleName });
         }
         // The Gender enum is sent as its integer value in a SmallInt parameter.
         parameters.Add(new SqlParameter() { ParameterName = "gender", SqlDbType = SqlDbType.SmallInt, Value = (int)client.Gender });

         if (client.SocialSecurityNumber != null)
         {
            // Identity and contact fields (social security number, birth date, phones, address
            // lines, city, postal code, email) are encrypted to byte arrays and sent as VarBinary.
            // Names, state, country, occupation and comments go as plain NVarChar.
            parameters.Add(new SqlParameter() { ParameterName = "socialSecurityNumber", SqlDbType = SqlDbType.VarBinary, Value = EncryptDataForStorage(client.SocialSecurityNumber) });
         }
         if (client.Occupation != null)
         {
            parameters.Add(new SqlParameter() { ParameterName = "occupation", SqlDbType = SqlDbType.NVarChar, Value = client.Occupation });
         }
         // BirthDate is a non-nullable DateTime, so the separate WasNull flag decides whether it
         // is sent. Invariant culture keeps the encrypted text the same regardless of the
         // machine's locale settings.
         if (!client.BirthdateWasNull)
         {
            parameters.Add(new SqlParameter() { ParameterName = "birthdate", SqlDbType = SqlDbType.VarBinary, Value = EncryptDataForStorage(client.BirthDate.ToString(CultureInfo.InvariantCulture)) });
         }
         if (client.HomePhone != null)
         {
            parameters.Add(new SqlParameter() { ParameterName = "homePhone", SqlDbType = SqlDbType.VarBinary, Value = EncryptDataForStorage(client.HomePhone) });
         }
         if (client.MobilePhone != null)
         {
            parameters.Add(new SqlParameter() { ParameterName = "mobilePhone", SqlDbType = SqlDbType.VarBinary, Value = EncryptDataForStorage(client.MobilePhone) });
         }
         if (client.WorkPhone != null)
         {
            parameters.Add(new SqlParameter() { ParameterName = "workPhone", SqlDbType = SqlDbType.VarBinary, Value = EncryptDataForStorage(client.WorkPhone) });
         }
         if (client.AddressLine1 != null)
         {
            parameters.Add(new SqlParameter() { ParameterName = "addressLine1", SqlDbType = SqlDbType.VarBinary, Value = EncryptDataForStorage(client.AddressLine1) });
         }
         if (client.AddressLine2 != null)
         {
            parameters.Add(new SqlParameter() { ParameterName = "addressLine2", SqlDbType = SqlDbType.VarBinary, Value = EncryptDataForStorage(client.AddressLine2) });
         }
         if (client.City != null)
         {
            parameters.Add(new SqlParameter() { ParameterName = "city", SqlDbType = SqlDbType.VarBinary, Value = EncryptDataForStorage(client.City) });
         }
         if (client.State != null)
         {
            parameters.Add(new SqlParameter() { ParameterName = "state", SqlDbType = SqlDbType.NVarChar, Value = client.State });
         }
         if (client.PostalCode != null)
         {
            parameters.Add(new SqlParameter() { ParameterName = "postalCode", SqlDbType = SqlDbType.VarBinary, Value = EncryptDataForStorage(client.PostalCode) });
         }
         if (client.Country != null)
         {
            parameters.Add(new SqlParameter() { ParameterName = "country", SqlDbType = SqlDbType.NVarChar, Value = client.Country });
         }
         if (client.EmailAddress != null)
         {
            parameters.Add(new SqlParameter() { ParameterName = "emailAddress", SqlDbType = SqlDbType.VarBinary, Value = EncryptDataForStorage(client.EmailAddress) });
         }
         if (client.Comments != null)
         {
            parameters.Add(new SqlParameter() { ParameterName = "comments", SqlDbType = SqlDbType.NVarChar, Value = client.Comments });
         }
         parameters.Add(new SqlParameter() { ParameterName = "active", SqlDbType = SqlDbType.Bit, Value = client.Active });

         // Like the birth date, these bools carry WasNull flags; when a flag is set the parameter
         // is omitted rather than sent as false.
         if (!client.UnlinkedWasNull)
         {
            parameters.Add(new SqlParameter() { ParameterName = "unlinked", SqlDbType = SqlDbType.Bit, Value = client.Unlinked });
         }
         if (!client.MergedWithParentWasNull)
         {
            parameters.Add(new SqlParameter() { ParameterName = "mergedWithParent", SqlDbType = SqlDbType.Bit, Value = client.MergedWithParent });
         }
         // The author id goes through GetUserIdForTargetDb. The base method returns it unchanged,
         // while LocalImport replaces it with the user id passed to RunImport.
         parameters.Add(new SqlParameter() { ParameterName = "lastModifiedBy", SqlDbType = SqlDbType.UniqueIdentifier, Value = GetUserIdForTargetDb(client.LastModifiedBy.Id) });
         parameters.Add(new SqlParameter() { ParameterName = "lastModifiedDate", SqlDbType = SqlDbType.DateTime, Value = client.LastModifiedDate });

         if (client.OriginalMachineId != Guid.Empty)
         {
            parameters.Add(new SqlParameter() { ParameterName = "originalMachineId", SqlDbType = SqlDbType.UniqueIdentifier, Value = client.OriginalMachineId });
         }

         // The later of the two dates is sent. A client modified at 10:00 whose last action was at
         // 09:00 gets 10:00; when the two are equal, the else branch sends the same value.
         if (client.LastModifiedDate > client.MostRecentActionDate)
         {
            parameters.Add(new SqlParameter() { ParameterName = "recentActivityDate", SqlDbType = SqlDbType.DateTime, Value = client.LastModifiedDate });
         }
         else
         {
            parameters.Add(new SqlParameter() { ParameterName = "recentActivityDate", SqlDbType = SqlDbType.DateTime, Value = client.MostRecentActionDate });
         }
         parameters.Add(new SqlParameter() { ParameterName = "importedFromPH", SqlDbType = SqlDbType.Bit, Value = client.ImportedFromPh });

         ExecuteImportProcedure("usp_PbImportClient", parameters);
      }

      /// <summary>
      /// Inserts the fitting action.
      /// </summary>
      /// <param name="fittingAction">The fitting action.</param>
      protected virtual void InsertFittingAction(IPbActionData fittingAction)
      {
         var parameters = new List<SqlParameter>();
         // Both ids were set by ImportFittingActions just before this call, from the action's
         // source id and the owning client's id.
         parameters.Add(new SqlParameter() { ParameterName = "id", SqlDbType = SqlDbType.UniqueIdentifier, Value = fittingAction.Id });
         parameters.Add(new SqlParameter() { ParameterName = "clientId", SqlDbType = SqlDbType.UniqueIdentifier, Value = fittingAction.ClientId });
         if (fittingAction.OriginalId != Guid.Empty)
         {
            parameters.Add(new SqlParameter() { ParameterName = "originalId", SqlDbType = SqlDbType.UniqueIdentifier, Value = fittingAction.OriginalId });
         }
         if (fittingAction.Description != null)
         {
            parameters.Add(new SqlParameter() { ParameterName = "description", SqlDbType = SqlDbType.NVarChar, Value = fittingAction.Description });
         }
         // ActionGroup is a DateTime and is sent as a DateTime parameter.
         parameters.Add(new SqlParameter() { ParameterName = "actionGroup", SqlDbType = SqlDbType.DateTime, Value = fittingAction.ActionGroup });
         parameters.Add(new SqlParameter() { ParameterName = "moduleId", SqlDbType = SqlDbType.Int, Value = fittingAction.ModuleId });

         if (fittingAction.SerialNumber != null)
         {
            parameters.Add(new SqlParameter() { ParameterName = "serialNumber", SqlDbType = SqlDbType.NVarChar, Value = fittingAction.SerialNumber });
         }
         // The ActionType enum is sent as its integer value.
         parameters.Add(new SqlParameter() { ParameterName = "dataTypeCode", SqlDbType = SqlDbType.Int, Value = (int)fittingAction.DataTypeCode });
         parameters.Add(new SqlParameter() { ParameterName = "dataTypeFormat", SqlDbType = SqlDbType.Int, Value = fittingAction.DataTypeFormat });

         if (!fittingAction.DataTypeFormatExtWasNull)
         {
            parameters.Add(new SqlParameter() { ParameterName = "dataTypeFormatExt", SqlDbType = SqlDbType.Int, Value = fittingAction.DataTypeFormatExt });
         }
         if (fittingAction.PublicData != null)
         {
            // Public and private payloads are compressed with DataUtilities.CompressData and sent
            // as NVarChar; unlike the client's contact fields, they are not encrypted here.
            parameters.Add(new SqlParameter() { ParameterName = "publicData", SqlDbType = SqlDbType.NVarChar, Value = DataUtilities.CompressData(fittingAction.PublicData) });
         }
         if (fittingAction.PrivateData != null)
         {
            parameters.Add(new SqlParameter() { ParameterName = "privateData", SqlDbType = SqlDbType.NVarChar, Value = DataUtilities.CompressData(fittingAction.PrivateData) });
         }
         parameters.Add(new SqlParameter() { ParameterName = "lastModifiedBy", SqlDbType = SqlDbType.UniqueIdentifier, Value = GetUserIdForTargetDb(fittingAction.LastModifiedBy.Id) });
         parameters.Add(new SqlParameter() { ParameterName = "lastModifiedDate", SqlDbType = SqlDbType.DateTime, Value = fittingAction.LastModifiedDate });

         // The original client id is sent under the parameter name originalClient, and only when
         // it is not the empty GUID.
         if (fittingAction.OriginalClientId != Guid.Empty)
         {
            parameters.Add(new SqlParameter() { ParameterName = "originalClient", SqlDbType = SqlDbType.UniqueIdentifier, Value = fittingAction.OriginalClientId });
         }
         ExecuteImportProcedure("usp_PbImportFittingAction", parameters);
      }

      /// <summary>
      /// Encrypts the data for storage.
      /// </summary>
      /// <param name="dataToEncrypt">The data to encrypt.</param>
      protected virtual byte[] EncryptDataForStorage(string dataToEncrypt)
      {
         // This depends on _encryptionService, which only Initialize assigns.
         return _encryptionService.EncryptForStorage(dataToEncrypt);
      }

      /// <summary>
      /// Gets the user id for target database.
      /// </summary>
      /// <param name="sourceUserId">The source user id.</param>
      protected virtual Guid GetUserIdForTargetDb(Guid sourceUserId)
      {
         // The default mapping keeps the source user id; subclasses override this to substitute a
         // target-side user.
         return sourceUserId;
      }

      /// <summary>
      /// Called to notify the <see cref="ImportProgress"/> event handlers of import progress.
      /// </summary>
      /// <param name="e">The <see cref="Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import.ImportProgressEventArgs"/> instance containing the event data.</param>
      protected virtual void OnImportProgress(ImportProgressEventArgs e)
      {
         // Copying the delegate to a local means a handler removed on another thread between the
         // null check and the call cannot cause a null invocation.
         var handler = ImportProgress;
         if (handler != null)
         {
            handler(this, e);
         }
      }

      /// <summary>
      /// Optimizes the database using the database-level 'Analyze' script.
      /// </summary>
      protected virtual void OptimizeDatabase()
      {
         // The password is stripped from the connection string before it is logged.
         BasicLogManager.GetLogger(typeof(ImportEngine)).Debug(string.Format(CultureInfo.InvariantCulture, "PB ImportEngine.OptimizeDatabase(): ConnectionString = {0}",
           PatientBaseConfig.StripPasswordFromConnectionString(ConnectionString)));

         Stopwatch sw = new Stopwatch();
         // Both counts are passed as -1 because this step reports no item totals.
         OnImportProgress(new ImportProgressEventArgs(ImportEvent.OptimizingDatabase, -1, -1));
         var connectionStringBuilder = new DbConnectionStringBuilder();
         connectionStringBuilder.ConnectionString = ConnectionString;
         // Only the database name is reused from the target connection string. The server comes
         // from PatientBaseConfig.SqlServerInstanceName and the credentials from the configured
         // admin account.
         string databaseName = connectionStringBuilder["Database"] as string;

         // The admin password is stored encrypted and is decrypted here with a key read from the
         // assembly resources.
         var connectionString = string.Format("Server={0};Database={1};User ID={2};Password={3}",
            PatientBaseConfig.SqlServerInstanceName, databaseName,
            PatientBaseConfig.AdminAccountUsername,
            SecurityUtil.DecryptFromBase64String(PatientBaseConfig.AdminAccountPassword, Convert.FromBase64String(Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import.Properties.Resources.EncryptionKey)));
         using (var conn = new SqlConnection(connectionString))
         {
            try
            {
               BasicLogManager.GetLogger(typeof(ImportEngine)).Debug("PB Begin execution of usp_OptimizeDatabase");
               sw.Start();
               var optimizeCommand = new SqlCommand("EXEC usp_OptimizeDatabase", conn);
               conn.Open();
               // CommandTimeout is in seconds, so 3600 allows up to one hour.
               optimizeCommand.CommandTimeout = 3600;  // Wait as much as an hour.  Old databases may require an hour or two 
               optimizeCommand.ExecuteNonQuery();
               sw.Stop();
               BasicLogManager.GetLogger(typeof(ImportEngine)).Debug(string.Format(CultureInfo.InvariantCulture, "PB Completed execution of usp_OptimizeDatabase: elapsed time = {0}ms",
                  sw.ElapsedMilliseconds));
            }
            catch (Exception ex)
            {
               // The stopwatch is still running only if the failure happened between Start and
               // Stop, which is the only case where an elapsed time is logged.
               if (sw.IsRunning)
               {
                  sw.Stop();
                  BasicLogManager.GetLogger(typeof(ImportEngine)).Error(string.Format(CultureInfo.InvariantCulture,
                    "PB ImportEngine.OptimizeDatabase(): ConnectionString = {0}, Message = {1}, Elapsed Time = {2}",
                    PatientBaseConfig.StripPasswordFromConnectionString(ConnectionString), ex.Message, sw.ElapsedMilliseconds));
               }
               else
               {
                  BasicLogManager.GetLogger(typeof(ImportEngine)).Error(string.Format(CultureInfo.InvariantCulture,
                    "PB ImportEngine.OptimizeDatabase(): ConnectionString = {0}, Message = {1}",
                    PatientBaseConfig.StripPasswordFromConnectionString(ConnectionString), ex.Message));
               }
               // The exception is rethrown after logging, so an optimize failure reaches the
               // caller of RunImport.
               throw ex;
            }
         }
      }
      #endregion

      #region Private Methods
      private void ImportFittingActions(List<IPbActionData> fittingActions, Guid clientId)
      {
         // A client with no action list is skipped without error.
         if (fittingActions == null)
         {
            return;
         }
         // Each action has its own try block, so one failing action is recorded and the rest still
         // run. The client row already inserted stays in place.
         foreach (var fa in fittingActions)
         {
            try
            {
               fa.Id = GetId((fa as IPbDataItem).SourceId);
               fa.ClientId = clientId;
               InsertFittingAction(fa);
            }
            catch (Exception ex)
            {
               BasicLogManager.GetLogger(typeof(CloudImport)).Error(
                 string.Format(CultureInfo.InvariantCulture, "PB ImportEngine.ImportFittingActions(): Error importing fitting action for client with id = {0}. Message = {1}", clientId, ex.Message));
               ImportErrors.AddError<IPbActionData>(fa);
            }
         }
      }

      /// <summary>
      /// A source id in standard GUID text form, for example 00000000-0000-0000-0000-000000000001,
      /// is returned as that GUID. A value such as 12345, or null, yields Guid.NewGuid.
      /// </summary>
      private Guid GetId(string sourceId)
      {
         Guid id;
         if (!Guid.TryParse(sourceId, out id))
         {
            id = Guid.NewGuid();
         }
         return id;
      }

      private void InitializeEncryptionService()
      {
         // The company's encryption key and id are read from the target database and wrapped in
         // the service that EncryptDataForStorage uses.
         var encryptionInfo = LoadEncryptionInfo();
         _encryptionService = new DataEncryptionService(encryptionInfo);
      }

      private IEncryptionInfo LoadEncryptionInfo()
      {
         EncryptionInfo info = null;
         using (var conn = new SqlConnection(ConnectionString))
         {
            // The timeout is 300 seconds. The command is never opened explicitly;
            // SqlDataAdapter.Fill opens and closes a closed connection itself.
            var cmd = new SqlCommand()
            {
               Connection = conn,
               CommandText = "usp_LoadCompanyData",
               CommandType = CommandType.StoredProcedure,
               CommandTimeout = 300
            };

            try
            {
               DataSet ds = new DataSet();
               using (SqlDataAdapter da = new SqlDataAdapter(cmd))
               {
                  da.Fill(ds);
               }
               // Only a result with exactly one table is read, taking EncryptionKey and CompanyId
               // from its first row. CompanyId is converted to text and parsed by the Guid
               // constructor. With any other table count, null is returned.
               if (ds.Tables.Count == 1)
               {
                  info = new EncryptionInfo()
                  {
                     EncryptionKey = ds.Tables[0].Rows[0]["EncryptionKey"].ToString(),
                     Id = new Guid(ds.Tables[0].Rows[0]["CompanyId"].ToString())
                  };
               }
            }
            catch (Exception ex)
            {
               // Any failure during the load is wrapped in a generic Exception with the original
               // kept as the inner exception.
               throw new Exception("Initialization failed. Could not load data encryption info from the database. See inner exception for more details.", ex);
            }
         }

         return info;
      }

      /// <summary>
      /// This is the backing field for IsCancelled.
      /// </summary>
      private bool _cancel = false;
      /// <summary>
      /// The lock object is used only by the IsCancelled setter.
      /// </summary>
      private readonly object _cancelFlagLock = new object();
      /// <summary>
      /// This field is assigned by InitializeEncryptionService and stays null until Initialize
      /// runs.
      /// </summary>
      private DataEncryptionService _encryptionService;
      #endregion
   }
}
