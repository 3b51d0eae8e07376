/*
 * Provides the shared plumbing for both sync providers. It holds the connection string and reads
 * the command timeout and attempt limit from PatientBaseConfig once, at construction. Its three
 * helpers run a stored procedure into a DataSet, as a scalar, or with no result, each on a new
 * SqlConnection. Each helper repeats the same command after a SqlException, tracing every failure,
 * until the attempt limit is reached. After the last attempt the SqlException is wrapped in a
 * plain Exception, and FillUserDataList converts a user result set into UserData objects.
 */
using Zenrovio.PatientBase.Config;
using Zenrovio.PatientBase.Sync.Contract;
using Zenrovio.PatientBase.Sync.Diagnostics;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;

namespace Zenrovio.PatientBase.Sync.Data
{
    public abstract class SyncDataAccessBase : IDataAccess
    {
        #region Private fields
        /// <summary>
        /// Read once in the constructor, so a later change to PatientBaseConfig does not affect a
        /// provider that already exists. The timeout is applied to every command.
        /// </summary>
        private int _databaseCommandTimeout;
        /// <summary>
        /// Counts total attempts per call, not extra retries: with a value of 3, the third failure
        /// throws. The loops end on failure only when the attempt count equals this value, so it
        /// must be at least 1.
        /// </summary>
        private int _databaseCommandMaxRetries;
        #endregion

        #region IDataAccess implementation

        /// <summary>
        /// Set only by the constructor. Each helper builds its own SqlConnection from it.
        /// </summary>
        public string ConnectionString { get; private set; }
        
        #endregion

        protected SyncDataAccessBase(string connectionString)
        {
            ConnectionString = connectionString;
            _databaseCommandTimeout = PatientBaseConfig.DatabaseCommandTimeout;
            _databaseCommandMaxRetries = PatientBaseConfig.DatabaseCommandMaxRetries;
        }

