/*
 * Stores and reads patients, actions, users and database settings in SQL Server. Each method
 * builds a typed SqlParameter list and passes it, with a stored procedure name, to
 * ExecuteStoredProcedure, ExecuteNonQuery or ExecuteScalar from PatientBaseDataAccessBase, then
 * maps the returned DataSet rows onto Client, ActionData and UserData objects. Personal patient
 * fields are encrypted through a DataEncryptionService before writing and decrypted on reading.
 * Initialize builds that service and the company encryption info lazily from usp_LoadCompanyData,
 * the first time CompanyId, EncryptionKey or the service is needed. Action payloads are compressed
 * on write and inflated on read, and the raw text is kept if either step throws.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Globalization;
using System.Linq;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.PatientBase.Config;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Properties;
using Zenrovio.PatientBase.Security;
using Zenrovio.PatientBase.Sync.Contract;
using Zenrovio.PatientBase.Sync.Service.Proxy;

using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Gender = Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common.Gender;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data
{
    /// <summary>
    /// One object serves all four data interfaces, so callers reaching it through any of them share
    /// the same connection string and the same lazily loaded encryption info. Apart from
    /// ConnectionString, which comes from the base class, its only per-instance state is the two
    /// cached encryption fields below. Nothing coordinates concurrent first use of those fields, so
    /// a maintainer adding threads should treat the first call that needs encryption as the one
    /// that fills them.
    /// </summary>
    public class SqlPatientBaseDataProvider : PatientBaseDataAccessBase, IPatientBaseDataProvider, IPatientBaseDataAccess, IPatientBaseUserManagement, IPatientBaseClientManagement
    {
        #region Member Variables

        /// <summary>
        /// Cached encryption service, created by Initialize from _encryptionInfo. It stays null
        /// until first needed, and the DataEncryptionService property is the only reader. New code
        /// should go through that property rather than this field, so that the lazy load still
        /// happens before any encrypt, decrypt or hash call.
        /// </summary>
        private DataEncryptionService _encryptionServiceProvider = null;

        /// <summary>
        /// Company id and encryption key read from usp_LoadCompanyData. It can still be null after
        /// Initialize when that procedure returns other than one table. In that case CompanyId and
        /// EncryptionKey fall back to Guid.Empty and an empty string, and they try the load again
        /// on every later read because this field is still null.
        /// </summary>
        private IEncryptionInfo _encryptionInfo = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="connectionString">The connection string to use for the database access.</param>
        public SqlPatientBaseDataProvider(string connectionString)
        {
            // The string is stored as given and is not checked here. A malformed or unreachable
            // value shows up only on the first database call: an encrypting call, Login, or
            // IsDatabaseAvailable, which throws for errors other than the two login-related
            // numbers it handles.
            ConnectionString = connectionString;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public SqlPatientBaseDataProvider()
        {
            // Builds a SQL authentication connection string from PatientBaseConfig, giving a shape
            // such as "Server=<instance>;Database=<name>;User ID=<account>;Password=<plain>". The
            // password is first decrypted from its stored Base64 form with the key bytes held in
            // Resources.EncryptionKey. The values are placed into the format string as they come,
            // so the instance, database name and account must not themselves contain the separator
            // characters of a connection string.
            ConnectionString = string.Format("Server={0};Database={1};User ID={2};Password={3}", PatientBaseConfig.SqlServerInstanceName, PatientBaseConfig.ActiveDatabaseName, PatientBaseConfig.AccountUsername, SecurityUtil.DecryptFromBase64String(PatientBaseConfig.AccountPassword, Convert.FromBase64String(Resources.EncryptionKey)));
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the ID of the company. 
        /// </summary>
        public Guid CompanyId
        {
            // Reading this property may run a database query. When no encryption info has been
            // loaded yet, Initialize calls usp_LoadCompanyData, and any failure there propagates
            // as the wrapped exception thrown by LoadEncryptionInfo, so even a simple read of
            // CompanyId can throw.
            get
            {
                if (_encryptionInfo == null)
                {
                    Initialize();
                }

                // A second null check is needed because Initialize can finish without loading any
                // info, for example when usp_LoadCompanyData returns no table. The property then
                // reports Guid.Empty instead of dereferencing null, and the next read will query
                // again.
                if (_encryptionInfo != null)
                {
                    return _encryptionInfo.Id;
                }

                return Guid.Empty;
            }
        }

        /// <summary>
        /// Exposes the key text from the same lazily loaded company row as CompanyId. It shares the
        /// load-on-first-read behaviour, so the first access may hit the database, and an empty
        /// string means that no company row was loaded rather than that the key is empty.
        /// </summary>
        public string EncryptionKey
        {
            get
            {
                if (_encryptionInfo == null)
                {
                    Initialize();
                }

                if (_encryptionInfo != null)
                {
                    return _encryptionInfo.EncryptionKey;
                }

                return string.Empty;
            }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Gets the current DataEncryptionService. 
        /// </summary>
        private DataEncryptionService DataEncryptionService
        {
            // Unlike CompanyId, this checks the service field rather than the info field. Once
            // Initialize has run, the service exists even if it was built from null info, so no
            // further load is attempted through this path and later encrypt or decrypt calls use
            // whatever was built the first time.
            get
            {
                if (_encryptionServiceProvider == null)
                {
                    Initialize();
                }

                return _encryptionServiceProvider;
            }
        }

        #endregion

        #region IPatientBaseDataProvider Interface Methods

        /// <summary>
        /// Checks that the provided connection string can connect to an existing db.
        /// </summary>
        /// <returns>True if the database is available, false if it's not.</returns>
        public bool IsDatabaseAvailable()
        {
            // Opens and closes a raw connection without running any query, so it tests
            // reachability and login only. The two error numbers checked below are treated as
            // "database not there yet" and give false. Every other SqlException, and any other
            // exception, is logged and rethrown, so callers must handle exceptions as well as a
            // false result.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.IsDatabaseAvailable()"));

            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                try
                {
                    // When Open succeeds, the return below still passes through the finally block,
                    // which closes the connection before the using block disposes it.
                    conn.Open();
                    BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Info("PB SqlPatientBaseDataProvider.IsDatabaseAvailable().  Connection, connection string input was successfully opened.");
                    return true;
                }
                catch (SqlException e)
                {
                    // Only the first entry in Errors decides the outcome. A SqlException with no
                    // entries, or whose first error has any other number, falls through to the
                    // logging and rethrow below, even if a later entry carries one of the two
                    // accepted numbers.
                    if (e.Errors.Count > 0)
                    {
                        if (e.Errors[0].Number == 18456  /* Cannot open user default database. Login Fail */
                        ||  e.Errors[0].Number == 233    /* A connection error */)
                        {
                            // Either the PB db was removed or it hasn't been created yet.
                            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Info(string.Format(CultureInfo.InvariantCulture, "PB SqlPatientBaseDataProvider.IsDatabaseAvailable(). Logon failed, that's okay, assuming DB has not been hardened yet.  Error# = {0}.", e.Errors[0].Number));
                            return false;
                        }
                    }

                    // "<None>" is logged when the exception carries no error entries, so the log
                    // line always has an error-number field. Invariant formatting keeps the number
                    // free of culture-specific group separators.
                    string sqlError = "<None>";
                    if (e.Errors.Count > 0)
                        sqlError = e.Errors[0].Number.ToString(CultureInfo.InvariantCulture);

                    BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Error(string.Format("PB SqlPatientBaseDataProvider.IsDatabaseAvailable(). Caught an unexpected SqlException.  Error# = {0}.  Message = {1}", sqlError, e.Message));
                    throw e;
                }
                catch (Exception e)
                {
                    BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Error(string.Format("PB SqlPatientBaseDataProvider.IsDatabaseAvailable(). Caught an unexpected Exception. Message = {0}", e.Message));
                    throw e;
                }
                finally
                {
                    // The State check lets this block run after a failed Open, when the connection
                    // never reached the Open state, without calling Close on a connection that was
                    // never opened.
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Logs a user in by validating the specified credentials against the users stored in the database.
        /// </summary>
        /// <param name="username">Username.</param>
        /// <param name="password">Password.</param>
        /// <returns>Login data containing the user's password.</returns>
        public ILoginData Login(string username, string password)
        {
            // Hashes the password through the encryption service, passes username and hash to
            // usp_Login, maps its single row onto LoginData, then adds two database settings. The
            // HashPassword call sits before the try block, so a failure to load the encryption
            // info throws to the caller instead of producing a failed login. Any failure inside
            // the try returns a failed login.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.Login() - username = {0}", username));

            // These defaults describe a failed login: empty ids, Unknown role, EULA not signed and
            // ShowCloudDialog true. They remain whenever usp_Login returns other than one table,
            // and ShowCloudDialog stays true when its setting is missing.
            ILoginData loginData = new LoginData { LoginResult=false, SessionToken=Guid.Empty, Role=PatientBaseRole.Unknown, UserId=Guid.Empty, EulaSigned = false, ShowCloudDialog = true } ;

            // Encrypt the password.
            string encryptedPassword = DataEncryptionService.HashPassword(password);

            // The password parameter carries the hash from HashPassword, not the text the caller
            // passed in. Both values are typed VarChar rather than NVarChar, so characters outside
            // the database's code page in the username are not preserved on the way to the
            // procedure.
            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "username",
                                                    SqlDbType=SqlDbType.VarChar,
                                                    Value = username
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "password",
                                                    SqlDbType=SqlDbType.VarChar,
                                                    Value = encryptedPassword
                                                }
                                            };

            try
            {
                // Execute the stored procedure.
                DataSet loginResult = new DataSet();
                
                // The procedure fills loginResult. A result with one table but no rows makes the
                // Rows[0] read below throw, which the catch turns into a failed login rather than
                // an exception for the caller.
                ExecuteStoredProcedure("usp_Login", parameters, loginResult);

                // If the SP was successful we should find a single dataset with a single row.
                if (loginResult.Tables.Count == 1)
                {
                    DataRow data = loginResult.Tables[0].Rows[0];
                    loginData.UserId = new Guid(data["UserId"].ToString());
                    loginData.SessionToken = new Guid(data["SessionToken"].ToString());
                    // Enum.Parse is case-insensitive here and accepts either a member name or its
                    // numeric text, such as "1". A non-numeric text that names no member throws
                    // and ends in the catch, which resets the result to a failed login.
                    loginData.Role = (PatientBaseRole)Enum.Parse(typeof(PatientBaseRole), data["Role"].ToString(), true);
                    // EulaSigned is read in its own try so that a missing or unparsable column
                    // leaves it false without failing the whole login. Convert.ToBoolean on a
                    // string accepts only "True" or "False", in any letter case, so a bit column
                    // (which reads as "True") works while a text "1" also leaves it false.
                    try
                    {
                        loginData.EulaSigned = Convert.ToBoolean(data["EULASigned"].ToString());
                    }
                    catch
                    {}

                    // Only if both are empty, null or Guid.Empty should we not set the login result to true.
                    if (loginData.UserId == Guid.Empty && loginData.SessionToken == Guid.Empty)
                    {
                        // For example, a row with a real UserId but an empty SessionToken still
                        // counts as a successful login; only the case where both are Guid.Empty is
                        // a failure.
                        loginData.LoginResult = false;
                    }
                    else
                    {
                        loginData.LoginResult = true;
                    }
                }

                // The settings are read even when usp_Login returned no table, so ShowCloudDialog
                // and DatabaseId can be filled on a failed login too. An exception here lands in
                // the same catch and marks the login failed even after a good login row.
                object showCloudSetting = GetDatabaseSetting("ShowCloudDialog");

                if (showCloudSetting != null)
                {
                    // The stored value goes through Convert.ToInt32 first, so text such as "0" or
                    // "1" and numeric types both work. 0 gives false and any other integer, such
                    // as 2, gives true. SetShowCloudDialog writes 1 or 0 for this setting, so the
                    // two methods agree.
                    loginData.ShowCloudDialog = Convert.ToBoolean(Convert.ToInt32(showCloudSetting));
                }
                
                object databaseId = GetDatabaseSetting("DatabaseId");

                if (databaseId != null)
                {
                    // The setting value is parsed as a Guid from its text. A value that is not
                    // Guid text throws into the catch and fails the login, even though the
                    // credentials themselves matched.
                    loginData.DatabaseId = new Guid(databaseId.ToString());
                }
            }
            catch (Exception)
            {
                // Only the identity fields and the result flag are reset. EulaSigned,
                // ShowCloudDialog and DatabaseId keep whatever was set before the exception, so
                // callers should look at LoginResult before trusting those fields.
                loginData.UserId = Guid.Empty;
                loginData.SessionToken = Guid.Empty;
                loginData.Role = PatientBaseRole.Unknown;
                loginData.LoginResult = false;       
            }

            // Return the login data.
            return loginData;
        }

        /// <summary>
        /// Logs a user out of the CE database and ends his session.
        /// </summary>
        /// <param name="sessionToken">Session token.</param>
        public void Logout(Guid sessionToken)
        {
            // Passes only the session token. Nothing here checks whether that token was known, and
            // the method returns nothing, so the caller gets no indication of whether a session
            // actually ended.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.Logout() - sessionToken = {0}", sessionToken));

            // Build list of params.
            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType = SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                }
                                            };

            // Execute the SP.
            ExecuteNonQuery("usp_Logout", parameters);
        }

        /// <summary>
        /// Gets the last modified date for the database.
        /// </summary>
        /// <returns>Returns the last modified date for the database.</returns>
        public DateTime? GetLastModifiedDateForDatabase()
        {
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.GetLastModifiedDateForDatabase()"));

            // Null is returned when usp_GetLastModifiedDate yields no scalar. The call sends a
            // null parameter list because no parameters are needed.
            DateTime? lastModifiedDateTime = null;

            // Execute the SP.
            object result = ExecuteScalar("usp_GetLastModifiedDate", null);

            // If the query was successful, a single value should be returned.
            if (result != null)
            {
                // A non-null scalar is unboxed directly, so the first column of the first row must
                // be a datetime value; no UTC or local conversion is applied, unlike the action
                // dates read through GetDateTimeFromColumn.
                lastModifiedDateTime = (DateTime)result;
            }

            return lastModifiedDateTime;
        }

        /// <summary>
        /// Gets the last synchronization result.
        /// </summary>
        /// <returns>The last synchronization result.</returns>
        public ISyncResult GetLastSyncResult()
        {
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.GetLastSyncResult()"));

            // Null is returned unless the first table holds exactly one row. Tables[0] is read
            // without checking Tables.Count, so the procedure must return at least one table even
            // when no sync has run yet.
            SyncResult results = null;

            // Execute the SP.
            DataSet loginResult = new DataSet();
            ExecuteStoredProcedure("usp_GetLastSyncResult", null, loginResult);

            // If the query was successful, a single row with the result should be returned.
            if (loginResult.Tables[0].Rows.Count == 1)
            {
                results = new SyncResult();
                DataRow data = loginResult.Tables[0].Rows[0];
                // Status comes back as a small integer and is cast straight to SyncStatus, so a
                // number with no matching member still yields that numeric enum value rather than
                // an error.
                results.Status = (SyncStatus)Convert.ToInt16(data["Status"]);
                results.StartTime = Convert.ToDateTime(data["StartTime"]);
                results.EndTime = Convert.ToDateTime(data["EndTime"]);
                results.DownloadChangesApplied = Convert.ToInt32(data["DownloadChangesApplied"]);
                results.DownloadChangesFailed = Convert.ToInt32(data["DownloadChangesFailed"]);
                results.UploadChangesApplied = Convert.ToInt32(data["UploadChangesApplied"]);
                results.UploadChangesFailed = Convert.ToInt32(data["UploadChangesFailed"]);
                // Message uses ToString, so a DBNull message becomes an empty string. The Convert
                // calls above throw InvalidCastException on DBNull, so the time and count columns
                // must always hold values in this row.
                results.Message = data["Message"].ToString();
            }

            return results;
        }

        /// <summary>
        /// Marks the database as cloud enabled if the Boolean is True or cloud disabled
        /// if the Boolean is False.
        /// </summary>
        public void MarkDatabaseCloudEnabled(bool enabled)
        {
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.MarkDatabaseCloudEnabled() - enabled = {0}", enabled));

            // The flag picks one of two parameterless procedures rather than passing a bit, so
            // each state has its own procedure on the database side and nothing is read back to
            // confirm the change.
            if (enabled)
            {
                ExecuteNonQuery("usp_MarkDatabaseCloudEnabled", null);
            }
            else
            {
                ExecuteNonQuery("usp_MarkDatabaseCloudDisabled", null);
            }
        }

        /// <summary>
        /// Stores the two values as named string settings through usp_UpdateDatabaseSettingString,
        /// one call per setting, each with a fixed description. Null or empty input is written as
        /// an empty string, so this method never sends SQL NULL as a setting value.
        /// </summary>
        public void UpdateTargetAudienceLocale(string targetAudience, string locale)
        {
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.UpdateTargetAudienceLocale() - TargetAudience = {0}, Locale = {1}", targetAudience, locale));

            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "settingName",
                                                    SqlDbType = SqlDbType.NVarChar,
                                                    Value = "TargetAudience"
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "settingValue",
                                                    SqlDbType = SqlDbType.NVarChar,
                                                    Value = string.IsNullOrEmpty(targetAudience) ? string.Empty : targetAudience
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "settingDescription",
                                                    SqlDbType = SqlDbType.NVarChar,
                                                    Value = "The most recent Target Audience for the logged in user."
                                                }
                                            };

            ExecuteNonQuery("usp_UpdateDatabaseSettingString", parameters);

            // A fresh parameter list is built for the second call rather than editing the first.
            // The Locale write runs only after the TargetAudience write has returned, so if it
            // throws, the TargetAudience value has already been sent and the two settings can
            // disagree.
            parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "settingName",
                                                    SqlDbType = SqlDbType.NVarChar,
                                                    Value = "Locale"
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "settingValue",
                                                    SqlDbType = SqlDbType.NVarChar,
                                                    Value = string.IsNullOrEmpty(locale) ? string.Empty : locale
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "settingDescription",
                                                    SqlDbType = SqlDbType.NVarChar,
                                                    Value = "The most recent Locale for the logged in user."
                                                }
                                            };

            ExecuteNonQuery("usp_UpdateDatabaseSettingString", parameters);
        }

        /// <summary>
        /// Checks if the machine is authorized.
        /// </summary>
        /// <returns>True if the machine is authorized, False if it is not.</returns>
        public bool IsMachineAuthorized()
        {
            // The check returns false both when no scalar comes back and when it converts to
            // false. Convert.ToBoolean accepts a bit, a nonzero number or the text "True" as true,
            // while other text such as "yes" throws FormatException instead of giving false.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.IsMachineAuthorized()"));

            // Execute the SP.
            object result = ExecuteScalar("usp_IsMachineAuthorized", null);

            // If the query was successful, a single value should be returned.
            return ((result != null) && (Convert.ToBoolean(result)));
        }

        /// <summary>
        /// Searches against the patient list using the specified client name.
        /// </summary>
        /// <param name="sessionToken">The session token for the logged-in user.</param>
        /// <param name="startingRecord">The first record to return.</param>
        /// <param name="count">The number of records to return.</param>
        /// <param name="searchValue">The value to search. This can be different than the client name if the search values were generated on the client side.</param>
        /// <returns>Search results.</returns>
        public ISearchResult SearchPatientList(Guid sessionToken, int startingRecord, int count, string searchValue)
        {
            // Name search scoped to the session. The search text, the page window and the token go
            // to usp_SearchClientList, and the returned tables are mapped by FillSearchResults.
            // The birthdate overload below calls the same procedure with a birthdate parameter in
            // place of searchValue.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.SearchPatientList() - sessionToken = {0}, startingRecord = {1}, count = {2}, searchValue = {3}", sessionToken, startingRecord, count, searchValue));

            // startingRecord is treated as 1-based: 0 is turned into 1, so a caller passing 0 for
            // the first page gets the same rows as one passing 1. Negative values are not adjusted
            // and go to the procedure as they are.
            if (startingRecord == 0)
            {
                startingRecord = 1;
            }

            // count travels as maxRecordsToReturn, so a call with startingRecord 0 and count 25
            // sends 1 and 25 for the first page, and the next page would start at 26.
            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "searchValue",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = searchValue
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "startingRecord",
                                                    SqlDbType=SqlDbType.Int,
                                                    Value = startingRecord
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "maxRecordsToReturn",
                                                    SqlDbType=SqlDbType.Int,
                                                    Value = count
                                                },
                                                 new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                },
                                            };
            DataSet searchData = new DataSet();

            // Execute the SP.
            ExecuteStoredProcedure("usp_SearchClientList", parameters, searchData);

            // results stays null when the procedure returned no table, so callers must handle a
            // null ISearchResult as well as one whose Clients list is null because no rows
            // matched.
            ISearchResult results = null;

            if (searchData.Tables.Count > 0)
            {
                results = FillSearchResults(searchData);
            }

            return results;
        }

        /// <summary>
        /// Searches against the patient list using the specified client birthdate.
        /// </summary>
        /// <param name="sessionToken">The session token for the logged-in user.</param>
        /// <param name="startingRecord">The first record to return.</param>
        /// <param name="count">The number of records to return.</param>
        /// <param name="birthdate">The birthdate to search.</param>
        /// <returns>Search results.</returns>
        public ISearchResult SearchPatientList(Guid sessionToken, int startingRecord, int count, DateTime birthdate)
        {
            // Same paging and result handling as the name search, including 0 becoming 1, but the
            // birth date is sent encrypted because birth dates are stored encrypted; the
            // comparison against stored values is done in the procedure.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.SearchPatientList() - sessionToken = {0}, startingRecord = {1}, count = {2}, Birthdate = {3}", sessionToken, startingRecord, count, birthdate));

            if (startingRecord == 0)
            {
                startingRecord = 1;
            }

            // The date is formatted with the invariant culture, month/day/year with a 24-hour
            // time, which is the same text AddPatient and UpdatePatient encrypt. The time of day
            // is part of that text, so a birthdate carrying a time other than the one stored
            // produces different text.
            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "birthdate",
                                                    SqlDbType = SqlDbType.VarBinary,
                                                    Value = DataEncryptionService.EncryptForStorage(birthdate.ToString(CultureInfo.InvariantCulture))
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "startingRecord",
                                                    SqlDbType = SqlDbType.Int,
                                                    Value = startingRecord
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "maxRecordsToReturn",
                                                    SqlDbType = SqlDbType.Int,
                                                    Value = count
                                                },
                                                 new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType = SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                },
                                                
                                            };
            DataSet searchData = new DataSet();

            // Execute the SP.
            ExecuteStoredProcedure("usp_SearchClientList", parameters, searchData);

            ISearchResult results = null;

            if (searchData.Tables.Count > 0)
            {
                results = FillSearchResults(searchData);
            }

            return results;
        }

        /// <summary>
        /// Performs a search against all patients in the patient list who do not have children.
        /// </summary>
        /// <param name="startingRecord">The first record to return.</param>
        /// <param name="count">The number of records to return.</param>
        /// <param name="searchValue">The value to search.</param>
        /// <returns>The resulting patients.</returns>
        public ISearchResult PerformPatientSearch(int startingRecord, int count, string searchValue)
        {
            // Unlike the two SearchPatientList overloads, this sends no session token and uses
            // usp_PerformClientListSearch, so the procedure receives no user context from this
            // call. Paging, the 0-to-1 adjustment and the null result when no table comes back are
            // the same.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.PerformPatientSearch() - startingRecord = {0}, count = {1}, searchValue = {2}", startingRecord, count, searchValue));

            if (startingRecord == 0)
            {
                startingRecord = 1;
            }

            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "searchValue",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = searchValue
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "startingRecord",
                                                    SqlDbType=SqlDbType.Int,
                                                    Value = startingRecord
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "maxRecordsToReturn",
                                                    SqlDbType=SqlDbType.Int,
                                                    Value = count
                                                }
                                            };
            DataSet searchData = new DataSet();

            // Execute the SP.
            ExecuteStoredProcedure("usp_PerformClientListSearch", parameters, searchData);

            ISearchResult results = null;

            if (searchData.Tables.Count > 0)
            {
                results = FillSearchResults(searchData);
            }

            return results;
        }

        /// <summary>
        /// Gets the recently accessed (by the current user) patients.
        /// </summary>
        /// <param name="sessionToken">Session Token for the logged-in user.</param>
        /// <param name="startingRecord">The first record to return.</param>
        /// <param name="count">The number of records to return.</param>
        /// <returns>Patients matching the search criteria.</returns>
        public ISearchResult GetRecentPatients(Guid sessionToken, int startingRecord, int count)
        {
            // Pages through recently accessed clients for the session's user through
            // usp_GetRecentClients, with 0 again becoming 1 for startingRecord and count sent as
            // the page size.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.GetRecentPatients() - sessionToken = {0}, startingRecord = {1}, count = {2}", sessionToken, startingRecord, count));

            if (startingRecord == 0)
            {
                startingRecord = 1;
            }

            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "startingRecord",
                                                    SqlDbType=SqlDbType.Int,
                                                    Value = startingRecord
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "maxRecordsToReturn",
                                                    SqlDbType=SqlDbType.Int,
                                                    Value = count
                                                },
                                                 new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                },
                                            };
            DataSet searchData = new DataSet();

            // Execute the SP.
            ExecuteStoredProcedure("usp_GetRecentClients", parameters, searchData);

            // Unlike the search methods, the table count is not checked first, so
            // FillSearchResults reads Tables[0] directly and the procedure must return at least
            // one table. With no rows the result is still returned, with a null Clients list.
            return FillSearchResults(searchData);
        }

        /// <summary>
        /// Gets a list of actions for the specified client.
        /// </summary>
        /// <param name="sessionToken">Session Token for the currently logged-in user.</param>
        /// <param name="clientId">The client's ID.</param>
        /// <param name="includeDataBlobs">If set to TRUE then the method will also return the Public and Private data blobs.
        /// Because of the size of these blobs this should be set to FALSE unless you need the data.</param>
        /// <returns>A list of actions for the specified client.</returns>
        public List<IActionData> GetActionList(Guid sessionToken, Guid clientId, bool includeDataBlobs)
        {
            // Sends the client id, the blob flag as a bit and the token to usp_GetActionList, and
            // maps the rows with FillActionList. That helper inflates compressed payloads and
            // returns null, not an empty list, when the client has no actions.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.GetActionList() - sessionToken = {0}, clientId = {1}, includeDataBlobs = {2}", sessionToken, clientId, includeDataBlobs));
            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "clientId",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = clientId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "includePublicPrivateBlobs",
                                                    SqlDbType = SqlDbType.Bit,
                                                    Value = includeDataBlobs
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName="sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                }
                                            };
            DataSet actionData = new DataSet();

            // Execute the SP.
            ExecuteStoredProcedure("usp_GetActionList", parameters, actionData);

            // FillActionList reads Tables[0] without checking the table count, so
            // usp_GetActionList must return at least one table even when the client has no
            // actions.
            return FillActionList(actionData);
        }

        /// <summary>
        /// Gets a list of actions for the specified client grouped by encounters.
        /// </summary>
        /// <param name="sessionToken">Session Token for the currently logged-in user.</param>
        /// <param name="clientId">The client's ID.</param>
        /// <param name="startDate">The Start of the Encounter date range.</param>
        /// <param name="endDate">The End of the Encounter date range.</param>
        /// <param name="includeDataBlobs">If set to TRUE then the method will also return the Public and Private data blobs.
        /// Because of the size of these blobs this should be set to FALSE unless you need the data.</param>
        /// <returns>A list of actions for the specified client grouped by encounters.</returns>
        public List<IActionData> GetActionListByActionGroup(Guid sessionToken, Guid clientId, DateTime startDate,
                                                            DateTime endDate, bool includeDataBlobs)
        {
            // Fetches actions for a date range through usp_GetActionListByActionGroup. Both bounds
            // are converted to UTC and clamped into the SQL datetime range first, matching
            // WriteAction, which stores ActionGroup in UTC, and FillActionList converts the
            // returned dates back to local time.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format(
                    "PB SqlPatientBaseDataProvider.GetActionListByActionGroup() - sessionToken = {0}, clientId = {1}, startDate = {2}, endDate = {3}, includeDataBlobs = {4}",
                     sessionToken, clientId, startDate, endDate, includeDataBlobs));
            
            // ToUniversalTime treats a Local or Unspecified kind as local time and leaves a Utc
            // kind unchanged. DateTime.MinValue or MaxValue stays inside the DateTime range
            // because the conversion clamps at both ends instead of overflowing.
            DateTime adjustedStartDate = startDate.ToUniversalTime();
            DateTime adjustedEndDate = endDate.ToUniversalTime();

            // If the encounter is past the lower SQL range, then snap it back to the min
            if (adjustedStartDate < System.Data.SqlTypes.SqlDateTime.MinValue.Value)
            {
                // The SQL datetime type starts far later than DateTime.MinValue, so an open start
                // of DateTime.MinValue could not be sent as a DateTime parameter. Here it becomes
                // SqlDateTime.MinValue instead, which includes every stored date.
                adjustedStartDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value; 
            }

            // If the encounter is past the upper SQL range, then snap it back to the max
            if (adjustedEndDate > System.Data.SqlTypes.SqlDateTime.MaxValue.Value)
            {
                // Likewise an open end of DateTime.MaxValue becomes SqlDateTime.MaxValue. Only the
                // start is checked against the minimum and only the end against the maximum, so
                // callers still need to pass a start no later than the end.
                adjustedEndDate = System.Data.SqlTypes.SqlDateTime.MaxValue.Value;
            }

            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "clientId",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = clientId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "startDate",
                                                    SqlDbType = SqlDbType.DateTime,
                                                    Value = adjustedStartDate
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "endDate",
                                                    SqlDbType = SqlDbType.DateTime,
                                                    Value = adjustedEndDate
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "includePublicPrivateBlobs",
                                                    SqlDbType = SqlDbType.Bit,
                                                    Value = includeDataBlobs
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName="sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                }
                                             };

            DataSet actionData = new DataSet();

            // Execute the SP.
            ExecuteStoredProcedure("usp_GetActionListByActionGroup", parameters, actionData);

            return FillActionList(actionData);
        }

        /// <summary>
        /// Gets details for a specific client.
        /// </summary>
        /// <param name="sessionToken">Session Token for the logged-in user.</param>
        /// <param name="patientId">The client's ID to retrieve.</param>
        /// <returns>The details for the specified client.</returns>
        public IClient GetPatientDetails(Guid sessionToken, Guid patientId)
        {
            // Loads one client by id for the session through usp_GetClientDetails and returns null
            // unless exactly one table with exactly one row comes back. Plain columns are copied
            // with ToString, encrypted columns are decrypted from byte arrays, and dates go
            // through GetDateTimeFromColumn.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.GetPatientDetails() - sessionToken = {0}, patientId = {1}", sessionToken, patientId));
            IClient results = null;

            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "id",
                                                    SqlDbType = SqlDbType.UniqueIdentifier,
                                                    Value = patientId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                }
                                            };
            DataSet detailData = new DataSet();

            // Execute the SP.
            ExecuteStoredProcedure("usp_GetClientDetails", parameters, detailData);

            // If the query was successful, there will be a single row.
            if (detailData.Tables.Count == 1 && detailData.Tables[0].Rows.Count == 1)
            {
                DataRow patientDetails = detailData.Tables[0].Rows[0];

                results = new Client();

                results.Id = new Guid(patientDetails["ID"].ToString());

                // A top-level client has no parent, so a DBNull ParentID is mapped to Guid.Empty.
                // Without this branch, new Guid would receive the empty text of DBNull and throw
                // FormatException.
                if (patientDetails["ParentID"] == DBNull.Value)
                {
                    results.ParentId = Guid.Empty;
                }
                else
                {
                    results.ParentId = new Guid(patientDetails["ParentID"].ToString());
                }

                results.CompanyId = new Guid(patientDetails["CompanyId"].ToString());

                results.FirstName = patientDetails["FirstName"].ToString();
                results.LastName = patientDetails["LastName"].ToString();
                
                // NOTE: This should be a more generic way of pulling these encrypted values out. This is currently not the case, however
                //       because we either have to KNOW it is encrypted (if we used IsEncrypted for instance) or we need to KNOW what type
                //       it originally was as a string (DateTime) so we can convert it back properly (the day/month is transposed in some
                //       cultures if we don't).
                results.BirthDate = GetDateTimeFromColumn(patientDetails, "BirthDate", true, false);
                // Each encrypted column follows one rule: DBNull becomes an empty string,
                // otherwise the value is cast to byte[] and decrypted. These columns must
                // therefore be binary in the result set, or the cast throws InvalidCastException.
                results.HomePhone = patientDetails["HomePhone"] == DBNull.Value ? string.Empty : DataEncryptionService.DecryptFromStorage((byte[])patientDetails["HomePhone"]);
                results.MobilePhone = patientDetails["MobilePhone"] == DBNull.Value ? string.Empty : DataEncryptionService.DecryptFromStorage((byte[])patientDetails["MobilePhone"]);
                results.WorkPhone = patientDetails["WorkPhone"] == DBNull.Value ? string.Empty : DataEncryptionService.DecryptFromStorage((byte[])patientDetails["WorkPhone"]);

                results.MiddleName = patientDetails["MiddleName"].ToString();
                // Gender is stored as a number and cast to the enum by GetGender. A DBNull gender
                // throws there, so the column must hold a value for every client.
                results.Gender = GetGender(patientDetails["Gender"]);
                results.SocialSecurityNumber = patientDetails["SocialSecurityNumber"] == DBNull.Value ? string.Empty : DataEncryptionService.DecryptFromStorage((byte[])patientDetails["SocialSecurityNumber"]);
                results.Occupation = patientDetails["Occupation"].ToString();
                results.AddressLine1 = patientDetails["AddressLine1"] == DBNull.Value ? string.Empty : DataEncryptionService.DecryptFromStorage((byte[])patientDetails["AddressLine1"]);
                results.AddressLine2 = patientDetails["AddressLine2"] == DBNull.Value ? string.Empty : DataEncryptionService.DecryptFromStorage((byte[])patientDetails["AddressLine2"]);
                results.City = patientDetails["City"] == DBNull.Value ? string.Empty : DataEncryptionService.DecryptFromStorage((byte[])patientDetails["City"]);
                results.State = patientDetails["State"].ToString();
                results.PostalCode = patientDetails["PostalCode"] == DBNull.Value ? string.Empty : DataEncryptionService.DecryptFromStorage((byte[])patientDetails["PostalCode"]);
                results.Country = patientDetails["Country"].ToString();
                results.EmailAddress = patientDetails["EmailAddress"] == DBNull.Value ? string.Empty : DataEncryptionService.DecryptFromStorage((byte[])patientDetails["EmailAddress"]);
                results.Comments = patientDetails["Comments"].ToString();
                // Active goes through ToString first, so a bit column reads as "True" or "False"
                // and converts. HasChildren uses Convert.ToBoolean on the raw object, which also
                // accepts numeric columns, where any nonzero value is true.
                results.Active = Convert.ToBoolean(patientDetails["Active"].ToString());
                results.HasChildren = Convert.ToBoolean(patientDetails["HasChildren"]);
                // Unlinked is optional: DBNull reads as false rather than throwing as Active
                // would.
                results.Unlinked = patientDetails["Unlinked"] == DBNull.Value ? false : Convert.ToBoolean(patientDetails["Unlinked"].ToString());

                // LastModifiedDate is stored in plain form as UTC, so it is parsed and converted
                // to local time. BirthDate above is encrypted and keeps its clock time unchanged,
                // since a date of birth must not shift with the time zone.
                results.LastModifiedDate = GetDateTimeFromColumn(patientDetails, "LastModifiedDate", false, true);
                
                // The modifier's id must be present: DBNull would give empty text and make new
                // Guid throw, while missing first or last names only become empty strings.
                results.LastModifiedBy = new LastModifiedBy
                {
                    Id = new Guid(patientDetails["LastModifiedBy"].ToString()),
                    FirstName = patientDetails["LastModifiedByFirstName"].ToString(),
                    LastName = patientDetails["LastModifiedByLastName"].ToString()
                };
            }

            return results;
        }

        /// <summary>
        /// Adds a new patient.
        /// </summary>
        /// <param name="sessionToken">Session Token.</param>
        /// <param name="patientData">Patient encapsulated in a data container.</param>
        /// <returns>The id of the new patient.</returns>
        public Guid AddPatient(Guid sessionToken, IPatientBasePatientDataContainer patientData)
        {
            // Builds the full parameter set for usp_AddClient, trimming plain text fields and
            // encrypting personal ones, and returns the new id parsed from the procedure's scalar
            // result. The encrypted fields are passed to EncryptForStorage exactly as received,
            // without trimming, so surrounding spaces in a phone or address are stored.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.AddPatient() - sessionToken = {0}", sessionToken));
            
            List<SqlParameter> parameters = new List<SqlParameter>();
            
            // Optional plain fields map null to an empty string and trim otherwise, so "  abc  "
            // is stored as "abc" and a null middle name, occupation, state, country or comment is
            // stored as empty text.
            parameters.Add(new SqlParameter
                           {
                               ParameterName = "firstName",
                               SqlDbType=SqlDbType.NVarChar,
                               Value = patientData.FirstName == null ? string.Empty : patientData.FirstName.Trim()
                           });

            // LastName has no null guard, so it is required: a null LastName throws
            // NullReferenceException here, before anything reaches the database.
            parameters.Add(new SqlParameter
                           {
                               ParameterName = "lastName",
                               SqlDbType=SqlDbType.NVarChar,
                               Value = patientData.LastName.Trim()
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "middleName",
                               SqlDbType=SqlDbType.NVarChar,
                               Value = patientData.MiddleName == null ? string.Empty : patientData.MiddleName.Trim()
                           });

            // Gender is sent as the enum value with a SmallInt type; reads turn the stored number
            // back into the enum through GetGender.
            parameters.Add(new SqlParameter
                           {
                               ParameterName = "gender",
                               SqlDbType=SqlDbType.SmallInt,
                               Value = patientData.Gender
                           });

            // Encrypted fields are sent as VarBinary with the output of EncryptForStorage
            // unchanged, and GetPatientDetails, FillSearchResults and GetClientsForExport decrypt
            // the same columns with DecryptFromStorage.
            parameters.Add(new SqlParameter
                           {
                               ParameterName = "socialSecurityNumber",
                               SqlDbType = SqlDbType.VarBinary,
                               Value = DataEncryptionService.EncryptForStorage(patientData.SocialSecurityNumber)
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "occupation",
                               SqlDbType=SqlDbType.NVarChar,
                               Value = patientData.Occupation == null ? string.Empty : patientData.Occupation.Trim()
                           });

            // DateTime.MinValue marks an unknown birth date and is stored as DBNull rather than
            // encrypted. GetDateTimeFromColumn returns DateTime.MinValue for DBNull, so an unknown
            // birth date reads back as the same value it was written with.
            if (patientData.BirthDate == DateTime.MinValue)
            {
                parameters.Add(new SqlParameter
                               {
                                   ParameterName = "birthdate",
                                   SqlDbType = SqlDbType.VarBinary,
                                   Value = DBNull.Value
                               });
            }
            else
            {
                // A known birth date is encrypted as its invariant-culture text, the form that
                // GetDateTimeFromColumn parses back and that the birthdate search encrypts, so the
                // date reads back unchanged under any UI culture.
                parameters.Add(new SqlParameter
                               {
                                   ParameterName = "birthdate",
                                   SqlDbType = SqlDbType.VarBinary,
                                   Value = DataEncryptionService.EncryptForStorage(patientData.BirthDate.ToString(CultureInfo.InvariantCulture))
                               });
            }

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "homePhone",
                               SqlDbType = SqlDbType.VarBinary,
                               Value = DataEncryptionService.EncryptForStorage(patientData.HomePhone)
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "mobilePhone",
                               SqlDbType = SqlDbType.VarBinary,
                               Value = DataEncryptionService.EncryptForStorage(patientData.MobilePhone)
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "workPhone",
                               SqlDbType = SqlDbType.VarBinary,
                               Value = DataEncryptionService.EncryptForStorage(patientData.WorkPhone)
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "addressLine1",
                               SqlDbType = SqlDbType.VarBinary,
                               Value = DataEncryptionService.EncryptForStorage(patientData.AddressLine1)
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "addressLine2",
                               SqlDbType = SqlDbType.VarBinary,
                               Value = DataEncryptionService.EncryptForStorage(patientData.AddressLine2)
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "city",
                               SqlDbType = SqlDbType.VarBinary,
                               Value = DataEncryptionService.EncryptForStorage(patientData.City)
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "state",
                               SqlDbType=SqlDbType.NVarChar,
                               Value = patientData.State == null ? string.Empty : patientData.State.Trim()
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "postalCode",
                               SqlDbType = SqlDbType.VarBinary,
                               Value = DataEncryptionService.EncryptForStorage(patientData.PostalCode)
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "country",
                               SqlDbType = SqlDbType.NVarChar,
                               Value = patientData.Country == null ? string.Empty : patientData.Country.Trim()
                           });

            parameters.Add(new SqlParameter
                           {
                              ParameterName = "emailAddress",
                              SqlDbType = SqlDbType.VarBinary,
                              Value = DataEncryptionService.EncryptForStorage(patientData.EmailAddress)
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "comments",
                               SqlDbType = SqlDbType.NVarChar,
                               Value = patientData.Comments == null ? string.Empty : patientData.Comments.Trim()
                           });

            // The session token goes last. The procedure's scalar result is turned into text and
            // parsed as a Guid, so a null or non-Guid result throws instead of returning
            // Guid.Empty.
            parameters.Add(new SqlParameter
                           {
                               ParameterName = "sessionToken",
                               SqlDbType=SqlDbType.UniqueIdentifier,
                               Value = sessionToken
                           });

            // Execute the SP.
            return new Guid(ExecuteScalar("usp_AddClient", parameters).ToString());
        }

        /// <summary>
        /// Updates an existing patient.
        /// </summary>
        /// <param name="sessionToken">Session Token.</param>
        /// <param name="patientId">The id of the patient to update.</param>
        /// <param name="patientData">Patient encapsulated in a container.</param>
        public void UpdatePatient(Guid sessionToken, Guid patientId, IPatientBasePatientDataContainer patientData)
        {
            // Sends the same fields as AddPatient plus the client id to usp_UpdateClient. Every
            // field is sent on each update: a null optional plain field goes as an empty string
            // and an unknown birth date as DBNull, never as a skipped value, so callers must pass
            // the full current record.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.UpdatePatient() - sessionToken = {0}, patientId = {1}", sessionToken, patientId));

            List<SqlParameter> parameters =new List<SqlParameter>();
            // The client id goes first; the rest follows AddPatient's rules, including the
            // required non-null LastName and untrimmed values for the encrypted fields.
            parameters.Add(new SqlParameter
                           {
                               ParameterName = "id",
                               SqlDbType=SqlDbType.UniqueIdentifier,
                               Value = patientId
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "firstName",
                               SqlDbType=SqlDbType.NVarChar,
                               Value = patientData.FirstName == null ? string.Empty : patientData.FirstName.Trim()
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "lastName",
                               SqlDbType=SqlDbType.NVarChar,
                               Value = patientData.LastName.Trim()
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "middleName",
                               SqlDbType=SqlDbType.NVarChar,
                               Value = patientData.MiddleName == null ? string.Empty : patientData.MiddleName.Trim()
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "gender",
                               SqlDbType=SqlDbType.SmallInt,
                               Value = patientData.Gender
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "socialSecurityNumber",
                               SqlDbType=SqlDbType.VarBinary,
                               Value = DataEncryptionService.EncryptForStorage(patientData.SocialSecurityNumber)
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "occupation",
                               SqlDbType=SqlDbType.NVarChar,
                               Value = patientData.Occupation == null ? string.Empty : patientData.Occupation.Trim()
                           });

            // As in AddPatient, DateTime.MinValue sends DBNull for the birth date, so an update
            // with no birth date set removes any stored value rather than keeping it.
            if (patientData.BirthDate == DateTime.MinValue)
            {
                parameters.Add(new SqlParameter
                               {
                                   ParameterName = "birthdate",
                                   SqlDbType = SqlDbType.VarBinary,
                                   Value = DBNull.Value
                               });
            }
            else
            {
                parameters.Add(new SqlParameter
                               {
                                   ParameterName = "birthdate",
                                   SqlDbType = SqlDbType.VarBinary,
                                   Value = DataEncryptionService.EncryptForStorage(patientData.BirthDate.ToString(CultureInfo.InvariantCulture))
                               });
            }

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "homePhone",
                               SqlDbType = SqlDbType.VarBinary,
                               Value = DataEncryptionService.EncryptForStorage(patientData.HomePhone)
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "mobilePhone",
                               SqlDbType = SqlDbType.VarBinary,
                               Value = DataEncryptionService.EncryptForStorage(patientData.MobilePhone)
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "workPhone",
                               SqlDbType = SqlDbType.VarBinary,
                               Value = DataEncryptionService.EncryptForStorage(patientData.WorkPhone)
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "addressLine1",
                               SqlDbType = SqlDbType.VarBinary,
                               Value = DataEncryptionService.EncryptForStorage(patientData.AddressLine1)
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "addressLine2",
                               SqlDbType = SqlDbType.VarBinary,
                               Value = DataEncryptionService.EncryptForStorage(patientData.AddressLine2)
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "city",
                               SqlDbType = SqlDbType.VarBinary,
                               Value = DataEncryptionService.EncryptForStorage(patientData.City)
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "state",
                               SqlDbType=SqlDbType.NVarChar,
                               Value = patientData.State == null ? string.Empty : patientData.State.Trim()
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "postalCode",
                               SqlDbType = SqlDbType.VarBinary,
                               Value = DataEncryptionService.EncryptForStorage(patientData.PostalCode)
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "country",
                               SqlDbType = SqlDbType.NVarChar,
                               Value = patientData.Country == null ? string.Empty : patientData.Country.Trim()
                           });

            parameters.Add(new SqlParameter
                           {
                              ParameterName = "emailAddress",
                              SqlDbType = SqlDbType.VarBinary,
                              Value = DataEncryptionService.EncryptForStorage(patientData.EmailAddress)
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "comments",
                               SqlDbType = SqlDbType.NVarChar,
                               Value = patientData.Comments == null ? string.Empty : patientData.Comments.Trim()
                           });

            parameters.Add(new SqlParameter
                           {
                               ParameterName = "sessionToken",
                               SqlDbType=SqlDbType.UniqueIdentifier,
                               Value = sessionToken
                           });

            // Execute the SP.
            ExecuteNonQuery("usp_UpdateClient", parameters);
        }

        /// <summary>
        /// Activates a deactivated patient.
        /// </summary>
        /// <param name="sessionToken">Session Token.</param>
        /// <param name="patientId">The id of the patient to activate.</param>
        public void ActivatePatient(Guid sessionToken, Guid patientId)
        {
            // Activation and deactivation differ only in the procedure called. Both send the
            // client id and session token and return nothing, so the caller cannot tell from here
            // whether a row changed.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.ActivatePatient() - sessionToken = {0}, patientId = {1}", sessionToken, patientId));

            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "id",
                                                    SqlDbType = SqlDbType.UniqueIdentifier,
                                                    Value = patientId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value=sessionToken
                                                }
                                            };

            // Execute the SP.
            ExecuteNonQuery("usp_ActivateClient", parameters);
        }

        /// <summary>
        /// Deactivates a patient.
        /// </summary>
        /// <param name="sessionToken">Session Token.</param>
        /// <param name="patientId">The id of the patient to deactivate.</param>
        public void DeactivatePatient(Guid sessionToken, Guid patientId)
        {
            // Mirror of ActivatePatient using usp_DeactivateClient; the Active flag it affects is
            // what GetPatientDetails and the search mapping read back.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.DeactivatePatient() - sessionToken = {0}, patientId = {1}", sessionToken, patientId));
            
            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "id",
                                                    SqlDbType = SqlDbType.UniqueIdentifier,
                                                    Value = patientId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value=sessionToken
                                                }
                                            };

            // Execute the SP.
            ExecuteNonQuery("usp_DeactivateClient", parameters);
        }

        /// <summary>
        /// Updates the target audience table so that we have visibility to the last select client for the current logged in user.
        /// </summary>
        /// <param name="sessionToken">Session Token for the currently logged in user.</param>
        /// <param name="patientId">The id value for the client currently selected.</param>
        public void SelectPatient(Guid sessionToken, Guid patientId)
        {
            // Records the selected client for the session through usp_SelectClient; nothing is
            // returned or read back here.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.SelectPatient() - sessionToken = {0}, patientId = {1}", sessionToken, patientId));
            
            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "id",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = patientId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value=sessionToken
                                                }
                                             };

            // Execute the SP.
            ExecuteNonQuery("usp_SelectClient", parameters);
        }

        /// <summary>
        /// Writes an action out to the database.
        /// </summary>
        /// <param name="sessionToken">Session Token.</param>
        /// <param name="action">Data encapsulated in an action object.</param>
        /// <returns>The id of the created Action.</returns>
        public Guid WriteAction(Guid sessionToken, IActionData action)
        {
            // Compresses the payloads, maps each optional field to DBNull when absent and stores
            // the action through usp_WriteAction, returning the new id parsed from the scalar
            // result. The payload properties are overwritten on the caller's object, so after this
            // call action.PublicData and action.PrivateData hold the compressed text, not what the
            // caller passed in.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.WriteAction() - sessionToken = {0}, action = {1}", sessionToken, action));

            // Compress the data if possible.
            try
            {
                // The two compressions run in order inside one try, so if the second throws,
                // PublicData is already compressed while PrivateData stays raw, and the action is
                // still written.
                action.PublicData = DataUtilities.CompressData(action.PublicData);
                action.PrivateData = DataUtilities.CompressData(action.PrivateData);
            }
            catch(Exception e)
            {
                BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Error(string.Format("PB SqlPatientBaseDataProvider.WriteAction(). Could not compress action data: {0}", e.Message), e);

                // Continue on and store the data uncompressed.
            }

            // Each nullable reference field becomes DBNull when null, and OriginalId becomes
            // DBNull when it is Guid.Empty. FillActionList maps a DBNull OriginalID back to
            // Guid.Empty, so an action with no original round-trips. ActionGroup is sent in UTC
            // and converted back to local time on read.
            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter { ParameterName="clientId",SqlDbType=SqlDbType.UniqueIdentifier,Value = action.ClientId },
                                                action.OriginalId != Guid.Empty ? new SqlParameter { ParameterName="originalId",SqlDbType=SqlDbType.UniqueIdentifier,Value = action.OriginalId } : new SqlParameter{ParameterName="originalId",SqlDbType=SqlDbType.UniqueIdentifier,Value = DBNull.Value},
                                                action.Description != null ? new SqlParameter {ParameterName="description", SqlDbType=SqlDbType.NVarChar, Value = action.Description } : new SqlParameter{ParameterName="description",SqlDbType=SqlDbType.NVarChar, Value = DBNull.Value},
                                                new SqlParameter { ParameterName="actionGroup",SqlDbType=SqlDbType.DateTime,    Value = action.ActionGroup.ToUniversalTime() },
                                                new SqlParameter { ParameterName="moduleId",SqlDbType=SqlDbType.Int,Value = action.ModuleId },
                                                action.SerialNumber != null ? new SqlParameter {ParameterName="serialNumber",SqlDbType=SqlDbType.NVarChar, Value = action.SerialNumber } : new SqlParameter {ParameterName="serialNumber", SqlDbType=SqlDbType.NVarChar, Value = DBNull.Value},
                                                new SqlParameter { ParameterName="dataTypeCode",SqlDbType=SqlDbType.Int,Value = (int)action.DataTypeCode },
                                                new SqlParameter { ParameterName="dataTypeFormat",SqlDbType=SqlDbType.Int,Value = action.DataTypeFormat },
                                                new SqlParameter { ParameterName="dataTypeFormatExt",SqlDbType=SqlDbType.Int,Value = action.DataTypeFormatExt },
                                                action.PublicData != null ? new SqlParameter {ParameterName="publicData",SqlDbType=SqlDbType.NVarChar,Value = action.PublicData } : new SqlParameter{ParameterName="publicData",  SqlDbType=SqlDbType.NVarChar, Value = DBNull.Value},
                                                action.PrivateData != null ? new SqlParameter {ParameterName="privateData",SqlDbType=SqlDbType.NVarChar,Value = action.PrivateData } : new SqlParameter{ParameterName="privateData", SqlDbType=SqlDbType.NVarChar, Value = DBNull.Value},
                                                new SqlParameter { ParameterName="sessionToken",SqlDbType=SqlDbType.UniqueIdentifier,Value = sessionToken }
                                            };

            // Execute the SP.
            return new Guid(ExecuteScalar("usp_WriteAction", parameters).ToString());
        }

        /// <summary>
        /// Merges a child client with its parent.
        /// </summary>
        /// <param name="sessionToken">Session Token.</param>
        /// <param name="parentId">Id of the parent client.</param>
        /// <param name="childId">Id of the child client.</param>
        public void MergeChildWithParent(Guid sessionToken, Guid parentId, Guid childId)
        {
            // Sends parent and child ids with the token to usp_MergeChildWithParent; the merge is
            // carried out by the procedure and no result is read back.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.MergeChildWithParent() - sessionToken = {0}, parentId = {1}, childId = {2}", sessionToken, parentId, childId));
            
            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "parentId",
                                                    SqlDbType = SqlDbType.UniqueIdentifier,
                                                    Value = parentId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "childId",
                                                    SqlDbType = SqlDbType.UniqueIdentifier,
                                                    Value = childId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                }
                                            };

            // Execute the SP.
            ExecuteNonQuery("usp_MergeChildWithParent", parameters);
        }

        /// <summary>
        /// Unlinks specified child client from its parent.
        /// </summary>
        /// <param name="sessionToken">Session Token.</param>
        /// <param name="childId">Id of the child client.</param>
        public void UnlinkChildFromParent(Guid sessionToken, Guid childId)
        {
            // Only the child id is sent, consistent with each Client carrying a single ParentId;
            // no result is read back.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.UnlinkChildFromParent() - sessionToken = {0}, childId = {1}", sessionToken, childId));
            
            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "childId",
                                                    SqlDbType = SqlDbType.UniqueIdentifier,
                                                    Value = childId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                }
                                            };

            // Execute the SP.
            ExecuteNonQuery("usp_UnlinkChildFromParent", parameters);
        }

        /// <summary>
        /// Links a parent and child client.
        /// </summary>
        /// <param name="sessionToken">Session Token.</param>
        /// <param name="parentId">Parent client id.</param>
        /// <param name="childId">Child client id.</param>
        public void LinkClients(Guid sessionToken, Guid parentId, Guid childId)
        {
            // Sends both ids and the token to usp_LinkClients, the counterpart of
            // UnlinkChildFromParent; no result is read back.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.LinkClients() - sessionToken = {0}, parentId = {1}, childId = {2}", sessionToken, parentId, childId));
            
            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "parentId",
                                                    SqlDbType = SqlDbType.UniqueIdentifier,
                                                    Value = parentId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "childId",
                                                    SqlDbType = SqlDbType.UniqueIdentifier,
                                                    Value = childId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                }
                                            };

            // Execute the SP.
            ExecuteNonQuery("usp_LinkClients", parameters);
        }

        /// <summary>
        /// Gets all children of a specific client.
        /// </summary>
        /// <param name="sessionToken">Session Token.</param>
        /// <param name="parentId">Id of the parent client.</param>
        /// <returns>List of children.</returns>
        public List<IClient> GetChildrenOfClient(Guid sessionToken, Guid parentId)
        {
            // An empty session token switches to the private overload, which queries
            // usp_GetChildrenOfClientForPreview without a token and also fills IsLocal and
            // ImportedFromPh. Otherwise usp_GetChildrenOfClient is used with the token. Both
            // return null, not an empty list, when no child rows come back.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.GetChildrenOfClient() - sessionToken = {0}, parentId = {1}", sessionToken, parentId));
            
            // If no session token for this operation, call the client database version of this method.
            if (sessionToken == Guid.Empty)
            {
                return GetChildrenOfClient(parentId);
            }

            // results is created only when the first row arrives, which is why a parent with no
            // children, or a result with other than one table, yields null.
            List<IClient> results = null;

            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "parentId",
                                                    SqlDbType = SqlDbType.UniqueIdentifier,
                                                    Value = parentId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                }
                                            };

            // Execute the SP.
            DataSet detailData = new DataSet();
            ExecuteStoredProcedure("usp_GetChildrenOfClient", parameters, detailData);

            // If the query was successful, there will be zero or more rows, one row per child.
            if (detailData.Tables.Count == 1)
            {
                foreach (DataRow patientDetails in detailData.Tables[0].Rows)
                {
                    if (results == null)
                    {
                        results = new List<IClient>();
                    }

                    Client client = new Client();
                    client.Id = new Guid(patientDetails["Id"].ToString());
                    // ParentId is parsed without a DBNull check, so every row returned here must
                    // carry a parent; a row with no parent would make new Guid throw
                    // FormatException.
                    client.ParentId = new Guid(patientDetails["ParentId"].ToString());
                    client.CompanyId = new Guid(patientDetails["CompanyId"].ToString());
                    client.FirstName = patientDetails["FirstName"].ToString();
                    client.LastName = patientDetails["LastName"].ToString();
                    client.BirthDate = GetDateTimeFromColumn(patientDetails, "BirthDate", true, false);
                    client.Gender = GetGender(patientDetails["Gender"]);
                    client.Active = Convert.ToBoolean(patientDetails["Active"]);

                    results.Add(client);
                }
            }

            return results;
        }

        /// <summary>
        /// Gets client statistics.
        /// </summary>
        /// <returns>List of client statistics.</returns>
        public IClientStatistics GetClientStatistics()
        {
            // Reads three counts from the single row of usp_GetClientListStatistics, and returns
            // null when the result is not exactly one table.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.GetClientStatistics()"));

            IClientStatistics results = null;

            // Execute the SP.
            DataSet detailData = new DataSet();
            ExecuteStoredProcedure("usp_GetClientListStatistics", null, detailData);

            // If the query was successful, there will be one row.
            if (detailData.Tables.Count == 1)
            {
                results = new ClientStatistics();
                // Rows[0] is read without a row count check, so the procedure must always return a
                // row. Convert.ToInt32 accepts any numeric column type as long as the value fits
                // in an Int32, and throws on DBNull.
                results.TotalClientsCount = Convert.ToInt32(detailData.Tables[0].Rows[0]["TotalClientsCount"]);
                results.TotalActiveClientsCount = Convert.ToInt32(detailData.Tables[0].Rows[0]["TotalActiveClientsCount"]);
                results.ActiveClientsImportedFromPh = Convert.ToInt32(detailData.Tables[0].Rows[0]["ActiveClientsImportedFromPH"]);
            }

            return results;
        }
        #endregion

        /// <summary>
        /// NOTE: This method exists because, currently, we don't have a way to identify this method as one that should be performed on the Client Database instead of the Master Database.
        ///       This is needed because the way the target audience DB works, we will never have more than once client in our list so when viewing a patient in the patient portal (having
        ///       fist done a select patient on the target9aduience DB), the user will expect to see their children. This is obviously not possible if we don't search against the current
        ///       database.
        /// </summary>
        private List<IClient> GetChildrenOfClient(Guid parentId)
        {
            // Token-free lookup used for a selected patient's children. Apart from the procedure,
            // the missing token and the two extra flags IsLocal and ImportedFromPh, the row
            // mapping and the null-on-no-rows result match the public overload.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.GetChildrenOfClient() - parentId = {0}", parentId));

            List<IClient> results = null;

            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "parentId",
                                                    SqlDbType = SqlDbType.UniqueIdentifier,
                                                    Value = parentId
                                                }
                                            };

            // Execute the SP.
            DataSet detailData = new DataSet();
            ExecuteStoredProcedure("usp_GetChildrenOfClientForPreview", parameters, detailData);

            // If the query was successful, there will be zero or more rows, one row per child.
            if (detailData.Tables.Count == 1)
            {
                foreach (DataRow patientDetails in detailData.Tables[0].Rows)
                {
                    if (results == null)
                    {
                        results = new List<IClient>();
                    }

                    Client client = new Client();
                    client.Id = new Guid(patientDetails["Id"].ToString());
                    client.ParentId = new Guid(patientDetails["ParentId"].ToString());
                    client.CompanyId = new Guid(patientDetails["CompanyId"].ToString());
                    client.FirstName = patientDetails["FirstName"].ToString();
                    client.LastName = patientDetails["LastName"].ToString();
                    client.BirthDate = GetDateTimeFromColumn(patientDetails, "BirthDate", true, false);
                    client.Gender = GetGender(patientDetails["Gender"]);
                    client.Active = Convert.ToBoolean(patientDetails["Active"]);

                    // The preview procedure must return IsLocal and ImportedFromPH columns as
                    // well; the token-based overload does not read them.
                    client.IsLocal = Convert.ToBoolean(patientDetails["IsLocal"]);
                    client.ImportedFromPh = Convert.ToBoolean(patientDetails["ImportedFromPH"]);

                    results.Add(client);
                }
            }

            return results;
        }

        #region IPatientBaseUserManagement Interface Methods

        /// <summary>
        /// Adds a new user.
        /// </summary>
        /// <param name="sessionToken">Session Token.</param>
        /// <param name="username">Username for the new user.</param>
        /// <param name="password">Password for the new user.</param>
        /// <param name="firstName">First Name for the new user.</param>
        /// <param name="lastName">Last Name for the new user.</param>
        /// <param name="role">Role for the new user.</param>
        /// <returns>An object with details about the newly added user.</returns>
        public IPatientBaseUser AddUser(Guid sessionToken, string username, string password, string firstName, string lastName, int role)
        {
            // Creates a user through usp_AddUser with the EULA not yet signed, and returns the
            // created row as UserData, or null when the procedure returns other than one table
            // with exactly one row.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.AddUser() - sessionToken = {0}, username = {1}, firstName = {2}, lastName = {3}, role = {4}", sessionToken, username, firstName, lastName, role));

            IPatientBaseUser results = null;

            // eulaSigned is always sent as false, so a new user starts with the EULA unsigned
            // until AcceptEulaForUser is called. role travels as a SmallInt, so it must fit in 16
            // bits.
            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "username",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = username
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "password",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = password
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "firstName",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = firstName
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "lastName",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = lastName
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "role",
                                                    SqlDbType=SqlDbType.SmallInt,
                                                    Value = role
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "eulaSigned",
                                                    SqlDbType=SqlDbType.Bit,
                                                    Value = false
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                }
                                             };
            DataSet userData = new DataSet();

            // Execute the SP.
            ExecuteStoredProcedure("usp_AddUser", parameters, userData);

            // If the query was successful, there will be a single row.
            if (userData.Tables.Count == 1 && userData.Tables[0].Rows.Count == 1)
            {
                DataRow theUser = userData.Tables[0].Rows[0];
                // This mapping is shared by every user query here. Role is parsed
                // case-insensitively from its text, and EULASigned and Active are converted from
                // their string form, so bit columns reading "True" or "False" work while numeric
                // text such as "1" would throw FormatException.
                results = new UserData
                {
                    Id = new Guid(theUser["ID"].ToString()),
                    Username = theUser["Username"].ToString(),
                    FirstName = theUser["FirstName"].ToString(),
                    LastName = theUser["LastName"].ToString(),
                    Role = (PatientBaseRole)Enum.Parse(typeof(PatientBaseRole), theUser["Role"].ToString(), true),
                    EulaSigned = Convert.ToBoolean(theUser["EULASigned"].ToString()),
                    Active = Convert.ToBoolean(theUser["Active"].ToString())
                };
            }

            return results;
        }

        /// <summary>
        /// Updates a user.
        /// </summary>
        /// <param name="sessionToken">Session Token.</param>
        /// <param name="userId">User Id.</param>
        /// <param name="username">Username for the user.</param>
        /// <param name="firstName">First Name for the  user.</param>
        /// <param name="lastName">Last Name for the user.</param>
        /// <param name="role">Role for the user.</param>
        /// <param name="active">Active flag for the user.</param>
        /// <returns>An object with details about the updated user.</returns>
        public IPatientBaseUser UpdateUser(Guid sessionToken, Guid userId, string username, string firstName, string lastName, int role, bool active)
        {
            // Sends every editable user field, including the active flag, to usp_UpdateUser and
            // maps the returned row the same way as AddUser. The password is not part of this
            // update; it has its own methods below.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.UpdateUser() - sessionToken = {0}, userId = {1}, username = {2}, firstName = {3}, lastName = {4}, role = {5}, active = {6}", sessionToken, userId, username, firstName, lastName, role, active));

            IPatientBaseUser results = null;

            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "id",
                                                    SqlDbType = SqlDbType.UniqueIdentifier,
                                                    Value = userId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "username",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = username
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "firstName",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = firstName
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "lastName",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = lastName
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "role",
                                                    SqlDbType=SqlDbType.SmallInt,
                                                    Value = role
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "active",
                                                    SqlDbType=SqlDbType.Bit,
                                                    Value = active
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                }
                                            };
            DataSet userData = new DataSet();

            // Execute the SP.
            ExecuteStoredProcedure("usp_UpdateUser", parameters, userData);

            // If the query was successful, there will be a single row.
            if (userData.Tables.Count == 1 && userData.Tables[0].Rows.Count == 1)
            {
                DataRow theUser = userData.Tables[0].Rows[0];
                results = new UserData
                {
                    Id = new Guid(theUser["ID"].ToString()),
                    Username = theUser["Username"].ToString(),
                    FirstName = theUser["FirstName"].ToString(),
                    LastName = theUser["LastName"].ToString(),
                    Role = (PatientBaseRole)Enum.Parse(typeof(PatientBaseRole), theUser["Role"].ToString(), true),
                    EulaSigned = Convert.ToBoolean(theUser["EULASigned"].ToString()),
                    Active = Convert.ToBoolean(theUser["Active"].ToString())
                };
            }

            return results;
        }

        /// <summary>
        /// Checks if the specified username is available for registration.
        /// </summary>
        /// <param name="sessionToken">Session Token.</param>
        /// <param name="username">The username to check.</param>
        /// <returns>True if available otherwise false.</returns>
        public bool IsUsernameAvailable(Guid sessionToken, string username)
        {
            // Returns true only when the scalar parses as an integer greater than zero: "1" or "5"
            // gives true, "0" or non-numeric text gives false. What a positive count means is
            // decided in usp_IsUsernameAvailable.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.IsUsernameAvailable() - sessionToken = {0}, username = {1}", sessionToken, username));
            
            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "username",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = username
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                }
                                             };

            // Execute the SP.
            int usernameExists;
            // ExecuteScalar's result is turned into text before parsing, so a null result throws
            // NullReferenceException here rather than returning false. NumberStyles.Any also
            // accepts surrounding spaces and group separators in the text.
            if ((Int32.TryParse(ExecuteScalar("usp_IsUsernameAvailable", parameters).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out usernameExists)) && usernameExists > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets a list of users in the database in alphabetical order by FirstName and LastName.
        /// </summary>
        /// <param name="sessionToken">Session Token.</param>
        /// <returns>A list of users or NULL if there are no users.</returns>
        public List<IPatientBaseUser> GetUserList(Guid sessionToken)
        {
            // Lists users for the session through usp_GetUserList. The list is created only with
            // the first row, so a result with no users gives null rather than an empty list.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.GetUserList() - sessionToken = {0}", sessionToken));
            
            List<IPatientBaseUser> results = null;

            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                }
                                            };
            DataSet userData = new DataSet();

            // Execute the SP.
            ExecuteStoredProcedure("usp_GetUserList", parameters, userData);

            // If the query was successful, there will be one or more results.
            if (userData.Tables.Count == 1)
            {
                foreach (DataRow theUser in userData.Tables[0].Rows)
                {
                    if (results == null)
                    {
                        results = new List<IPatientBaseUser>();
                    }

                    results.Add(new UserData
                                {
                                    Id = new Guid(theUser["ID"].ToString()),
                                    Username = theUser["Username"].ToString(),
                                    FirstName = theUser["FirstName"].ToString(),
                                    LastName = theUser["LastName"].ToString(),
                                    Role = (PatientBaseRole)Enum.Parse(typeof(PatientBaseRole), theUser["Role"].ToString(), true),
                                    EulaSigned = Convert.ToBoolean(theUser["EULASigned"].ToString()),
                                    Active = Convert.ToBoolean(theUser["Active"].ToString())
                                });
                }
            }

            return results;
        }

        /// <summary>
        /// Gets a list of users in the database in alphabetical order by FirstName and LastName.
        /// This method will only work if we are running in TechSupport mode.
        /// </summary>
        /// <returns>A list of users or NULL if there are no users.</returns>
        public List<IPatientBaseUser> TechSupportGetUserList()
        {
            // Unlike GetUserList, no session token is sent and no log line is written, and the
            // list is created up front, so an empty result returns an empty list rather than null.
            List<IPatientBaseUser> results = new List<IPatientBaseUser>();

            DataSet userData = new DataSet();

            // Execute the SP.
            ExecuteStoredProcedure("usp_TechSupportGetUserList", null, userData);

            // If the query was successful, there will be one or more results.
            if (userData.Tables.Count == 1)
            {
                foreach (DataRow theUser in userData.Tables[0].Rows)
                {
                    results.Add(new UserData
                                {
                                    Id = new Guid(theUser["ID"].ToString()),
                                    Username = theUser["Username"].ToString(),
                                    FirstName = theUser["FirstName"].ToString(),
                                    LastName = theUser["LastName"].ToString(),
                                    Role = (PatientBaseRole)Enum.Parse(typeof(PatientBaseRole), theUser["Role"].ToString(), true),
                                    EulaSigned = Convert.ToBoolean(theUser["EULASigned"].ToString()),
                                    Active = Convert.ToBoolean(theUser["Active"].ToString())
                                });
                }
            }

            return results;
        }

        /// <summary>
        /// Gets a specific user's details.
        /// </summary>
        /// <param name="sessionToken">Session Token.</param>
        /// <param name="userId">User Id.</param>
        /// <returns>The details for the specified user or NULL if that user is not found.</returns>
        public IPatientBaseUser GetUserData(Guid sessionToken, Guid userId)
        {
            // Looks up one user by id for the session and returns null unless exactly one table
            // with one row comes back; the row mapping matches AddUser.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.GetUserData() - sessionToken = {0}, userId = {1}", sessionToken, userId));

            IPatientBaseUser results = null;

            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "id",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = userId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                }
                                            };
            DataSet userData = new DataSet();

            // Execute the SP.
            ExecuteStoredProcedure("usp_GetUserData", parameters, userData);

            // If the query was successful, there will be a single row.
            if (userData.Tables.Count == 1 && userData.Tables[0].Rows.Count == 1)
            {
                DataRow theUser = userData.Tables[0].Rows[0];
                results = new UserData
                {
                    Id = new Guid(theUser["ID"].ToString()),
                    Username = theUser["Username"].ToString(),
                    FirstName = theUser["FirstName"].ToString(),
                    LastName = theUser["LastName"].ToString(),
                    Role = (PatientBaseRole)Enum.Parse(typeof(PatientBaseRole), theUser["Role"].ToString(), true),
                    EulaSigned = Convert.ToBoolean(theUser["EULASigned"].ToString()),
                    Active = Convert.ToBoolean(theUser["Active"].ToString())
                };
            }

            return results;
        }

        /// <summary>
        /// Updates a user's password.
        /// </summary>
        /// <param name="sessionToken">Session Token.</param>
        /// <param name="userId">User Id.</param>
        /// <param name="oldPassword">The <em>existing</em> password for the user.</param>
        /// <param name="newPassword">The <em>new</em> password for the user.</param>
        public void UpdateUserPassword(Guid sessionToken, Guid userId, string oldPassword, string newPassword)
        {
            // Sends the user id, the existing and new passwords as received, and the token to
            // usp_UpdateUserPassword; no result is read back.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.UpdateUserPassword() - sessionToken = {0}, userId = {1}", sessionToken, userId));

            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "id",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = userId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "existingPassword",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = oldPassword
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "newPassword",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = newPassword
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                }
                                            };

            // Execute the SP.
            ExecuteNonQuery("usp_UpdateUserPassword", parameters);
        }

        /// <summary>
        /// Updates a user's password.
        /// </summary>
        /// <param name="username">Username.</param>
        /// <param name="oldPassword">The <em>existing</em> password for the user.</param>
        /// <param name="newPassword">The <em>new</em> password for the user.</param>
        public void UpdateUserPasswordByUsername(string username, string oldPassword, string newPassword)
        {
            // Same change keyed by username and without a session token, so no login is needed to
            // call it; the existing password is still sent.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.UpdateUserPasswordByUsername() - username = {0}", username));

            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "username",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = username
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "existingPassword",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = oldPassword
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "newPassword",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = newPassword
                                                }
                                            };

            // Execute the SP.
            ExecuteNonQuery("usp_UpdateUserPasswordByUsername", parameters);
        }

        /// <summary>
        /// Updates a user's password for TechSupport. This method does not required an existing or old password be provided.
        /// This method also does not require a SessionToken.
        /// </summary>
        /// <param name="userId">User Id.</param>
        /// <param name="username">Username for the user.</param>
        /// <param name="newPassword">The <em>new</em> password for the user.</param>
        public void TechSupportUpdateUserPassword(Guid userId, string username, string newPassword)
        {
            // Sends both userId and username with the new password, and no old password or token,
            // to usp_TechSupportUpdateUserPassword; which of the two identifiers the procedure
            // matches on is decided there.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.TechSupportUpdateUserPassword() - userId = {0}, username = {1}", userId, username));

            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "userId",
                                                    SqlDbType = SqlDbType.UniqueIdentifier,
                                                    Value = userId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "username",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = username
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "newPassword",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = newPassword
                                                }
                                            };

            // Execute the SP.
            ExecuteNonQuery("usp_TechSupportUpdateUserPassword", parameters);
        }

        /// <summary>
        /// Resets a user's password.
        /// </summary>
        /// <param name="sessionToken">Session Token.</param>
        /// <param name="userId">User Id.</param>
        /// <param name="newPassword">The <em>new</em> password for the user.</param>
        public void ResetUserPassword(Guid sessionToken, Guid userId, string newPassword)
        {
            // Sets a new password for userId without the old one, but with the session token,
            // unlike TechSupportUpdateUserPassword.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.ResetUserPassword() - sessionToken = {0}, userId = {1}", sessionToken, userId));
            
            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "id",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = userId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "newPassword",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = newPassword
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                }
                                            };

            // Execute the SP.
            ExecuteNonQuery("usp_ResetUserPassword", parameters);
        }

        /// <summary>
        /// Checks if the specified password is the same as the password for the specified user.
        /// </summary>
        /// <param name="sessionToken">Session Token.</param>
        /// <param name="userId">User Id.</param>
        /// <param name="password">Password.</param>
        /// <returns>Returns True if the password is valid for the specified user otherwise false.</returns>
        public bool IsPasswordValidForUser(Guid sessionToken, Guid userId, string password)
        {
            // Same parsing rule as IsUsernameAvailable: true only when the scalar parses as an
            // integer above zero, and a null scalar throws at ToString.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.IsPasswordValidForUser() - sessionToken = {0}, userId = {1}", sessionToken, userId));
            
            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "id",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = userId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "password",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = password
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                }
                                            };

            // Execute the SP.
            int passwordValid;
            if ((Int32.TryParse(ExecuteScalar("usp_IsPasswordValidForUser", parameters).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out passwordValid)) && passwordValid > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the user preferences.
        /// </summary>
        /// <param name="sessionToken">Session Token.</param>
        /// <param name="moduleId">Module Id.</param>
        /// <returns>Preferences set by the user in the database, null if none found.</returns>
        public IFittingPreference GetUserPreferences(Guid sessionToken, string moduleId)
        {
            // Returns the preference row for the session's user and moduleId, or null when the
            // procedure returns other than one table with exactly one row.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.GetUserPreferences() - sessionToken = {0}, moduleId = {1}", sessionToken, moduleId));

            FittingPreference results = null;

            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "moduleId",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = moduleId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                }
                                            };
            DataSet moduleData = new DataSet();

            // Execute the SP.
            ExecuteStoredProcedure("usp_GetUserPreferences", parameters, moduleData);

            // If the query was successful, there will be a single row.
            if (moduleData.Tables.Count == 1 && moduleData.Tables[0].Rows.Count == 1)
            {
                DataRow theModule = moduleData.Tables[0].Rows[0];
                // BlobData is copied as text with ToString, so a DBNull blob reads as an empty
                // string. The ID and UserId columns must hold Guids, or new Guid throws.
                results = new FittingPreference
                {
                    Id = new Guid(theModule["ID"].ToString()),
                    ModuleId = theModule["ModuleID"].ToString(),
                    BlobData = theModule["BlobData"].ToString(),
                    UserId = new Guid(theModule["UserId"].ToString())
                };
            }

            return results;
        }

        /// <summary>
        /// Saves the specified user preferences.
        /// </summary>
        /// <param name="sessionToken">Session Token.</param>
        /// <param name="moduleId">Module Id.</param>
        /// <param name="blobData">Data to store.</param>
        public void SaveUserPreferences(Guid sessionToken, string moduleId, string blobData)
        {
            // Writes the blob for the session's user and moduleId through usp_SaveUserPreferences;
            // GetUserPreferences reads the same value back as text.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.SaveUserPreferences() - sessionToken = {0}, moduleId = {1}, blobData = {2}", sessionToken, moduleId, blobData));
            
            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "moduleId",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = moduleId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "blobData",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = blobData
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                }
                                            };

            // Execute the SP.
            ExecuteNonQuery("usp_SaveUserPreferences", parameters);
        }
        #endregion

        #region IPatientBaseClientManagement

        /// <summary>
        /// Accepts the EULA.
        /// </summary>
        /// <param name="sessionToken">Session Token.</param>
        /// <param name="userId">User Id.</param>
        public void AcceptEulaForUser(Guid sessionToken, Guid userId)
        {
            // Marks the EULA accepted for userId through usp_AcceptEulaForUser; Login and the user
            // mappings read EULASigned from the database afterwards.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.AcceptEulaForUser() - sessionToken = {0}, userId = {1}", sessionToken, userId));
            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "userId",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = userId
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "sessionToken",
                                                    SqlDbType=SqlDbType.UniqueIdentifier,
                                                    Value = sessionToken
                                                }
                                            };

            // Execute the SP.
            ExecuteNonQuery("usp_AcceptEulaForUser", parameters);
        }

        /// <summary>
        /// Updates the show cloud dialog setting.
        /// </summary>
        /// <param name="show">True to set the dialog to show, false to not show next time the user logs in.</param>
        public void SetShowCloudDialog(bool show)
        {
            // Writes ShowCloudDialog as an integer setting, 1 for show and 0 for hide. Login reads
            // it back through Convert.ToInt32 and Convert.ToBoolean, so 1 gives true and 0 gives
            // false.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.SetShowCloudDialog() - show = {0}", show));
            List<SqlParameter> parameters = new List<SqlParameter>
                                            {
                                                new SqlParameter
                                                {
                                                    ParameterName = "settingName",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = "ShowCloudDialog"
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "settingValue",
                                                    SqlDbType=SqlDbType.Int,
                                                    Value = show ? 1 : 0
                                                },
                                                new SqlParameter
                                                {
                                                    ParameterName = "settingDescription",
                                                    SqlDbType=SqlDbType.NVarChar,
                                                    Value = "Setting to determine if the Show Connect to Cloud dialog will be shown after logging in."
                                                }
                                            };

            // Execute the SP.
            ExecuteNonQuery("usp_UpdateDatabaseSettingInt", parameters);
        }

        #endregion IPatientBaseClientManagement

        /// <summary>
        /// Returns the scalar from usp_GetMostRecentUsername as text, or an empty string when none
        /// comes back. A DBNull result also becomes an empty string, because DBNull.ToString
        /// returns one.
        /// </summary>
        public string GetMostRecentUsername()
        {
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.GetMostRecentUsername()"));

            object result = ExecuteScalar("usp_GetMostRecentUsername", null);

            if (result != null)
            {
                return result.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns a dictionary with UserCount and NonAdminCount keys when the first table holds
        /// exactly one row, and an empty dictionary otherwise, so callers must check for the keys
        /// before indexing.
        /// </summary>
        public Dictionary<string, int> GetUserCountInfo()
        {
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.GetUserCountInfo()"));

            DataSet userData = new DataSet();
            Dictionary<string, int> info = new Dictionary<string, int>();

            ExecuteStoredProcedure("usp_GetUserCountInfo", null, userData);

            // Tables[0] is read without a count check, so the procedure must return at least one
            // table.
            if (userData.Tables[0].Rows.Count == 1)
            {
                DataRow data = userData.Tables[0].Rows[0];

                info.Add("UserCount", Convert.ToInt32(data["UserCount"]));
                info.Add("NonAdminCount", Convert.ToInt32(data["NonAdminCount"]));
            }

            return info;
        }

        #region Miscellaneous Private Methods

        /// <summary>
        /// Initializes the data provider.
        /// </summary>
        private void Initialize()
        {
            // Replaces both cached fields on every call. It runs again from CompanyId and
            // EncryptionKey whenever _encryptionInfo is still null, so a database without company
            // data causes a query on each of those reads. The service is still built on the first
            // call, from null info if nothing was loaded.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.Initialize()"));
            // Load the data encryption info.
            _encryptionInfo = LoadEncryptionInfo();

            // Create the encryption service provider.
            _encryptionServiceProvider = new DataEncryptionService(_encryptionInfo);
        }

        /// <summary>
        /// Loads the data encryption information into the class variable.
        /// </summary>
        private IEncryptionInfo LoadEncryptionInfo()
        {
            // Uses its own SqlConnection and a SqlDataAdapter rather than the base-class helpers;
            // Fill opens the closed connection and closes it again when done.
            BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Debug(string.Format("PB SqlPatientBaseDataProvider.LoadEncryptionInfo()"));
            IEncryptionInfo encryptionInfo = null;

            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand
                                        {
                                            Connection = conn,
                                            CommandText = "usp_LoadCompanyData",
                                            CommandType = CommandType.StoredProcedure
                                        };

                try
                {
                    DataSet dataSet = new DataSet();
                    using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
                    {
                        sqlDataAdapter.Fill(dataSet);
                    }

                    // If the query was successful, only one data set and one data row will be returned.
                    if (dataSet.Tables.Count == 1)
                    {
                        // Only the first row is read, so a table with no rows makes Rows[0] throw,
                        // which the catch below wraps. With other than one table the method
                        // returns null, and Initialize builds the service from that null.
                        encryptionInfo = new EncryptionInfo
                                         {
                                             EncryptionKey = dataSet.Tables[0].Rows[0]["EncryptionKey"].ToString(),
                                             Id = new Guid(dataSet.Tables[0].Rows[0]["CompanyId"].ToString()),
                                             
                                         };
                    }
                }
                catch (Exception exception)
                {
                    // The inner exception's message is logged when one exists, so a wrapped error
                    // shows its cause in the log line next to the outer message.
                    string errorMessage = string.Empty;
                    if (exception.InnerException != null)
                    {
                        errorMessage = exception.InnerException.Message;
                    }

                    BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Error(string.Format("PB SqlPatientBaseDataProvider.LoadEncryptionInfo(). Initialization failed. Could not load data encryption info from the database. Message = {0}, InnerException Message = {1}", exception.Message, errorMessage));
                    // Every failure, whether from SQL or from parsing the company id, is rethrown
                    // as a plain Exception with the original as InnerException. Callers of
                    // CompanyId, EncryptionKey or any method that encrypts or decrypts therefore
                    // see this exception type.
                    throw new Exception("Initialization failed. Could not load data encryption info from the database. See inner exception for more details.", exception);
                }
            }

            return encryptionInfo;
        }

        /// <summary>
        /// Takes the input data and fills an ISearchResult object with appropriate data for returning from a search.
        /// </summary>
        /// <param name="searchData">Dataset containing the search results.</param>
        /// <returns>An ISearchResult object.</returns>
        private ISearchResult FillSearchResults(DataSet searchData)
        {
            // Maps the first table's rows onto Client objects and, when a second table is present,
            // copies the paging totals. For example, a first table of 3 rows plus a second table
            // with TotalRows 120 and LocalRows 40 yields 3 clients, ResultCount 120 and LocalCount
            // 40.
            SearchResult results = new SearchResult();
            List<IClient> clients = null;
                        
            // Next. handle the resulting data. 
            foreach (DataRow row in searchData.Tables[0].Rows)
            {
                // The list is created lazily with the first row, so an empty first table leaves
                // results.Clients null rather than an empty list.
                if (clients == null)
                {
                    clients = new List<IClient>();
                }

                // There should ALWAYS be an ID.
                Client client = new Client
                                {
                                    Id = new Guid(row["Id"].ToString()),
                                    CompanyId = new Guid(row["CompanyId"].ToString()),
                                    FirstName = row["FirstName"].ToString(),
                                    LastName = row["LastName"].ToString(),
                                    BirthDate = GetDateTimeFromColumn(row, "BirthDate", true, false), // NOTE: See NOTE in GetPatientDetails() about encrypted columns
                                    Gender = GetGender(row["Gender"]),
                                    Active = Convert.ToBoolean(row["Active"]),
                                    HasChildren = Convert.ToBoolean(row["HasChildren"]),
                                    IsLocal = Convert.ToBoolean(row["IsLocal"]),
                                    ImportedFromPh = Convert.ToBoolean(row["ImportedFromPH"]),
                                    SessionCount = row["SessionCount"] == DBNull.Value ? 0 : Convert.ToInt32(row["SessionCount"])
                                };

                // Each row must carry Id and CompanyId as Guid text and non-null Gender and flag
                // columns; only SessionCount is optional and becomes 0 when DBNull, and BirthDate
                // falls back to DateTime.MinValue.
                clients.Add(client);
            }

            results.Clients = clients;

            // If we have a second table, get the total record count and local count.
            if (searchData.Tables.Count == 2)
            {
                // Totals are taken only when there are exactly two tables, from the first row of
                // the second. With a single table, ResultCount and LocalCount keep whatever
                // SearchResult starts with.
                results.ResultCount = Convert.ToInt32(searchData.Tables[1].Rows[0]["TotalRows"]);
                results.LocalCount = Convert.ToInt32(searchData.Tables[1].Rows[0]["LocalRows"]);
            }

            return results;
        }

        /// <summary>
        /// Fills an action list from a dataset full of data.
        /// </summary>
        /// <param name="actionData">DataSet containing action data.</param>
        /// <returns>A list of actions.</returns>
        private List<IActionData> FillActionList(DataSet actionData)
        {
            // Builds ActionData objects from the first table, derives Side from the action type,
            // attaches the modifier and inflates payloads. Returns null for a null DataSet or when
            // there are no rows.
            List<IActionData> results = null;

            // The null check covers only the DataSet itself; Tables[0] is read directly, so a
            // DataSet with no tables throws.
            if (actionData != null)
            {
                // For each row in the dataset, add the action to the list we will return.
                foreach (DataRow row in actionData.Tables[0].Rows)
                {
                    if (results == null)
                    {
                        results = new List<IActionData>();
                    }

                    // ActionGroup and LastModifiedDate are treated as UTC and converted to local
                    // time, the reverse of WriteAction's ToUniversalTime. Description,
                    // SerialNumber and the payloads read DBNull as empty strings, so a null
                    // written by WriteAction comes back as empty text, not null.
                    ActionData action = new ActionData
                                        {
                                            Id = new Guid(row["ID"].ToString()),
                                            ClientId = new Guid(row["Client"].ToString()),
                                            OriginalId = row["OriginalID"] == DBNull.Value ? Guid.Empty : new Guid(row["OriginalID"].ToString()),
                                            LastModifiedDate = GetDateTimeFromColumn(row, "LastModifiedDate", false, true),
                                            ActionGroup = GetDateTimeFromColumn(row, "ActionGroup", false, true),
                                            Description = row["Description"].ToString(),
                                            ModuleId = Convert.ToInt32(row["ModuleID"]),
                                            SerialNumber = row["SerialNumber"].ToString(),
                                            DataTypeCode = (ActionType)Convert.ToInt32(row["DataType_Code"]),
                                            DataTypeFormat = Convert.ToInt32(row["DataType_Format"]),
                                            DataTypeFormatExt = Convert.ToInt32(row["DataType_FormatExt"]),
                                            PublicData = row["PublicData"].ToString(),
                                            PrivateData = row["PrivateData"].ToString()
                                        };

                    // Side is derived from the DataTypeCode.
                    if (action.DataTypeCode != ActionType.Unknown)
                    {
                        // Audiogram and Audiogram22 are binaural; every other known type gets
                        // Undefined, and Unknown leaves Side at whatever ActionData sets by
                        // default.
                        if (action.DataTypeCode == ActionType.Audiogram22 ||
                            action.DataTypeCode == ActionType.Audiogram)
                        {
                            action.Side = Side.Binaural;
                        }
                        else
                        {
                            action.Side = Side.Undefined;
                        }
                    }

                    // The FirstName and LastName columns of this result describe the user who last
                    // modified the action, not the client.
                    action.LastModifiedBy = new LastModifiedBy
                    {
                        Id = new Guid(row["LastModifiedBy"].ToString()),
                        FirstName = row["FirstName"].ToString(),
                        LastName = row["LastName"].ToString()
                    };

                    // Uncompress the data if possible
                    try
                    {
                        // Inflation undoes the compression applied in WriteAction. When it fails
                        // the stored text is kept, so callers may receive compressed payloads, and
                        // if only the PrivateData step fails, PublicData has already been
                        // inflated.
                        action.PublicData = DataUtilities.InflateData(action.PublicData);
                        action.PrivateData = DataUtilities.InflateData(action.PrivateData);
                    }
                    catch (Exception invalidDataEx)
                    {
                        BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider)).Error(string.Format("PB SqlPatientBaseDataProvider.FillActionList(). Could not uncompress action data: {0}", invalidDataEx.Message), invalidDataEx);

                        // Continue on and return the compressed data
                    }

                    results.Add(action);
                }
            }

            return results;
        }

        /// <summary>
        /// Extracts a date from the given data row and column and makes sure that it is marked as UTC. Any encrypted
        /// column data is also decrypted.
        /// </summary>
        /// <param name="row">The row to extract the date from</param>
        /// <param name="columnName">The column to find in the row</param>
        /// <param name="dataIsEncrypted">Whether or not the data is encrypted in the database</param>
        /// <param name="convertFromUtcTime">True to convert the time from local time to utc</param>
        /// <returns>A date time adjusted for UTC and optionally converted from encrypted format.</returns>
        private DateTime GetDateTimeFromColumn(DataRow row, string columnName, bool dataIsEncrypted, bool convertFromUtcTime)
        {
            // Every failure path returns DateTime.MinValue: a null row, a missing column, DBNull,
            // or text that does not parse, since TryParse leaves the out value at MinValue on
            // failure. That matches the MinValue AddPatient uses for an unknown birth date.
            if (row == null)
            {
                return DateTime.MinValue;
            }

            if (row.Table.Columns.Contains(columnName) && row[columnName] != DBNull.Value)
            {
                DateTime dateTime;

                // Decrypt the data if needed.
                if(dataIsEncrypted)
                {
                    // Encrypted dates were written with the invariant culture, so they are parsed
                    // with it too. Parsing the decrypted text with the current culture could swap
                    // day and month, for example reading month 3, day 4 as day 3, month 4 under a
                    // day-first culture.
                    DateTime.TryParse(DataEncryptionService.DecryptFromStorage((byte[])row[columnName]), CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime);
                }
                else
                {
                    // Plain values are formatted and parsed with the current culture, which
                    // round-trips a DateTime column on the same machine; the parsed value comes
                    // out with Unspecified kind.
                    DateTime.TryParse(row[columnName].ToString(), out dateTime);
                }

                // Convert from UTC to local time
                if (convertFromUtcTime)
                {
                    // The value is labelled UTC before conversion, so ToLocalTime shifts it by the
                    // machine's offset: for example, 12:00 stored becomes 14:00 on a machine two
                    // hours ahead of UTC.
                    return DateTime.SpecifyKind(dateTime, DateTimeKind.Utc).ToLocalTime();
                }
                else
                {
                    return dateTime;
                }
            }
            else
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Gets the gender enum value from an object.
        /// </summary>
        private Gender GetGender(object columnData)
        {
            // Convert.ToInt32 accepts any numeric column, so a stored 2 becomes (Gender)2 without
            // checking that the enum defines it. A DBNull value throws InvalidCastException, while
            // a null reference gives 0.
            return (Gender)Convert.ToInt32(columnData);
        }
#endregion

        /// <summary>
        /// Returns the entire list of clients from the database without the loss of encryption.
        /// </summary>
        /// <returns></returns>
        public List<IClient> GetClientsForExport()
        {
            // Exports every client with decrypted personal fields through usp_GetClientsForExport.
            // Only name, birth date, gender, contact, address, occupation and comment fields are
            // filled; Id, CompanyId, ParentId and the flags are left at their defaults. An empty
            // parameter list is sent, not null.
            List<SqlParameter> parameters = new List<SqlParameter>();

            DataSet detailData = new DataSet();
            ExecuteStoredProcedure("usp_GetClientsForExport", parameters, detailData);

            // The list is created up front, so no rows gives an empty list rather than null,
            // unlike GetChildrenOfClient and GetUserList.
            List<IClient> results = new List<IClient>();

            // If the query was successful, there will be zero or more rows, one row per child.
            if (detailData.Tables.Count == 1)
            {
                foreach (DataRow patientDetails in detailData.Tables[0].Rows)
                {
                    Client client = new Client();

                    client.FirstName = patientDetails["FirstName"].ToString();
                    client.LastName = patientDetails["LastName"].ToString();

                    // BirthDate and the encrypted columns use the same decrypt rules as
                    // GetPatientDetails, so each exported client holds plain text for every
                    // personal field and an empty string where the column was DBNull.
                    client.BirthDate = GetDateTimeFromColumn(patientDetails, "BirthDate", true, false);
                    client.HomePhone = patientDetails["HomePhone"] == DBNull.Value ? string.Empty : DataEncryptionService.DecryptFromStorage((byte[])patientDetails["HomePhone"]);
                    client.MobilePhone = patientDetails["MobilePhone"] == DBNull.Value ? string.Empty : DataEncryptionService.DecryptFromStorage((byte[])patientDetails["MobilePhone"]);
                    client.WorkPhone = patientDetails["WorkPhone"] == DBNull.Value ? string.Empty : DataEncryptionService.DecryptFromStorage((byte[])patientDetails["WorkPhone"]);

                    client.Gender = GetGender(patientDetails["Gender"]);
                    client.SocialSecurityNumber = patientDetails["SocialSecurityNumber"] == DBNull.Value ? string.Empty : DataEncryptionService.DecryptFromStorage((byte[])patientDetails["SocialSecurityNumber"]);
                    client.Occupation = patientDetails["Occupation"].ToString();
                    client.AddressLine1 = patientDetails["AddressLine1"] == DBNull.Value ? string.Empty : DataEncryptionService.DecryptFromStorage((byte[])patientDetails["AddressLine1"]);
                    client.AddressLine2 = patientDetails["AddressLine2"] == DBNull.Value ? string.Empty : DataEncryptionService.DecryptFromStorage((byte[])patientDetails["AddressLine2"]);
                    client.City = patientDetails["City"] == DBNull.Value ? string.Empty : DataEncryptionService.DecryptFromStorage((byte[])patientDetails["City"]);
                    client.State = patientDetails["State"].ToString();
                    client.PostalCode = patientDetails["PostalCode"] == DBNull.Value ? string.Empty : DataEncryptionService.DecryptFromStorage((byte[])patientDetails["PostalCode"]);
                    client.Country = patientDetails["Country"].ToString();
                    client.EmailAddress = patientDetails["EmailAddress"] == DBNull.Value ? string.Empty : DataEncryptionService.DecryptFromStorage((byte[])patientDetails["EmailAddress"]);
                    client.Comments = patientDetails["Comments"].ToString();
                    
                    results.Add(client);
                }
            }

            return results;
        }
    }
}
