/*
 * Attaches every .mdf file in a folder that the connected SQL Server instance does not list yet,
 * and returns the database names of the files it handled. AttachUnattachedDatabases opens one
 * connection and calls AttachDatabase for each file. AttachDatabase looks the file up in master's
 * sysdatabases. When the file is absent, it picks a free name with GetAvailableDbName and grants
 * file permissions to service accounts. The accounts are chosen from the folder name and the
 * default server's Key. It then runs CREATE DATABASE … FOR ATTACH, adding the matching _log.ldf
 * file when one exists, and remaps two database users to their logins. A file that was already
 * attached counts as a success and keeps its existing name.
 */
using Zenrovio.Framework.Logging;
using Zenrovio.PatientBase.Config;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using Zenrovio.PatientBase.Security;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data
{
    static class DatabaseAttacher
    {

        /// <summary>
        /// Uses the data files folder from the PatientBase configuration.
        /// </summary>
        public static List<string> AttachUnattachedDatabases(string connectionString)
        {
            return AttachUnattachedDatabases(
                connectionString,
                PatientBaseConfig.PatientBaseDataFilesFolder
            );
        }

        public static List<string> AttachUnattachedDatabases(string connectionString, string localSqlServerDataFolderLocation)
        {
            List<string> attachedDbIds = new List<string>();

            // A missing folder returns an empty list without opening any connection.
            if (Directory.Exists(localSqlServerDataFolderLocation))
            {
                // Only the folder itself is searched, not its subfolders.
                var localDataFiles = Directory.GetFiles(localSqlServerDataFolderLocation,"*.mdf");

                using (var conn = new SqlConnection(connectionString))
                {
                    // All files share this one connection. Any exception that AttachDatabase does
                    // not catch stops the loop and propagates, and the names collected so far are
                    // lost. Examples are an error in the lookup query or in the user remapping.
                    conn.Open();

                    foreach (var localDataFile in localDataFiles)
                    {
                        string dbName;
                        // Single quotes are doubled once here so the path can sit inside '...'
                        // literals in every later query. For example, C:\O'Neil\Pb.mdf becomes
                        // C:\O''Neil\Pb.mdf.
                        if (AttachDatabase(conn, localDataFile.Replace("'", "''"), out dbName))
                        {
                            attachedDbIds.Add(dbName);
                        }

                    }
                }
            }

            return attachedDbIds;
        }


        /// <summary>
        /// Returns true with the existing name when the file is already attached, and true with a
        /// new name after a successful attach. It returns false only when CREATE DATABASE fails and
        /// the file is still not listed. The caller adds the name only on true.
        /// </summary>
        private static bool AttachDatabase(SqlConnection conn, string mdfFile, out string dbNameUsed)
        {
            dbNameUsed = null;

            // The lookup matches the stored filename against the path text exactly as found in the
            // folder. The "use master" also leaves the connection in master for the name check
            // that follows.
            SqlCommand getDbNameCommand = new SqlCommand(
                String.Format("use master; select name from sysdatabases where filename = '{0}'", mdfFile),
                conn);

            using (SqlDataReader reader = getDbNameCommand.ExecuteReader())
            {
                if (reader.Read())
                {
                    dbNameUsed = reader.GetString(0);
                }

                reader.Close();
            }

            if (dbNameUsed == null)
            {
                dbNameUsed = GetAvailableDbName(mdfFile, conn);
                // Closing brackets are doubled so the name can be placed inside [ ] identifiers in
                // the CREATE DATABASE and use statements.
                string quotedDbName = dbNameUsed.Replace("]", "]]");

				BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Info("PB SqlDatabaseManager - Attaching " + mdfFile + " as " + dbNameUsed);

				// For example, C:\Data\Pb.mdf gives C:\Data\Pb_log.ldf. Every ".mdf" in the path
				// is replaced, not just the extension.
				string ldfFile = mdfFile.Replace(".mdf", "_log.ldf");

				// Attach the database
				if (System.IO.File.Exists(ldfFile))
				{
					BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Info("PB SqlDatabaseManager - Found LDF file for attaching: " + ldfFile);

					var instanceDataCatalog = Path.GetDirectoryName(ldfFile);

                    // "_2019" is tested before "_2014", so a folder path that contains both gets
                    // the 2019 service account. The last argument of each call is passed through
                    // unchanged.
                    if (instanceDataCatalog.Contains("_2019"))
                    {
                        PatientBaseSqlServer.SetFileUserPermission(mdfFile, "NT Service\\MSSQL$PATIENTBASE_2019",19);
                        PatientBaseSqlServer.SetFileUserPermission(ldfFile, "NT Service\\MSSQL$PATIENTBASE_2019",19);
                    }
                    else if (instanceDataCatalog.Contains("_2014"))
                    {
                        PatientBaseSqlServer.SetFileUserPermission(mdfFile, "NT Service\\MSSQL$PATIENTBASE_2014",14);
                        PatientBaseSqlServer.SetFileUserPermission(ldfFile, "NT Service\\MSSQL$PATIENTBASE_2014",14);

                        // When the default server has Key 19, a 2014 folder's files are also
                        // opened to the 2019 service account.
                        if (LocalSqlServersMetadata.Instance.DefaultServer.Key == 19)
                        {
                            PatientBaseSqlServer.SetFileUserPermission(mdfFile, "NT Service\\MSSQL$PATIENTBASE_2019", 14);
                            PatientBaseSqlServer.SetFileUserPermission(ldfFile, "NT Service\\MSSQL$PATIENTBASE_2019", 14);
                        }
                    }
                    else
                    {
                        // A folder that carries neither marker gets the per-machine
                        // SQLServerMSSQLUser account. It also gets the service account of
                        // whichever default instance, 19 or 14, is configured.
                        PatientBaseSqlServer.SetFileUserPermission(mdfFile, "SQLServerMSSQLUser$" + Environment.MachineName + "$PATIENTBASE",8);
                        PatientBaseSqlServer.SetFileUserPermission(ldfFile, "SQLServerMSSQLUser$" + Environment.MachineName + "$PATIENTBASE",8);

                        if (LocalSqlServersMetadata.Instance.DefaultServer.Key == 19)
                        {
                            PatientBaseSqlServer.SetFileUserPermission(mdfFile, "NT Service\\MSSQL$PATIENTBASE_2019", 8);
                            PatientBaseSqlServer.SetFileUserPermission(ldfFile, "NT Service\\MSSQL$PATIENTBASE_2019", 8);
                        }
                        else if (LocalSqlServersMetadata.Instance.DefaultServer.Key == 14)
                        {
                            PatientBaseSqlServer.SetFileUserPermission(mdfFile, "NT Service\\MSSQL$PATIENTBASE_2014", 8);
                            PatientBaseSqlServer.SetFileUserPermission(ldfFile, "NT Service\\MSSQL$PATIENTBASE_2014", 8);
                        }
                    }

                    // Both paths were already quote-escaped by the caller. The N prefix makes them
                    // Unicode literals.
                    SqlCommand attachCommand = new SqlCommand(
                        string.Format(@"CREATE DATABASE [{0}] ON (FILENAME =N'{1}') LOG ON (FILENAME=N'{2}') FOR ATTACH", quotedDbName, mdfFile, ldfFile),
                        conn);

					try
					{
						attachCommand.ExecuteNonQuery();
					}
					catch (SqlException ex)
					{
						// When a log file is present, any attach failure is final. The file is
						// logged and skipped.
						BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Info($"PB SqlDatabaseManager - Error when trying to attach '{mdfFile}'.  Exception = " + ex.ToString());
						return false;
					}
				}
				else
				{
					BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Info("PB SqlDatabaseManager - No LDF file found for attaching.");

					// The same account choice as the LDF branch, applied to the data file only.
					var instanceDataCatalog = Path.GetDirectoryName(mdfFile);
                    
		            if (instanceDataCatalog.Contains("_2019"))
                    {
                        PatientBaseSqlServer.SetFileUserPermission(mdfFile, "NT Service\\MSSQL$PATIENTBASE_2019",19);
                    }
                    else if (instanceDataCatalog.Contains("_2014"))
                    {
                        PatientBaseSqlServer.SetFileUserPermission(mdfFile, "NT Service\\MSSQL$PATIENTBASE_2014",14);

                        if (LocalSqlServersMetadata.Instance.DefaultServer.Key == 19)
                        {
                            PatientBaseSqlServer.SetFileUserPermission(mdfFile, "NT Service\\MSSQL$PATIENTBASE_2019", 14);
                        }
                    }
                    else
                    {
                        PatientBaseSqlServer.SetFileUserPermission(mdfFile, "SQLServerMSSQLUser$" + Environment.MachineName + "$PATIENTBASE",8);
                        
                        if (LocalSqlServersMetadata.Instance.DefaultServer.Key == 19)
                        {
                            PatientBaseSqlServer.SetFileUserPermission(mdfFile, "NT Service\\MSSQL$PATIENTBASE_2019", 8);
                        }
                        else if (LocalSqlServersMetadata.Instance.DefaultServer.Key == 14)
                        {
                            PatientBaseSqlServer.SetFileUserPermission(mdfFile, "NT Service\\MSSQL$PATIENTBASE_2014", 8);
                        }
                    }
					
                    SqlCommand attachCommand = new SqlCommand(
						String.Format(@"CREATE DATABASE [{0}] ON (FILENAME =N'{1}') FOR ATTACH", quotedDbName, mdfFile),
						conn);

					// A failure in this branch is tolerated when IsFileAttached now finds the file
					// listed. Execution then goes on to the user remapping and returns true.
					try
					{
						attachCommand.ExecuteNonQuery();
					}

					catch (SqlException ex)
					{
						//If Database has already been attached and cannot be attached again, then no error should be reported
						if (!IsFileAttached(conn, mdfFile))
						{
							BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Info($"PB SqlDatabaseManager - Error when trying to attach '{mdfFile}'.  Try providing the LDF file and start PatientBase again.  Exception = " + ex.ToString());
							return false;
						}
					}
				}


                    //Set the user name for the sync db user
                    string[] syncDatabaseUserCommands = new string[]
                    {
                        $"use [{quotedDbName}]",
                        @"ALTER USER PatientBaseUser WITH LOGIN = PatientBaseUser, DEFAULT_SCHEMA=[dbo]",
                        @"ALTER USER PatientBaseSyncUser WITH LOGIN = PatientBaseSyncUser, DEFAULT_SCHEMA=[dbo]"
                    };

                    // One command object runs the statements in order. The leading "use" switches
                    // the session into the new database so both ALTER USER statements act there.
                    // The session stays in that database afterwards, which is why the next file's
                    // lookup begins with "use master".
                    SqlCommand setSyncDbUserCommand = new SqlCommand("", conn);

                    foreach (var setSyncDbUserCommandText in syncDatabaseUserCommands)
                    {
                        setSyncDbUserCommand.CommandText = setSyncDbUserCommandText;
                        // Errors here are not caught. They end the whole attach run and propagate
                        // to the caller.
                        setSyncDbUserCommand.ExecuteNonQuery();
                    }

                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Info("PB SqlDatabaseManager - Attaching " + mdfFile + " successful.");

                return true;
		    }
		 
            // An already attached file returns true without any permission changes or user
            // remapping.
            return true;
        }

        /// <summary>
        /// Runs the same sysdatabases lookup as AttachDatabase and returns true when at least one
        /// row matches.
        /// </summary>
        private static bool IsFileAttached(SqlConnection conn, string mdfFile)
        {
            SqlCommand command = new SqlCommand(
                String.Format("use master; select name from sysdatabases where filename = '{0}'", mdfFile),
                conn);

            using (SqlDataReader reader = command.ExecuteReader())
            {
                return reader.Read();
            }
        }

		/// <summary>
		/// Tries the file name first, then the file name followed by _1, _2 and so on, until no
		/// database has that name. For example, Pb.mdf with Pb and Pb_1 taken yields Pb_2. The
		/// query does not name master, so it relies on the connection still being in master after
		/// the lookup in AttachDatabase.
		/// </summary>
		private static string GetAvailableDbName(string mdfFile, SqlConnection conn)
		{
			string dbNameRoot = Path.GetFileNameWithoutExtension(mdfFile);
			string dbNameSuffix = "";
			int dbSuffixNumber = 0;

			while (true)
			{
				SqlCommand checkForDatabaseName = new SqlCommand(
					String.Format("select name from sysdatabases where name = '{0}'", dbNameRoot + dbNameSuffix),
					conn);

				using (SqlDataReader reader = checkForDatabaseName.ExecuteReader())
				{
					if (!reader.Read())
					{
						dbNameRoot = dbNameRoot + dbNameSuffix;
						reader.Close();
						break;
					}

					dbSuffixNumber++;
					dbNameSuffix = "_" + dbSuffixNumber;
					reader.Close();
				}
			}

			return dbNameRoot;
		}
	}
}
