/*
 * Runs stored procedures over ADO.NET in three ways: filling a DataSet, reading one scalar value,
 * and running a procedure only for its effects. Each call opens its own SqlConnection from
 * ConnectionString, which a derived class must set first, and applies the command timeout read
 * once at construction. Each call also times the execution with a Stopwatch for debug logging. On
 * a SqlException each method logs the message with the password stripped from the connection
 * string, maps error numbers above 65000 to PatientBase exceptions (65012 becomes a
 * session-timeout exception), and rethrows every other error unchanged. GetDatabaseSetting is
 * built on the scalar path.
 */
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.PatientBase.Config;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data
{
    /// <summary>
    /// Abstract base that owns the connection string and timeout; derived providers call the
    /// protected Execute methods with a procedure name and an optional parameter list.
    /// </summary>
    public abstract class PatientBaseDataAccessBase : IPatientBaseDataAccess
    {
        /// <summary>
        /// Command timeout in seconds, copied from configuration once per instance, so later
        /// configuration changes do not reach instances already built; ADO.NET treats 0 as no
        /// limit.
        /// </summary>
        private int _databaseCommandTimeout;

        /// <summary>
        /// Every Execute method opens a fresh connection from this string per call, and it is only
        /// ever logged after the password is removed.
        /// </summary>
        public string ConnectionString { get; protected set; }

        protected PatientBaseDataAccessBase()
        {
            BasicLogManager.GetLogger(typeof (SqlPatientBaseDataProvider))
                .Debug("PB PatientBaseDataAccessBase : c-tor");
            _databaseCommandTimeout = PatientBaseConfig.DatabaseCommandTimeout;
        }

        /// <summary>
        /// Looks up one named setting through usp_GetDatabaseSetting and returns the first column
        /// of the first row. It returns null both when that value is a database NULL and when no
        /// row comes back, and its errors are mapped the same way as in ExecuteScalar.
        /// </summary>
        public object GetDatabaseSetting(string settingName)
        {
            BasicLogManager.GetLogger(typeof (SqlPatientBaseDataProvider))
                .Debug(String.Format("PB PatientBaseDataAccessBase.GetDatabaseSetting() - settingName = {0}", settingName));

            var parameterValues = new List<SqlParameter>
            {
                new SqlParameter{ParameterName = "settingName", SqlDbType = SqlDbType.VarChar, Value = settingName}
            };
            
            return ExecuteScalar("usp_GetDatabaseSetting", parameterValues);
        }

        #region Methods for SELECT that return tabular result sets, such as datatables, or datasets.
        /// <summary>
        /// Fills the caller's DataSet with the result sets the procedure returns; the caller
        /// creates and keeps ownership of queryResults.
        /// </summary>
        protected void ExecuteStoredProcedure(string procedureName, List<SqlParameter> parameters, DataSet queryResults)
        {
            BasicLogManager.GetLogger(typeof (SqlPatientBaseDataProvider))
                .Debug(String.Format("PB PatientBaseDataAccessBase.ExecuteStoredProcedure() - procedureName = {0}", procedureName));

            var sw = new Stopwatch();
            try
            {
                // The connection is not opened here because SqlDataAdapter.Fill opens a closed
                // connection itself and closes it again when done, and the using block disposes it
                // on every path.
                using (var sqlConnection = new SqlConnection(this.ConnectionString))
                {
                    var SqlCommand = new SqlCommand
                    {
                        Connection = sqlConnection,
                        CommandText = procedureName,
                        CommandType = CommandType.StoredProcedure,
                        CommandTimeout = _databaseCommandTimeout
                    };

                    // A null list means the procedure is called with no parameters; a SqlParameter
                    // can belong to only one command's collection, so callers need fresh parameter
                    // objects for each call.
                    if (parameters != null)
                    {
                        SqlCommand.Parameters.AddRange(parameters.ToArray());
                    }

                    using (SqlDataAdapter da = new SqlDataAdapter(SqlCommand))
                    {
                        BasicLogManager.GetLogger(typeof (PatientBaseDataAccessBase))
                            .Debug(string.Format("PB Begin execution of {0}", procedureName));

                        // Timing starts just before Fill, so the elapsed time covers connecting as
                        // well as running the procedure and reading all rows.
                        sw.Start();
                    
                        da.Fill(queryResults);

                        sw.Stop();

                        BasicLogManager.GetLogger(typeof (SqlPatientBaseDataProvider))
                            .Debug(string.Format("PB Completed execution of {0}: elapsed time = {1}ms", procedureName, sw.ElapsedMilliseconds));
                    }
                }
            }
            catch (SqlException ex)
            {
                // IsRunning is still true only when the failure happened inside Fill, between
                // Start and Stop; in that case the error log also records how long the call ran
                // before failing, with the password removed from the logged connection string.
                if (sw.IsRunning)
                {
                    sw.Stop();
                    BasicLogManager.GetLogger(typeof (PatientBaseDataAccessBase))
                        .Error(String.Format("PB PatientBaseDataAccessBase.ExecuteStoredProcedure(): ConnectionString = {0}, Message = {1}, Elapsed Time = {2}", 
                        PatientBaseConfig.StripPasswordFromConnectionString(this.ConnectionString), ex.Message, sw.ElapsedMilliseconds));
                }
                else
                {
                    BasicLogManager.GetLogger(typeof (PatientBaseDataAccessBase))
                        .Error(String.Format("PB PatientBaseDataAccessBase.ExecuteStoredProcedure(): ConnectionString = {0}, Message = {1}", 
                        PatientBaseConfig.StripPasswordFromConnectionString(this.ConnectionString), ex.Message));
                }

                // The test is strictly greater, so 65000 itself is not wrapped; for example 65012
                // becomes a PatientBaseSessionTimeoutException and 65001 a
                // PatientBaseDataException, each keeping the SqlException as inner exception.
                if (ex.Number > 65000)
                {
                    if (ex.Number == 65012)
                    {
                        throw new PatientBaseSessionTimeoutException(ex.Number, ex.Message, ex);
                    }

                    throw new PatientBaseDataException(ex.Number, ex.Message, ex);
                }

                // Any other SqlException is rethrown with its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Use for SELECT commands that return one scalar value, such as retrieving the total number of rows in a table,
        /// or selecting only the first column of the first row selected.
        /// </summary>
        protected object ExecuteScalar(string procedureName, List<SqlParameter> parameters)
        {
            BasicLogManager.GetLogger(typeof (SqlPatientBaseDataProvider))
                .Debug(String.Format("PB PatientBaseDataAccessBase.ExecuteScalar() - procedureName = {0}", procedureName));

            var sw = new Stopwatch();
            // Stays null if the command throws; only a successful ExecuteScalar assigns it.
            object scalar = null;

            using (var sqlConnection = new SqlConnection(this.ConnectionString))
            {
                var SqlCommand = new SqlCommand
                {
                    Connection = sqlConnection,
                    CommandText = procedureName,
                    CommandType = CommandType.StoredProcedure,
                    CommandTimeout = _databaseCommandTimeout
                };

                if (parameters != null)
                {
                    SqlCommand.Parameters.AddRange(parameters.ToArray());
                }

                try
                {
                    BasicLogManager.GetLogger(typeof(PatientBaseDataAccessBase)).Debug(string.Format("PB Begin execution of {0}", procedureName));

                    // Unlike the DataSet path, the connection is opened explicitly inside the
                    // timed try block, so connection failures are caught, logged with elapsed time
                    // and mapped like procedure errors.
                    sw.Start();

                    sqlConnection.Open();

                    // ADO.NET returns the first column of the first row, null when there are no
                    // rows, or DBNull.Value when that cell is NULL.
                    scalar = SqlCommand.ExecuteScalar();

                    sw.Stop();

                    BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider))
                        .Debug(string.Format("PB Completed execution of {0}: elapsed time = {1}ms", procedureName, sw.ElapsedMilliseconds));
                }
                catch (SqlException ex)
                {
                    if (sw.IsRunning)
                    {
                        sw.Stop();

                        BasicLogManager.GetLogger(typeof(PatientBaseDataAccessBase))
                            .Error(String.Format("PB PatientBaseDataAccessBase.ExecuteScalar(): ConnectionString = {0}, Message = {1}, Elapsed Time = {2}", 
                            PatientBaseConfig.StripPasswordFromConnectionString(this.ConnectionString), ex.Message, sw.ElapsedMilliseconds));
                    }
                    else
                    {
                        BasicLogManager.GetLogger(typeof(PatientBaseDataAccessBase))
                            .Error(String.Format("PB PatientBaseDataAccessBase.ExecuteScalar(): ConnectionString = {0}, Message = {1}", 
                            PatientBaseConfig.StripPasswordFromConnectionString(this.ConnectionString), ex.Message));
                    }

                    if (ex.Number > 65000)
                    {
                        if (ex.Number == 65012)
                        {
                            throw new PatientBaseSessionTimeoutException(ex.Number, ex.Message, ex);
                        }

                        throw new PatientBaseDataException(ex.Number, ex.Message, ex);
                    }

                    throw;
                }
                finally
                {
                    // Runs both after success and after the catch rethrows, closing the connection
                    // before the using block disposes it; the State check skips connections that
                    // never opened.
                    if (sqlConnection.State == ConnectionState.Open)
                    {
                        sqlConnection.Close();
                    }
                }
            }

            // Turns a database NULL into a CLR null so callers test only for null, which means a
            // NULL value and a missing row look the same to them.
            if (scalar != DBNull.Value)
                return scalar;

            return null;
        }
        #endregion

        #region Methods for INSERT, UPDATE, DELETE and SELECT commands that do not return data.
        /// <summary>
        /// Execute a stored procedure which does NOT return a result set, that is also called action query. E.g., the SQL INSERT or UPDATE
        /// statements are action queries.
        /// </summary>
        /// <param name="procedureName">The name of the stored procedure to execute.</param>
        /// <param name="parameters">The parameters to add to the SqlCommand.</param>
        protected void ExecuteNonQuery(string procedureName, List<SqlParameter> parameters)
        {
            BasicLogManager.GetLogger(typeof (SqlPatientBaseDataProvider))
                .Debug(String.Format("PB PatientBaseDataAccessBase.ExecuteNonQuery() - procedureName = {0}", procedureName));

            var sw = new Stopwatch();

            using (var sqlConnection = new SqlConnection(this.ConnectionString))
            {
                var SqlCommand = new SqlCommand
                {
                    Connection = sqlConnection,
                    CommandText = procedureName,
                    CommandType = CommandType.StoredProcedure,
                    CommandTimeout = _databaseCommandTimeout
                };

                if (parameters != null)
                {
                    SqlCommand.Parameters.AddRange(parameters.ToArray());
                }

                try
                {
                    BasicLogManager.GetLogger(typeof(PatientBaseDataAccessBase))
                        .Debug(string.Format("PB Begin execution of {0}", procedureName));

                    // Timing includes opening the connection, so a slow or failed connect shows up
                    // in the logged elapsed time.
                    sw.Start();
                    
                    sqlConnection.Open();
                    // The affected-row count is not returned; callers that need values back must
                    // read output parameters from the list they passed in.
                    SqlCommand.ExecuteNonQuery();

                    sw.Stop();
                    
                    BasicLogManager.GetLogger(typeof(SqlPatientBaseDataProvider))
                        .Debug(string.Format("PB Completed execution of {0}: elapsed time = {1}ms", procedureName, sw.ElapsedMilliseconds));
                }
                catch (SqlException ex)
                {
                    if (sw.IsRunning)
                    {
                        sw.Stop();

                        BasicLogManager.GetLogger(typeof(PatientBaseDataAccessBase))
                            .Error(String.Format("PB PatientBaseDataAccessBase.ExecuteNonQuery(): ConnectionString = {0}, Message = {1}, Elapsed Time = {2}", 
                            PatientBaseConfig.StripPasswordFromConnectionString(this.ConnectionString), ex.Message, sw.ElapsedMilliseconds));
                    }
                    else
                    {
                        BasicLogManager.GetLogger(typeof(PatientBaseDataAccessBase))
                            .Error(String.Format("PB PatientBaseDataAccessBase.ExecuteNonQuery(): ConnectionString = {0}, Message = {1}", 
                            PatientBaseConfig.StripPasswordFromConnectionString(this.ConnectionString), ex.Message));
                    }

                    // Same mapping as the other methods. Exceptions that are not SqlException
                    // never reach this catch and pass through unchanged, while the finally block
                    // still closes the connection.
                    if (ex.Number > 65000)
                    {
                        if (ex.Number == 65012)
                        {
                            throw new PatientBaseSessionTimeoutException(ex.Number, ex.Message, ex);
                        }

                        throw new PatientBaseDataException(ex.Number, ex.Message, ex);
                    }

                    throw;
                }
                finally
                {
                    if (sqlConnection.State == ConnectionState.Open)
                    {
                        sqlConnection.Close();
                    }
                }
            }
        }
        #endregion
    }
}
