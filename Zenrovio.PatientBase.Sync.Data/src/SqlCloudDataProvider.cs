/*
 * Implements the cloud-side provider by turning each operation into a stored procedure call
 * through the retrying helpers inherited from SyncDataAccessBase. Each method builds a typed
 * SqlParameter list, picks the helper that matches the expected shape (a DataSet, a scalar or no
 * result) and converts the raw value into a typed result. No state is kept between calls beyond
 * the connection string and retry settings held by the base class, and each call opens its own
 * connection through those helpers.
 */
using Zenrovio.PatientBase.Security;
using Zenrovio.PatientBase.Sync.Contract;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Reflection;

namespace Zenrovio.PatientBase.Sync.Data
{
    public class SqlCloudDataProvider : SyncDataAccessBase, ICloudDataProvider
    {
        public SqlCloudDataProvider(string connectionString)
            : base(connectionString)
        {
        }

        /// <summary>
        /// Returns null unless the procedure yields exactly one table with exactly one row.
        /// Otherwise the result always carries the KeyStatus, and the company, machine, encryption
        /// key and version fields are read only when that status is Success.
        /// </summary>
        public KeyValidation ValidateMachineKey(string machineKey, string localDatabaseVersion)
        {
            KeyValidation validation = null;
            var parameters = new List<SqlParameter>
            {
                new SqlParameter()
                {
                    ParameterName = "machineKey",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = machineKey
                },
                new SqlParameter()
                {
                    ParameterName = "localDatabaseVersion",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = localDatabaseVersion
                }
            };

            var queryResults = new DataSet();
            ExecuteStoredProcedure("usp_ValidateMachineKey", parameters, queryResults);

            if (queryResults.Tables.Count == 1 && queryResults.Tables[0].Rows.Count == 1)
            {
                // We should only return data if the key status returned from the database table is valid.
                DataRow row = queryResults.Tables[0].Rows[0];
                validation = new KeyValidation();
                // KeyStatus is read as an integer and cast to ValidationResult without a range
                // check, so an unknown number still produces a value of the enum type.
                var keyValidationResult = (ValidationResult)Convert.ToInt32(row["KeyStatus"], CultureInfo.InvariantCulture);
                if (keyValidationResult == ValidationResult.Success)
                {
                    // The Guid constructor throws a FormatException if CompanyID or MachineID is
                    // not GUID text, including when the column is NULL and ToString gives an empty
                    // string.
                    validation.Data = new ValidationData()
                    {
                        CompanyId = new Guid(row["CompanyID"].ToString()),
                        MachineId = new Guid(row["MachineID"].ToString()),
                        EncryptionKey = row["EncryptionKey"].ToString(),
                        DatabaseVersion = row["DatabaseVersion"].ToString()
                    };
                }
                validation.Result = keyValidationResult;
            }
            return validation;
        }

        /// <summary>
        /// Only reads a row count: it returns the scalar from usp_GetRowCountForDownload for the
        /// company, or 0 when the helper reports null for a missing row or a DB NULL.
        /// </summary>
        public int ConnectToCloudSetup(Guid companyId)
        {
            var rowsTotal = 0;
            var parameters = new List<SqlParameter>
            {
                new SqlParameter()
                {
                    ParameterName = "companyID",
                    SqlDbType = SqlDbType.UniqueIdentifier,
                    Value = companyId
                }
            };


            var result = ExecuteScalar("usp_GetRowCountForDownload", parameters);
            if (result != null)
            {
                rowsTotal = Convert.ToInt32(result, CultureInfo.InvariantCulture);
            }

            return rowsTotal;
        }

        public List<UserData> GetUserList(Guid companyId)
        {
            var parameters = new List<SqlParameter>()
            {
                new SqlParameter()
                {
                    ParameterName = "companyID",
                    SqlDbType = SqlDbType.UniqueIdentifier,
                    Value = companyId
                }
            };

            var queryResults = new DataSet();
            ExecuteStoredProcedure("usp_GetUserList", parameters, queryResults);

            return FillUserDataList(queryResults);
        }

