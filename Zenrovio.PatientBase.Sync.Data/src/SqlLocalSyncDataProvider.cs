/*
 * Implements the local-side provider with the same stored procedure pattern as the cloud provider,
 * using the retrying helpers of SyncDataAccessBase. The write methods store sync outcomes and
 * progress snapshots, converting enums to integers and sending counts as Int parameters. The read
 * methods turn result tables into SyncProgressItem and UserData lists or a single company id. Both
 * list readers return null rather than an empty list when there are no rows, so callers must check
 * for null.
 */
using Zenrovio.PatientBase.Sync.Contract;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace Zenrovio.PatientBase.Sync.Data
{
    public class SqlLocalSyncDataProvider : SyncDataAccessBase, ILocalSyncDataProvider
    {
        public SqlLocalSyncDataProvider(string connectionString) : base(connectionString)
        {
        }

        /// <summary>
        /// Returns the raw scalar for the named setting without conversion. Both a missing row and
        /// a NULL value come back as null, so callers cast and check for null themselves.
        /// </summary>
        public object GetDatabaseSetting(string settingName)
        {
            var parameters = new List<SqlParameter>()
            {
                new SqlParameter()
                {
                    ParameterName = "settingName",
                    SqlDbType = SqlDbType.VarChar,
                    Value = settingName
                }
            };

            return ExecuteScalar("usp_GetDatabaseSetting", parameters);
        }

        /// <summary>
        /// Full overload that sends all four change counts as Int. The status is cast to short to
        /// fill a TinyInt parameter, so its numeric value must fit 0 to 255.
        /// </summary>
        public void AddSyncResult(SyncStatus status, DateTime startTime, DateTime endTime, int downloadChangesApplied, int downloadChangesFailed, int uploadChangesApplied, int uploadChangesFailed, string message)
        {
            var parameters = new List<SqlParameter>()
            {
                new SqlParameter()
                {
                    ParameterName = "status",
                    SqlDbType = SqlDbType.TinyInt,
                    Value = (short)status
                },
                new SqlParameter()
                {
                    ParameterName = "startTime",
                    SqlDbType = SqlDbType.DateTime,
                    Value = startTime
                },
                new SqlParameter()
                {
                    ParameterName = "endTime",
                    SqlDbType = SqlDbType.DateTime,
                    Value = endTime
                },
                new SqlParameter()
                {
                    ParameterName = "downloadChangesApplied",
                    SqlDbType = SqlDbType.Int,
                    Value = downloadChangesApplied
                },
                new SqlParameter()
                {
                    ParameterName = "downloadChangesFailed",
                    SqlDbType = SqlDbType.Int,
                    Value = downloadChangesFailed
                },
                new SqlParameter()
                {
                    ParameterName = "uploadChangesApplied",
                    SqlDbType = SqlDbType.Int,
                    Value = uploadChangesApplied
                },
                new SqlParameter()
                {
                    ParameterName = "uploadChangesFailed",
                    SqlDbType = SqlDbType.Int,
                    Value = uploadChangesFailed
                }
            };
            // A null message is left out of the parameter list instead of being sent, so the
            // procedure receives no message argument at all.
            if (message != null)
            {
                parameters.Add(new SqlParameter()
                {
                    ParameterName = "message",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = message
                });
            }
            ExecuteNonQuery("usp_AddSyncResult", parameters);
        }

        /// <summary>
        /// Calls the same usp_AddSyncResult with only the status, the two times and the optional
        /// message. None of the count parameters are added.
        /// </summary>
        public void AddSyncResult(SyncStatus status, DateTime startTime, DateTime endTime, string message)
        {
            var parameters = new List<SqlParameter>()
            {
                new SqlParameter()
                {
                    ParameterName = "status",
                    SqlDbType = SqlDbType.TinyInt,
                    Value = (short)status
                },
                new SqlParameter()
                {
                    ParameterName = "startTime",
                    SqlDbType = SqlDbType.DateTime,
                    Value = startTime
                },
                new SqlParameter()
                {
                    ParameterName = "endTime",
                    SqlDbType = SqlDbType.DateTime,
                    Value = endTime
                }
            };
            // Same rule as the full overload: the message parameter is added only when message is
            // non-null.
            if (message != null)
            {
                parameters.Add(new SqlParameter()
                {
                    ParameterName = "message",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = message
                });
            }
            ExecuteNonQuery("usp_AddSyncResult", parameters);
        }

        /// <summary>
        /// Stores one progress snapshot. Unlike AddSyncResult, the progress enum is sent as a full
        /// Int, and the message parameter is always added, even when message is null.
        /// </summary>
        public void AddSyncProgress(SyncProgress progress, bool isComplete, string message, int localBatchSpooledCount,
             int localBatchAppliedCount, int remoteBatchSpooledCount, int remoteBatchAppliedCount, int remoteChangesAppliedCount, int batchSize)
        {
            var parameters = new List<SqlParameter>
            {
                new SqlParameter()
                {
                    ParameterName = "status",
                    SqlDbType = SqlDbType.Int,
                    Value = (int)progress
                },
                new SqlParameter()
                {
                    ParameterName = "isComplete",
                    SqlDbType = SqlDbType.Bit,
                    Value = isComplete
                },
                new SqlParameter()
                {
                    ParameterName = "message",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = message
                },
                new SqlParameter()
                {
                    ParameterName = "localBatchSpooledCount",
                    SqlDbType = SqlDbType.Int,
                    Value = localBatchSpooledCount
                },
                new SqlParameter()
                {
                    ParameterName = "localBatchAppliedCount",
                    SqlDbType = SqlDbType.Int,
                    Value = localBatchAppliedCount
                },
                new SqlParameter()
                {
                    ParameterName = "remoteBatchSpooledCount",
                    SqlDbType = SqlDbType.Int,
                    Value = remoteBatchSpooledCount
                },
                new SqlParameter()
                {
                    ParameterName = "remoteBatchAppliedCount",
                    SqlDbType = SqlDbType.Int,
                    Value = remoteBatchAppliedCount
                },
                new SqlParameter()
                {
                    ParameterName = "remoteChangesAppliedCount",
                    SqlDbType = SqlDbType.Int,
                    Value = remoteChangesAppliedCount
                },
                new SqlParameter()
                {
                    ParameterName = "batchSize",
                    SqlDbType = SqlDbType.Int,
                    Value = batchSize
                }
            };
            ExecuteNonQuery("usp_AddSyncProgress", parameters);
        }

        /// <summary>
        /// Reads every user row the procedure returns, passwords included, and maps them through
        /// FillUserDataList, which returns null when there are no rows.
        /// </summary>
        public List<UserData> GetUsersWithPasswords()
        {
            var queryResults = new DataSet();
            ExecuteStoredProcedure("usp_GetUsersWithPasswords", null, queryResults);
            return FillUserDataList(queryResults);
        }

        /// <summary>
        /// Maps each row of the first result table to a SyncProgressItem, in table order. The list
        /// is created on the first row, so no table or an empty table yields null rather than an
        /// empty list.
        /// </summary>
        public List<SyncProgressItem> GetSyncProgress()
        {
            List<SyncProgressItem> syncProgress = null;
            var queryResults = new DataSet();
            ExecuteStoredProcedure("usp_GetSyncProgress", null, queryResults);
            if (queryResults.Tables.Count > 0)
            {
                foreach (DataRow row in queryResults.Tables[0].Rows)
                {
                    if (syncProgress == null)
                        syncProgress = new List<SyncProgressItem>();

                    SyncProgressItem progressItem = new SyncProgressItem();
                    // Status is cast back to SyncProgress. The numeric columns go through
                    // Convert.ToInt32, which throws on a DB NULL, while Message becomes an empty
                    // string when NULL.
                    progressItem.Progress = (SyncProgress)Convert.ToInt32(row["Status"], CultureInfo.InvariantCulture);
                    progressItem.IsComplete = Convert.ToBoolean(row["IsComplete"], CultureInfo.InvariantCulture);
                    progressItem.Message = row["Message"].ToString();
                    progressItem.LocalBatchSpooledCount = Convert.ToInt32(row["LocalBatchSpooledCount"], CultureInfo.InvariantCulture);
                    progressItem.LocalBatchAppliedCount = Convert.ToInt32(row["LocalBatchAppliedCount"], CultureInfo.InvariantCulture);
                    progressItem.RemoteBatchSpooledCount = Convert.ToInt32(row["RemoteBatchSpooledCount"], CultureInfo.InvariantCulture);
                    progressItem.RemoteBatchAppliedCount = Convert.ToInt32(row["RemoteBatchAppliedCount"], CultureInfo.InvariantCulture);
                    progressItem.RemoteChangesAppliedCount = Convert.ToInt32(row["RemoteChangesAppliedCount"], CultureInfo.InvariantCulture);
                    progressItem.BatchSize = Convert.ToInt32(row["BatchSize"], CultureInfo.InvariantCulture);
                    // The invariant culture matters only if the column comes back as text. A
                    // DateTime value passes through unchanged.
                    progressItem.LastModifiedDate = Convert.ToDateTime(row["LastModifiedDate"], CultureInfo.InvariantCulture);
                    syncProgress.Add(progressItem);
                }
            }
            return syncProgress;
        }

        /// <summary>
        /// Passes the machine id to usp_DeactivateMachine. No result is read or checked.
        /// </summary>
        public void DeactivateMachine(Guid machineId)
        {
            var parameters = new List<SqlParameter>()
            {
                new SqlParameter()
                {
                    ParameterName = "machineId",
                    SqlDbType = SqlDbType.UniqueIdentifier,
                    Value = machineId
                }
            };
            ExecuteNonQuery("usp_DeactivateMachine", parameters);
        }

        /// <summary>
        /// Makes the same call as the cloud provider's AcceptCloudInvitation, usp_ActivateComputer
        /// with active set to true, but against the local connection string.
        /// </summary>
        public void AcceptCloudInvitation(Guid machineId)
        {
            var parameters = new List<SqlParameter>()
            {
                new SqlParameter()
                {
                    ParameterName = "machineId",
                    SqlDbType = SqlDbType.UniqueIdentifier,
                    Value = machineId
                },
                new SqlParameter()
                {
                    ParameterName = "active",
                    SqlDbType = SqlDbType.Bit,
                    Value = true
                }
            };

            ExecuteNonQuery("usp_ActivateComputer", parameters);
        }

        /// <summary>
        /// Reads CompanyId from the first row of the first table returned by usp_LoadCompanyData.
        /// With no table or no row the indexers throw, and a non-GUID value makes the Guid
        /// constructor throw, so this method never falls back to Guid.Empty.
        /// </summary>
        public Guid GetCompanyId()
        {
            var queryResults = new DataSet();
            ExecuteStoredProcedure("usp_LoadCompanyData", null, queryResults);
            return new Guid(queryResults.Tables[0].Rows[0]["CompanyId"].ToString());
        }
    }
}
