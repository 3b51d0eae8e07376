namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlClient;
	using System.Globalization;

	using Zenrovio.Framework.Logging;
	using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
	using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;

	/// <summary>
	/// Provides methods for retrieving legacy data from a PatientBase database.
	/// </summary>
	public class PbDataProvider : IPbDataProvider
	{
		/// <summary>
		/// Service that does encryption and decryption of some client fields.
		/// </summary>
		private DataEncryptionService _encryptionService;

		/// <summary>
		/// Occurs when an event that's relevant to the essence of the import process occurs.
		/// </summary>
		public event EventHandler<ImportProgressEventArgs> ImportProgress;

		/// <summary>
		/// Gets or sets the connection string to use to connect to the source database.
		/// </summary>
		public string ConnectionString { get; set; }

		/// <summary>
		///     Gets or sets the type of database that was migrated.  This is used to determine whether some
		///     legacy data will be migrated.  The migration of menu customization records is one example.
		/// </summary>
		public DatabaseType DatabaseType { get; set; }

		/// <summary>
		///     Gets or sets the list of user conflicts found in the source database's user data.
		/// </summary>
		public List<IUserConflictData> UserConflicts { get; set; }

		/// <summary>
		///     Gets a List of IUsers containing the source database's user data.  This field will be
		///     null unless the FetchUsers method has been called.
		/// </summary>
		public List<IPbUser> Users { get; set; }

		/// <summary>
		/// Gets a List of IDatabaseSetting containing the source database's database settings data.
		/// </summary>
		public List<IPbDatabaseSetting> DatabaseSettings { get; set; }

		/// <summary>
		/// Gets a List of IClientRecent containing the source database's client recent data.
		/// </summary>
		public List<IPbClientsRecent> ClientsRecents { get; set; }

		/// <summary>
		/// Gets a List of IFittingPreference containing the source database's fitting preference data.
		/// </summary>
		public List<IPbFittingPreference> FittingPreferences { get; set; }

		/// <summary>
		/// Gets the list of client ID values that exist in the PatientBaseDatabase.
		/// </summary>
		public List<object> ClientList { get; set; }

		/// <summary>
		/// Returns a list of action records for the specified client from the source database.
		/// </summary>
		/// <param name="client">The client whose actions should be returned.</param>
		/// <returns>A list of IActionData containing the client's actions.</returns>
		public List<IPbActionData> GetActionsForClient(IPbClient client)
		{
			List<IPbActionData> actions = null;

			List<SqlParameter> parms = new List<SqlParameter>
			{
				new SqlParameter
				{
					ParameterName = "clientId",
					SqlDbType = SqlDbType.UniqueIdentifier,
					Value = new Guid(client.SourceId)
				},
			};

			// Each call opens and closes its own connection through GetData, so fetching actions
			// client by client costs one round trip per client.
			DataTable table = this.GetData("usp_PbExportFittingActions", parms);

			if (table != null && table.Rows.Count > 0)
			{
				foreach (DataRow row in table.Rows)
				{
					// The list is created only when the first row arrives, so a client with no
					// actions, or a procedure that returns no rows, yields null rather than an
					// empty list. Callers must check for null.
					if (actions == null)
					{
						actions = new List<IPbActionData>();
					}

					IPbActionData action = new PbActionData();

					action.SourceId = row["ID"].ToString();
					if (row["OriginalID"] != DBNull.Value)
					{
						action.OriginalId = new Guid(row["OriginalID"].ToString());
					}

					action.SourceClientId = row["Client"].ToString();
					if (row["Description"] != DBNull.Value)
					{
						action.Description = row["Description"].ToString();
					}

					action.ModuleId = Convert.ToInt32(row["ModuleID"], CultureInfo.InvariantCulture);

					// The integer code is cast to ActionType without any check, so a code with no
					// matching member still produces an enum value instead of failing here.
					action.DataTypeCode = (ActionType)Convert.ToInt32(row["DataType_Code"], CultureInfo.InvariantCulture);
					action.DataTypeFormat = Convert.ToInt32(row["DataType_Format"], CultureInfo.InvariantCulture);

					if (row["DataType_FormatExt"] != DBNull.Value)
					{
						action.DataTypeFormatExt = Convert.ToInt32(row["DataType_FormatExt"], CultureInfo.InvariantCulture);
					}
					else
					{
						// The flag records that the column was null, because the int property
						// alone cannot tell a null from a stored zero.
						action.DataTypeFormatExtWasNull = true;
					}

					action.ActionGroup = Convert.ToDateTime(row["ActionGroup"], CultureInfo.InvariantCulture);

					if (row["SerialNumber"] != DBNull.Value)
					{
						action.SerialNumber = row["SerialNumber"].ToString();
					}

					// LastModifiedBy is required here: a DBNull value turns into an empty string
					// and the Guid constructor throws.
					action.LastModifiedBy = new LastModifiedBy
					{
						Id = new Guid(row["LastModifiedBy"].ToString())
					};

					action.LastModifiedDate = Convert.ToDateTime(row["LastModifiedDate"], CultureInfo.InvariantCulture);

					if (row["PublicData"] != DBNull.Value)
					{
						// Both blobs are read as strings and passed through
						// DataUtilities.InflateData; a null column leaves the property unset
						// rather than inflating an empty value.
						action.PublicData = DataUtilities.InflateData(row["PublicData"].ToString());
					}

					if (row["PrivateData"] != DBNull.Value)
					{
						action.PrivateData = DataUtilities.InflateData(row["PrivateData"].ToString());
					}

					if (row["MachineID"] != DBNull.Value)
					{
						action.MachineId = new Guid(row["MachineID"].ToString());
					}

					if (row["OriginalClient"] != DBNull.Value)
					{
						action.OriginalClientId = new Guid(row["OriginalClient"].ToString());
					}

					actions.Add(action);
				}
			}

			return actions;
		}

		/// <summary>
		/// The FetchData method retrieves all user, client, database setting, recent client and
		/// fitting preference data maintained in the PatientBase database.
		/// </summary>
		public void FetchData()
		{
			if (string.IsNullOrEmpty(ConnectionString))
			{
				throw new ArgumentException("The connection string for the source database has not been specified.", "ConnectionString");
			}

			BasicLogManager.GetLogger(typeof(PbDataProvider)).Info(
				"PB PbDataProvider.FetchData - Starting.");

			// The encryption service has to be set up before any client field is decrypted.
			// GetClientData depends on it, so FetchData must run before GetClientData is called.
			this.InitializeEncryptionService();

			// Each fetch raises its own ImportProgress event before querying, so listeners see the
			// steps in this order. An exception in any step stops the steps that follow it.
			this.FetchUsers();
			this.FetchClients();
			this.FetchDatabaseSettings();
			this.FetchClientsRecents();
			this.FetchFittingPreferences();
		}

		/// <summary>
		/// The OnImportProgress method raises the ImportProgress event.
		/// </summary>
		/// <param name="e">The ImportProgressEventArgs object that contains the data for the event.</param>
		protected virtual void OnImportProgress(ImportProgressEventArgs e)
		{
			// The handler is copied to a local first so that a subscriber leaving between the null
			// check and the call cannot cause a null dereference.
			EventHandler<ImportProgressEventArgs> handler = ImportProgress;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// The FetchUsers method populates the Users property with the full list of users from the source database.
		/// </summary>
		private void FetchUsers()
		{
			this.OnImportProgress(new ImportProgressEventArgs(ImportEvent.FetchUsers));

			DataTable table = this.GetData("usp_PbExportUsers", null);

			if (table != null && table.Rows.Count > 0)
			{
				foreach (DataRow row in table.Rows)
				{
					// As with the other collections, Users stays null when the procedure returns
					// no rows. Calling this a second time appends to the existing list instead of
					// replacing it.
					if (Users == null)
					{
						Users = new List<IPbUser>();
					}

					IPbUser user = new PbUser();

					user.SourceId = row["ID"].ToString();
					user.Username = row["Username"].ToString();
					user.Password = row["Password"].ToString();
					user.FirstName = row["FirstName"].ToString();
					user.LastName = row["LastName"].ToString();

					// Enum.Parse accepts either a member name or a numeric string. A value that is
					// neither throws and aborts the whole fetch.
					user.Role = (PatientBaseRole)Enum.Parse(typeof(PatientBaseRole), row["Role"].ToString());

					// Convert.ToBoolean on a string accepts only "True" or "False", in any case. A
					// bit column read through ToString gives those words, but a column returning
					// "1" or "0" would throw.
					user.EulaSigned = Convert.ToBoolean(row["EULASigned"].ToString(), CultureInfo.InvariantCulture);

					user.LastModifiedBy = new Guid(row["LastModifiedBy"].ToString());

					user.LastModifiedDate = Convert.ToDateTime(row["LastModifiedDate"], CultureInfo.InvariantCulture);

					user.Active = Convert.ToBoolean(row["Active"].ToString(), CultureInfo.InvariantCulture);

					this.Users.Add(user);
				}
			}
		}

		/// <summary>
		/// The FetchClients method populates the ClientList property with the list of clients from the PatientBase database.
		/// </summary>
		private void FetchClients()
		{
			this.OnImportProgress(new ImportProgressEventArgs(ImportEvent.FetchClients));

			DataTable fittingsTable = this.GetData("usp_PbExportClientList", null);
			if (fittingsTable != null && fittingsTable.Rows.Count > 0)
			{
				foreach (DataRow row in fittingsTable.Rows)
				{
					if (ClientList == null)
					{
						ClientList = new List<object>();
					}

					// Ids are stored as boxed Guids in a List<object>, and GetClientData later
					// passes them straight through as the UniqueIdentifier parameter value.
					Guid clientId = new Guid(row["ID"].ToString());
					this.ClientList.Add(clientId);
				}
			}
		}

		/// <summary>
		/// Gets the specified client's data.
		/// </summary>
		/// <param name="clientId">Id of the client to return.</param>
		/// <returns>The client data.</returns>
		public IPbClient GetClientData(object clientId)
		{
			IPbClient client = null;

			List<SqlParameter> parms = new List<SqlParameter>();
			parms.Add(
				new SqlParameter
				{
					ParameterName = "clientId",
					SqlDbType = SqlDbType.UniqueIdentifier,
					Value = clientId
				});

			DataTable table = this.GetData("usp_PbExportClientData", parms);

			// Only an exact single-row result builds a client. Zero rows or duplicate rows both
			// return null, without any error.
			if (table != null && table.Rows.Count == 1)
			{
				DataRow row = table.Rows[0];

				client = new PbClient();

				client.SourceId = row["ID"].ToString();

				if (row["ParentID"] != DBNull.Value)
				{
					client.ParentId = new Guid(row["ParentID"].ToString());
				}

				client.CompanyId = new Guid(row["CompanyID"].ToString());

				if (row["FirstName"] != DBNull.Value)
				{
					client.FirstName = row["FirstName"].ToString();
				}

				client.LastName = row["LastName"].ToString();

				if (row["MiddleName"] != DBNull.Value)
				{
					client.MiddleName = row["MiddleName"].ToString();
				}

				if (row["Birthdate"] != DBNull.Value)
				{
					// The birthdate is stored encrypted and decrypts to text, which is then parsed
					// with the invariant culture. The flag in the else branch tells a null
					// birthdate apart from a DateTime default.
					client.BirthDate = this.DecryptBirthdate(row, "Birthdate");
				}
				else
				{
					client.BirthdateWasNull = true;
				}

				if (row["HomePhone"] != DBNull.Value)
				{
					// Encrypted columns are cast straight to byte[], so these columns must come
					// back as binary; any other type throws InvalidCastException.
					client.HomePhone = this._encryptionService.DecryptFromStorage((byte[])row["HomePhone"]);
				}

				if (row["MobilePhone"] != DBNull.Value)
				{
					client.MobilePhone = this._encryptionService.DecryptFromStorage((byte[])row["MobilePhone"]);
				}

				if (row["WorkPhone"] != DBNull.Value)
				{
					client.WorkPhone = this._encryptionService.DecryptFromStorage((byte[])row["WorkPhone"]);
				}

				// Gender is read through its string form and converted to Int16 before the cast,
				// so a non-numeric value throws.
				client.Gender = (Common.Gender)Convert.ToInt16(row["Gender"].ToString(), CultureInfo.InvariantCulture);

				if (row["SocialSecurityNumber"] != DBNull.Value)
				{
					client.SocialSecurityNumber = this._encryptionService.DecryptFromStorage((byte[])row["SocialSecurityNumber"]);
				}

				if (row["AddressLine1"] != DBNull.Value)
				{
					client.AddressLine1 = this._encryptionService.DecryptFromStorage((byte[])row["AddressLine1"]);
				}

				if (row["AddressLine2"] != DBNull.Value)
				{
					client.AddressLine2 = this._encryptionService.DecryptFromStorage((byte[])row["AddressLine2"]);
				}

				if (row["City"] != DBNull.Value)
				{
					client.City = this._encryptionService.DecryptFromStorage((byte[])row["City"]);
				}

				if (row["State"] != DBNull.Value)
				{
					// State, Country, Occupation and Comments are read as plain text, while the
					// other address and contact fields go through decryption.
					client.State = row["State"].ToString();
				}

				if (row["PostalCode"] != DBNull.Value)
				{
					client.PostalCode = this._encryptionService.DecryptFromStorage((byte[])row["PostalCode"]);
				}

				if (row["Country"] != DBNull.Value)
				{
					client.Country = row["Country"].ToString();
				}

				if (row["EmailAddress"] != DBNull.Value)
				{
					client.EmailAddress = this._encryptionService.DecryptFromStorage((byte[])row["EmailAddress"]);
				}

				if (row["Occupation"] != DBNull.Value)
				{
					client.Occupation = row["Occupation"].ToString();
				}

				if (row["Comments"] != DBNull.Value)
				{
					client.Comments = row["Comments"].ToString();
				}

				client.Active = Convert.ToBoolean(row["Active"], CultureInfo.InvariantCulture);

				client.LastModifiedBy = new LastModifiedBy
				{
					Id = new Guid(row["LastModifiedBy"].ToString())
				};

				client.LastModifiedDate = Convert.ToDateTime(row["LastModifiedDate"], CultureInfo.InvariantCulture);

				if (row["MachineID"] != DBNull.Value)
				{
					client.MachineId = new Guid(row["MachineID"].ToString());
				}

				if (row["OriginalMachineID"] != DBNull.Value)
				{
					client.OriginalMachineId = new Guid(row["OriginalMachineID"].ToString());
				}

				if (row["Unlinked"] != DBNull.Value)
				{
					client.Unlinked = Convert.ToBoolean(row["Unlinked"], CultureInfo.InvariantCulture);
				}
				else
				{
					// Unlinked and MergedWithParent are nullable in the source. Each one gets a
					// WasNull flag so that null is not taken to mean false.
					client.UnlinkedWasNull = true;
				}

				if (row["MergedWithParent"] != DBNull.Value)
				{
					client.MergedWithParent = Convert.ToBoolean(row["MergedWithParent"], CultureInfo.InvariantCulture);
				}
				else
				{
					client.MergedWithParentWasNull = true;
				}

				if (row["MostRecentActionDate"] != DBNull.Value)
				{
					client.MostRecentActionDate = Convert.ToDateTime(row["MostRecentActionDate"], CultureInfo.InvariantCulture);
				}

				client.ImportedFromPh = Convert.ToBoolean(row["ImportedFromPH"], CultureInfo.InvariantCulture);
			}

			return client;
		}

		/// <summary>
		/// The FetchDatabaseSettings method fetches the database settings for the selected file.
		/// </summary>
		private void FetchDatabaseSettings()
		{
			this.OnImportProgress(new ImportProgressEventArgs(ImportEvent.FetchDatabaseSettings));

			DataTable databaseSettingsTable = this.GetData("usp_pbExportDatabaseSettings", null);
			if (databaseSettingsTable != null && databaseSettingsTable.Rows.Count > 0)
			{
				foreach (DataRow row in databaseSettingsTable.Rows)
				{
					if (DatabaseSettings == null)
					{
						DatabaseSettings = new List<IPbDatabaseSetting>();
					}

					IPbDatabaseSetting databaseSetting = new PbDatabaseSettings();
					databaseSetting.SettingName = row["SettingName"].ToString();

					if (row["StringValue"] != DBNull.Value)
					{
						databaseSetting.StringValue = row["StringValue"].ToString();
					}

					// IntValue is set to null explicitly when the column is DBNull, so a stored
					// zero and a missing value stay distinct.
					if (row["IntValue"] == DBNull.Value)
					{
						databaseSetting.IntValue = null;
					}
					else
					{
						databaseSetting.IntValue = Convert.ToInt32(
							row["IntValue"], CultureInfo.InvariantCulture);
					}

					if (row["Description"] != DBNull.Value)
					{
						databaseSetting.Description = row["Description"].ToString();
					}

					this.DatabaseSettings.Add(databaseSetting);
				}
			}
		}

		/// <summary>
		/// The FetchClientsRecents method populates the ClientsRecents property with the full list of clients
		/// belonging to the user being imported and was recently accessed by the selected user.
		/// </summary>
		private void FetchClientsRecents()
		{
			this.OnImportProgress(new ImportProgressEventArgs(ImportEvent.FetchClientsRecent));

			DataTable table = this.GetData("usp_PbExportClientsRecent", null);

			if (table != null && table.Rows.Count > 0)
			{
				foreach (DataRow row in table.Rows)
				{
					if (ClientsRecents == null)
					{
						ClientsRecents = new List<IPbClientsRecent>();
					}

					IPbClientsRecent clientsRecent = new PbClientsRecent();
					clientsRecent.Id = new Guid(row["ID"].ToString());
					clientsRecent.ClientId = new Guid(row["Client"].ToString());
					clientsRecent.UserId = new Guid(row["UserID"].ToString());
					clientsRecent.UseDate = Convert.ToDateTime(row["UseDate"], CultureInfo.InvariantCulture);

					this.ClientsRecents.Add(clientsRecent);
				}
			}
		}

		/// <summary>
		/// The FethFittingPreferences method populates the FittingPreferences property with the full list of fitting
		/// preferences belonging to the user being imported and exists for the clients assigned to that user..
		/// </summary>
		private void FetchFittingPreferences()
		{
			this.OnImportProgress(new ImportProgressEventArgs(ImportEvent.FetchFittingPreferences));

			DataTable table = this.GetData("usp_PbExportFittingPreferences", null);

			if (table != null && table.Rows.Count > 0)
			{
				foreach (DataRow row in table.Rows)
				{
					if (FittingPreferences == null)
					{
						FittingPreferences = new List<IPbFittingPreference>();
					}

					IPbFittingPreference fittingPreference = new PbFittingPreference();
					fittingPreference.Id = new Guid(row["ID"].ToString());
					fittingPreference.ModuleId = row["ModuleID"].ToString();
					fittingPreference.UserId = new Guid(row["UserID"].ToString());

					if (row["BlobData"] != DBNull.Value)
					{
						// BlobData is taken through ToString. For a byte[] column that would give
						// the type name instead of the content, so the procedure is expected to
						// return this column as text.
						fittingPreference.PreferenceData = row["BlobData"].ToString();
					}

					this.FittingPreferences.Add(fittingPreference);
				}
			}
		}

		/// <summary>
		/// The GetData method provides generic access to data through stored procedures and returns a
		/// table containing the results.
		/// </summary>
		/// <param name="procedureName">The name of the stored procedure you are calling.</param>
		/// <param name="parameters">The parameters being passed to the stored procedure you are calling.</param>
		/// <returns>Returns a data table object containing the query.</returns>
		private DataTable GetData(string procedureName, List<SqlParameter> parameters)
		{
			// A new connection is opened for each call. SqlDataAdapter.Fill opens and closes it
			// itself, and the finally block together with using also covers the case where Fill
			// throws.
			using (SqlConnection connection = new SqlConnection(this.ConnectionString))
			{
				SqlCommand command = new SqlCommand
				{
					Connection = connection,
					CommandText = procedureName,
					CommandType = CommandType.StoredProcedure
				};

				if (parameters != null)
				{
					command.Parameters.AddRange(parameters.ToArray());
				}

				try
				{
					DataSet dataSet = new DataSet();
					using (SqlDataAdapter adapter = new SqlDataAdapter(command))
					{
						// Fill the data set.
						adapter.Fill(dataSet);
					}

					// Only the first result set is returned. If a procedure returned no result set
					// at all, this line would throw rather than return null.
					return dataSet.Tables[0];
				}
				catch (SqlException exSql)
				{
					// Only SqlException is logged, and it is then rethrown unchanged so the
					// original stack trace is kept. Other exceptions pass through without being
					// logged.
					BasicLogManager.GetLogger(typeof(PbDataProvider)).Error(
						string.Format(CultureInfo.InvariantCulture, 
						"PatientBaseDataAccessBase.ExecuteNonQuery(): {0}", exSql.Message));

					throw;
				}
				finally
				{
					if (connection.State == ConnectionState.Open)
					{
						connection.Close();
					}
				}
			}
		}

		/// <summary>
		/// Gets the plaintext birthdate value by decrypting the stored birthdate value within the given row.
		/// </summary>
		/// <param name="row">The row containing the encrypted birthdate value.</param>
		/// <param name="columnName">The column name to read in from the data row.</param>
		/// <returns>Returns the decrypted/plaintext birthate data.</returns>
		private DateTime DecryptBirthdate(DataRow row, string columnName)
		{
			if (row == null)
			{
				// A missing row, a missing column or a DBNull value all give DateTime.MinValue,
				// and the caller cannot tell these cases from a real date.
				return DateTime.MinValue;
			}

			if (row.Table.Columns.Contains(columnName) && row[columnName] != DBNull.Value)
			{
				// DateTime.Parse throws when the decrypted text is not a date in a format the
				// invariant culture accepts.
				return DateTime.Parse(this._encryptionService.DecryptFromStorage((byte[])row[columnName]), CultureInfo.InvariantCulture);
			}

			return DateTime.MinValue;
		}

		/// <summary>
		/// Loads the encryption data from the source company table for use in the encryption service.
		/// </summary>
		/// <returns>Returns the encryption data as an object of type IEncryptionInfo.</returns>
		private IEncryptionInfo LoadEncryptionInfo()
		{
			IEncryptionInfo encryptionInfo = null;
			using (SqlConnection connection = new SqlConnection(this.ConnectionString))
			{
				SqlCommand command = new SqlCommand
				{
					Connection = connection,
					CommandText = "usp_LoadCompanyData",
					CommandType = CommandType.StoredProcedure
				};

				try
				{
					DataSet dataSet = new DataSet();
					using (SqlDataAdapter adapter = new SqlDataAdapter(command))
					{
						// Fill the data set.
						adapter.Fill(dataSet);
					}

					// Only the first row of the single result set is read. If the procedure
					// returns a different number of result sets, null is passed on to the
					// DataEncryptionService constructor.
					if (dataSet.Tables.Count == 1)
					{
						encryptionInfo = new EncryptionInfo
						{
							EncryptionKey = dataSet.Tables[0].Rows[0]["EncryptionKey"].ToString(),
							Id = new Guid(dataSet.Tables[0].Rows[0]["CompanyId"].ToString())
						};
					}
				}
				catch (Exception ex)
				{
					// Every failure, including a missing row or a malformed CompanyId, is wrapped
					// in one Exception with the cause kept as the inner exception.
					throw new Exception(
						"Initialization failed. Could not load data encryption info from the database. See inner exception for more details.",
						ex);
				}
			}

			return encryptionInfo;
		}

		/// <summary>
		/// Initializes the service that the application will use when needing to decrypt a client field.
		/// </summary>
		private void InitializeEncryptionService()
		{
			IEncryptionInfo encryptionInfo = this.LoadEncryptionInfo();

			// The service is rebuilt each time FetchData runs, so a changed ConnectionString picks
			// up the matching company's key.
			this._encryptionService = new DataEncryptionService(encryptionInfo);
		}
	}
}