        /// <summary>
        /// Returns true only when the procedure's scalar parses as an integer above zero. For
        /// example, a scalar of 2 gives true, while 0 or non-numeric text gives false. The scalar
        /// is passed through ToString before parsing, so the procedure is expected to return a
        /// non-NULL value.
        /// </summary>
        public bool IsUsernameAvailable(Guid companyId, string username)
        {
            var parameters = new List<SqlParameter>()
            {
                new SqlParameter()
                {
                    ParameterName = "username",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = username
                },
                new SqlParameter()
                {
                    ParameterName = "companyID",
                    SqlDbType = SqlDbType.UniqueIdentifier,
                    Value = companyId
                }
            };
            var userCountQuery = ExecuteScalar("usp_IsUsernameAvailable", parameters);
            int userCount;
            // NumberStyles.Any with the invariant culture also accepts surrounding whitespace and
            // signs, so text such as " 1 " parses to 1.
            if ((int.TryParse(userCountQuery.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out userCount)) && userCount > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the hashed form of the password from SecurityUtil, not the plain text. It returns
        /// true only when the scalar count parses above zero, using the same parsing as
        /// IsUsernameAvailable.
        /// </summary>
        public bool CheckUserCredentials(Guid companyId, string username, string password)
        {
            var hashedPassword = SecurityUtil.HashPassword(password);

            var parameters = new List<SqlParameter>()
            {
                new SqlParameter()
                {
                    ParameterName = "username",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = username
                },
                new SqlParameter()
                {
                    ParameterName = "password",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = hashedPassword
                },
                new SqlParameter()
                {
                    ParameterName = "companyID",
                    SqlDbType = SqlDbType.UniqueIdentifier,
                    Value = companyId
                }
            };

            var userCountQuery = ExecuteScalar("usp_CheckUserCredentials", parameters);
            int userCount;
            if ((int.TryParse(userCountQuery.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out userCount)) && userCount > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the machine id together with the version of the calling assembly. It returns true
        /// only when the scalar parses as a boolean true.
        /// </summary>
        public bool IsMachineActive(Guid machineId)
        {
            // GetCallingAssembly reports the assembly that called this method, so the version sent
            // depends on which assembly makes the call. ToString formats it as a four-part version
            // string.
            var patientBaseVersion = Assembly.GetCallingAssembly().GetName().Version;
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
                    ParameterName = "patientBaseVersion",
                    SqlDbType = SqlDbType.VarChar,
                    Value = patientBaseVersion.ToString()
                }
            };

            var activeQuery = ExecuteScalar("usp_IsComputerActive", parameters);
            bool isActive;
            // A SQL bit arrives as a .NET bool whose ToString is True or False, which
            // bool.TryParse accepts. An integer 1 would become the text 1, which fails to parse
            // and yields false.
            if (bool.TryParse(activeQuery.ToString(), out isActive) && isActive)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Calls usp_ActivateComputer with active set to true against the cloud connection. The
        /// local provider sends the same call to its own database.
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
        /// Takes no parameters. A missing or NULL scalar gives an empty string rather than null.
        /// </summary>
        public string GetDatabaseVersion()
        {
            var result = ExecuteScalar("usp_GetDatabaseVersion", null);
            if (result != null)
            {
                return result.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Records an error text against the machine id. It is public but not part of
        /// ICloudDataProvider, so callers that hold only the interface cannot reach it.
        /// </summary>
        public void AddSyncError(Guid machineId, string error)
        {
            var parameters = new List<SqlParameter>
            {
                new SqlParameter()
                {
                    ParameterName = "error",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = error
                },
                new SqlParameter()
                {
                    ParameterName = "machineID",
                    SqlDbType = SqlDbType.UniqueIdentifier,
                    Value = machineId
                }

            };
            ExecuteNonQuery("usp_AddSyncLogError", parameters);
        }
    }
}