        /// <summary>
        /// Fills queryResults, which the caller creates and owns, from the procedure's result sets.
        /// SqlDataAdapter.Fill opens and closes a closed connection by itself, so no explicit Open
        /// is needed here.
        /// </summary>
        protected void ExecuteStoredProcedure(string procedureName, List<SqlParameter> parameters, DataSet queryResults)
        {
            int tries = 0;
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                var cmd = new SqlCommand
                {
                    Connection = conn,
                    CommandText = procedureName,
                    CommandType = CommandType.StoredProcedure,
                    CommandTimeout = _databaseCommandTimeout
                };
                // A null parameter list is allowed and means the procedure is called with no
                // arguments.
                if (parameters != null)
                {
                    cmd.Parameters.AddRange(parameters.ToArray());
                }
                // The same command and parameters are reused on every attempt, with no delay in
                // between. Only SqlException is retried; any other exception leaves the method
                // immediately.
                while (true)
                {
                    try
                    {
                        using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                        {
                            adapter.Fill(queryResults);
                            return;
                        }
                    }
                    catch (SqlException se)
                    {
                        tries++;
                        var msg = string.Format(
                            CultureInfo.InvariantCulture,
                            "Error executing sql stored procedure: {0}. SqlException Text: {1}, SqlException Number: {2}, Attempt {3} of {4}",
                            procedureName,
                            se.Message,
                            se.Number,
                            tries,
                            _databaseCommandMaxRetries);
                        // Each failed attempt is traced as an error with event id 15 before the
                        // method decides whether to try again.
                        SyncServiceTrace.Instance.TraceEvent(TraceEventType.Error, 15, msg);
                        if (tries == _databaseCommandMaxRetries)
                        {
                            // The thrown object is a plain Exception with the SqlException as its
                            // inner exception, so callers that catch SqlException will not catch
                            // it.
                            throw new Exception(msg, se);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first column of the first row. It returns null both when there are no rows
        /// and when that value is DB NULL.
        /// </summary>
        protected object ExecuteScalar(string procedureName, List<SqlParameter> parameters)
        {
            object returnValue = null;
            int tries = 0;
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                var cmd = new SqlCommand
                {
                    Connection = connection,
                    CommandText = procedureName,
                    CommandType = CommandType.StoredProcedure,
                    CommandTimeout = _databaseCommandTimeout
                };
                if (parameters != null)
                {
                    cmd.Parameters.AddRange(parameters.ToArray());
                }
                while (true)
                {
                    try
                    {
                        // The connection is opened on each attempt and closed in finally, so a
                        // retry always starts from a closed connection.
                        connection.Open();
                        returnValue = cmd.ExecuteScalar();
                        // Leaves the loop rather than returning, so the DBNull check below is
                        // applied to the result.
                        break;
                    }
                    catch (SqlException se)
                    {
                        tries++;
                        var msg = string.Format(
                            CultureInfo.InvariantCulture,
                            "Error executing sql stored procedure: {0}. SqlException Text: {1}, SqlException Number: {2}, Attempt {3} of {4}",
                            procedureName,
                            se.Message,
                            se.Number,
                            tries,
                            _databaseCommandMaxRetries);
                        SyncServiceTrace.Instance.TraceEvent(TraceEventType.Error, 15, msg);
                        if (tries == _databaseCommandMaxRetries)
                        {
                            throw new Exception(msg, se);
                        }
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

            // Maps DBNull.Value to null so callers test a single null case, as ConnectToCloudSetup
            // and GetDatabaseVersion do.
            if (returnValue != DBNull.Value) return returnValue;
            return null;
        }

        /// <summary>
        /// Runs the procedure only for its side effects. The affected-row count from
        /// ExecuteNonQuery is discarded, so callers cannot tell whether any row changed.
        /// </summary>
        protected void ExecuteNonQuery(string procedureName, List<SqlParameter> parameters)
        {
            int tries = 0;
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                var cmd = new SqlCommand
                {
                    Connection = connection,
                    CommandText = procedureName,
                    CommandType = CommandType.StoredProcedure,
                    CommandTimeout = _databaseCommandTimeout
                };
                if (parameters != null)
                {
                    cmd.Parameters.AddRange(parameters.ToArray());
                }
                while (true)
                {
                    try
                    {
                        connection.Open();
                        cmd.ExecuteNonQuery();
                        return;
                    }
                    catch (SqlException se)
                    {
                        tries++;
                        var msg = string.Format(CultureInfo.InvariantCulture,
                            "Error executing sql stored procedure: {0}. SqlException Text: {1}, SqlException Number: {2}, Attempt {3} of {4}",
                            procedureName,
                            se.Message,
                            se.Number,
                            tries,
                            _databaseCommandMaxRetries);
                        SyncServiceTrace.Instance.TraceEvent(TraceEventType.Error, 15, msg);
                        if (tries == _databaseCommandMaxRetries)
                        {
                            throw new Exception(msg, se);
                        }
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
        }

        /// <summary>
        /// Maps every row of the first table to a UserData. It returns null for a null DataSet or
        /// an empty first table, and the Tables[0] access throws if the DataSet holds no tables.
        /// </summary>
        protected List<UserData> FillUserDataList(DataSet userData)
        {
            List<UserData> users = null;
            if (userData != null)
            {
                foreach (DataRow row in userData.Tables[0].Rows)
                {
                    if (users == null)
                        users = new List<UserData>();

                    UserData user = new UserData();
                    // Id and CompanyId must be GUID text, and Role and Active must be non-NULL, or
                    // the conversions throw. The name and password columns become empty strings
                    // when NULL.
                    user.Id = new Guid(row["Id"].ToString());
                    user.CompanyId = new Guid(row["CompanyId"].ToString());
                    user.Username = row["Username"].ToString();
                    // The password is copied exactly as the row holds it; nothing here hashes or
                    // transforms it.
                    user.Password = row["Password"].ToString();
                    user.FirstName = row["FirstName"].ToString();
                    user.LastName = row["LastName"].ToString();
                    user.Role = Convert.ToInt32(row["Role"], CultureInfo.InvariantCulture);
                    user.Active = Convert.ToBoolean(row["Active"], CultureInfo.InvariantCulture);
                    users.Add(user);
                }
            }
            return users;
        }
    }
}
