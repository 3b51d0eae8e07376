/*
 * Imports data fetched by an IPbDataProvider into the target database. RunImport builds a table of
 * user conflicts, then imports database settings, users, fitting preferences, clients and
 * recent-client entries in that order, and finally optimises the database, checking for
 * cancellation before each step. Each Import method walks one provider collection, reports
 * progress per item and passes the item to an Insert method. Each Insert method builds
 * SqlParameters and calls a stored procedure. The conflict table decides whether a user is skipped
 * or renamed and which id is written wherever a user id is stored.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import {
    public class CloudImport : ImportEngine {
        /// <summary>
        /// Conflict entries keyed by the conflicting user's Guid in string form, filled once by
        /// BuildUserConflictDictionary and read by InsertUser and GetUserIdForTargetDb; it is never
        /// cleared, so a second build on the same instance would re-add the same keys and throw.
        /// </summary>
        private Dictionary<string, IUserConflictData> _userConflicts =
            new Dictionary<string, IUserConflictData>();

        /// <summary>
        /// Every later step casts Provider to IPbDataProvider, so the type check must come first.
        /// Cancelling stops the run before the next step or the next item; work already done by
        /// earlier steps is not undone here.
        /// </summary>
        public override void RunImport(Guid userId) {
            if ((Provider == null) || !(Provider is IPbDataProvider)) {
                throw new ArgumentException(
                    "The import data provider is null or not of the correct type. It needs " +
                    "to be of type IPbDataProvider");
            }

            if (!IsCancelled) {
                // The conflict table is built before users, preferences and recent clients are
                // imported, because all of them look up user ids in it.
                BuildUserConflictDictionary();
            }

            if (!IsCancelled) {
                Provider.FetchData();
            }

            if (!IsCancelled) {
                ImportDatabaseSettings();
            }

            if (!IsCancelled) {
                ImportUsers();
            }

            if (!IsCancelled) {
                // Fitting preferences and recent-client entries come after users and clients, so
                // the rows that carry user and client ids are written after those records.
                ImportFittingPreferences();
            }

            if (!IsCancelled) {
                ImportClients();
            }

            if (!IsCancelled) {
                ImportClientsRecent();
            }

            if (!IsCancelled) {
                OptimizeDatabase();
            }
        }

        /// <summary>
        /// Failures are handled per user: an exception from the progress event or from InsertUser
        /// is logged and the user is recorded in ImportErrors, and the loop goes on with the next
        /// user. A null collection imports nothing and reports no progress.
        /// </summary>
        private void ImportUsers() {
            if (((IPbDataProvider)Provider).Users == null) {
                return;
            }

            var currentIndex = 0;
            var totalItems = ((IPbDataProvider)Provider).Users.Count;

            foreach (var user in ((IPbDataProvider)Provider).Users) {
                if (IsCancelled) {
                    break;
                }

                try {
                    // Progress is raised before the insert with a 1-based position, so three users
                    // report 1/3, 2/3 and 3/3, and a user that then fails has still been counted.
                    OnImportProgress(new ImportProgressEventArgs(ImportEvent.ImportUsers,
                        totalItems, ++currentIndex));

                    InsertUser(user);
                } catch (Exception ex) {
                    BasicLogManager.GetLogger(typeof(CloudImport)).Error(
                        string.Format(CultureInfo.InvariantCulture,
                            "PB CloudImport.ImportUsers(): Error importing user with " +
                            "id = {0}. Message = {1}", user.SourceId, ex.Message));

                    // ImportErrors groups the failed item under the collection's element type, so
                    // failures of each kind can be found separately.
                    ImportErrors.AddError(user);
                }
            }
        }

        /// <summary>
        /// Same per-item pattern as ImportUsers: progress first, then the insert, and failures are
        /// logged by setting name and recorded without stopping the loop.
        /// </summary>
        private void ImportDatabaseSettings() {
            if (((IPbDataProvider)Provider).DatabaseSettings == null) {
                return;
            }

            var currentIndex = 0;
            var totalItems = ((IPbDataProvider)Provider).DatabaseSettings.Count;

            foreach (var dbSetting in ((IPbDataProvider)Provider).DatabaseSettings) {
                if (IsCancelled) {
                    break;
                }

                try {
                    OnImportProgress(new ImportProgressEventArgs(
                        ImportEvent.ImportDatabaseSettings, totalItems, ++currentIndex));

                    InsertDatabaseSetting(dbSetting);
                } catch (Exception ex) {
                    BasicLogManager.GetLogger(typeof(CloudImport)).Error(
                        string.Format(CultureInfo.InvariantCulture,
                            "PB ImportEngine.ImportDatabaseSettings(): Error importing database setting" +
                            " with name = {0}. Message = {1}", dbSetting.SettingName, ex.Message));

                    ImportErrors.AddError(dbSetting);
                }
            }
        }

        /// <summary>
        /// Same per-item pattern; failures are logged with the entry's original user id, before any
        /// mapping.
        /// </summary>
        private void ImportClientsRecent() {
            if (((IPbDataProvider)Provider).ClientsRecents == null) {
                return;
            }

            var currentIndex = 0;
            var totalItems = ((IPbDataProvider)Provider).ClientsRecents.Count;

            foreach (var clientsRecent in ((IPbDataProvider)Provider).ClientsRecents) {
                if (IsCancelled) {
                    break;
                }

                try {
                    OnImportProgress(new ImportProgressEventArgs(ImportEvent.ImportClientsRecent,
                        totalItems, ++currentIndex));

                    InsertClientsRecent(clientsRecent);
                } catch (Exception ex) {
                    BasicLogManager.GetLogger(typeof(CloudImport)).Error(
                        string.Format(CultureInfo.InvariantCulture,
                            "PB ImportEngine.ImportClientsRecent(): Error importing recent client entry " +
                            "for user id = {0}. Message = {1}", clientsRecent.UserId, ex.Message));

                    ImportErrors.AddError(clientsRecent);
                }
            }
        }

        /// <summary>
        /// Same per-item pattern; failures are logged with the preference's original user id.
        /// </summary>
        private void ImportFittingPreferences() {
            if (((IPbDataProvider)Provider).FittingPreferences == null) {
                return;
            }

            var currentIndex = 0;
            var totalItems = ((IPbDataProvider)Provider).FittingPreferences.Count;

            foreach (var fittingPreference in ((IPbDataProvider)Provider).FittingPreferences) {
                if (IsCancelled) {
                    break;
                }

                try {
                    OnImportProgress(new ImportProgressEventArgs(
                        ImportEvent.ImportFittingPreferences, totalItems, ++currentIndex));

                    InsertFittingPreference(fittingPreference);
                } catch (Exception ex) {
                    BasicLogManager.GetLogger(typeof(CloudImport)).Error(
                        string.Format(CultureInfo.InvariantCulture,
                            "PB ImportEngine.ImportFittingPreferences(): Error importing preference data" +
                            " for user id = {0}. Message = {1}", fittingPreference.UserId, ex.Message));

                    ImportErrors.AddError(fittingPreference);
                }
            }
        }

        /// <summary>
        /// Users with a conflict entry whose source is Cloud are not written at all; their id is
        /// mapped to the entry's RemoteId elsewhere. Users with any other conflict entry are
        /// written with an adjusted role and username. Users without an entry are written
        /// unchanged. Both paths send the same ten parameters to usp_PbImportUser.
        /// </summary>
        private void InsertUser(IPbUser user) {
            var sqlParams = new List<SqlParameter>();

            // The lookup only matches when SourceId has the same text as Guid.ToString() of the
            // conflict id, which is the lowercase hyphenated form.
            if (_userConflicts.ContainsKey(user.SourceId)) {
                var userConflict = _userConflicts[user.SourceId];

                if (userConflict.UserSource == UserSource.Cloud) {
                    // This user was skipped for the local user, so skip this insert
                    return;
                }

                // new Guid throws FormatException when SourceId is not a GUID string; ImportUsers
                // catches it and records the user as an error.
                sqlParams.Add(new SqlParameter {
                    ParameterName = "id",
                    SqlDbType = System.Data.SqlDbType.UniqueIdentifier,
                    Value = new Guid(user.SourceId)
                });

                sqlParams.Add(new SqlParameter {
                    ParameterName = "password",
                    SqlDbType = System.Data.SqlDbType.NVarChar,
                    Value = user.Password
                });

                sqlParams.Add(new SqlParameter {
                    ParameterName = "firstName",
                    SqlDbType = System.Data.SqlDbType.NVarChar,
                    Value = user.FirstName
                });

                sqlParams.Add(new SqlParameter {
                    ParameterName = "lastName",
                    SqlDbType = System.Data.SqlDbType.NVarChar,
                    Value = user.LastName
                });

                sqlParams.Add(new SqlParameter {
                    ParameterName = "eulaSigned",
                    SqlDbType = System.Data.SqlDbType.Bit,
                    Value = user.EulaSigned
                });

                sqlParams.Add(new SqlParameter {
                    ParameterName = "active",
                    SqlDbType = System.Data.SqlDbType.Bit,
                    Value = user.Active
                });

                // The modifying user may itself be a skipped Cloud user, so its id is mapped to
                // the id kept in the target database.
                sqlParams.Add(new SqlParameter {
                    ParameterName = "lastModifiedBy",
                    SqlDbType = System.Data.SqlDbType.UniqueIdentifier,
                    Value = GetUserIdForTargetDb(user.LastModifiedBy)
                });

                sqlParams.Add(new SqlParameter {
                    ParameterName = "lastModifiedDate",
                    SqlDbType = System.Data.SqlDbType.DateTime,
                    Value = user.LastModifiedDate
                });

                // A conflicting user keeps its own role only for NonePreserveRole; every other
                // conflict type falls back to PatientView.
                if (userConflict.ConflictType == ConflictType.NonePreserveRole) {
                    sqlParams.Add(new SqlParameter {
                        ParameterName = "role",
                        SqlDbType = System.Data.SqlDbType.SmallInt,
                        Value = user.Role
                    });
                } else {
                    sqlParams.Add(new SqlParameter {
                        ParameterName = "role",
                        SqlDbType = System.Data.SqlDbType.SmallInt,
                        Value = PatientBaseRole.PatientView
                    });
                }

                // For Password and PasswordAdmin conflicts the user is stored under the
                // replacement name from the conflict entry; other conflict types keep the original
                // username.
                if (userConflict.ConflictType == ConflictType.Password ||
                    userConflict.ConflictType == ConflictType.PasswordAdmin) {
                    // Set the username field to the new username
                    sqlParams.Add(new SqlParameter {
                        ParameterName = "username",
                        SqlDbType = System.Data.SqlDbType.NVarChar,
                        Value = userConflict.NewUsername
                    });
                } else {
                    sqlParams.Add(new SqlParameter {
                        ParameterName = "username",
                        SqlDbType = System.Data.SqlDbType.NVarChar,
                        Value = user.Username
                    });
                }
            } else {
                // No conflict, just import it as it is in the cloud db
                sqlParams.Add(new SqlParameter {
                    ParameterName = "id",
                    SqlDbType = System.Data.SqlDbType.UniqueIdentifier,
                    Value = new Guid(user.SourceId)
                });

                sqlParams.Add(new SqlParameter {
                    ParameterName = "password",
                    SqlDbType = System.Data.SqlDbType.NVarChar,
                    Value = user.Password
                });

                sqlParams.Add(new SqlParameter {
                    ParameterName = "firstName",
                    SqlDbType = System.Data.SqlDbType.NVarChar,
                    Value = user.FirstName
                });

                sqlParams.Add(new SqlParameter {
                    ParameterName = "lastName",
                    SqlDbType = System.Data.SqlDbType.NVarChar,
                    Value = user.LastName
                });

                sqlParams.Add(new SqlParameter {
                    ParameterName = "eulaSigned",
                    SqlDbType = System.Data.SqlDbType.Bit,
                    Value = user.EulaSigned
                });

                sqlParams.Add(new SqlParameter {
                    ParameterName = "active",
                    SqlDbType = System.Data.SqlDbType.Bit,
                    Value = user.Active
                });

                sqlParams.Add(new SqlParameter {
                    ParameterName = "lastModifiedBy",
                    SqlDbType = System.Data.SqlDbType.UniqueIdentifier,
                    Value = GetUserIdForTargetDb(user.LastModifiedBy)
                });

                sqlParams.Add(new SqlParameter {
                    ParameterName = "lastModifiedDate",
                    SqlDbType = System.Data.SqlDbType.DateTime,
                    Value = user.LastModifiedDate
                });

                sqlParams.Add(new SqlParameter {
                    ParameterName = "role",
                    SqlDbType = System.Data.SqlDbType.SmallInt,
                    Value = user.Role
                });

                sqlParams.Add(new SqlParameter {
                    ParameterName = "username",
                    SqlDbType = System.Data.SqlDbType.NVarChar,
                    Value = user.Username
                });
            }

            ExecuteImportProcedure("usp_PbImportUser", sqlParams);
        }

        /// <summary>
        /// A SettingName of "machineid" in any letter case, such as "MachineId", is never imported.
        /// A null SettingName throws at ToLowerInvariant, and ImportDatabaseSettings catches that.
        /// </summary>
        private void InsertDatabaseSetting(IPbDatabaseSetting pbDatabaseSetting) {
            if (pbDatabaseSetting.SettingName.ToLowerInvariant() == "machineid") {
                return;
            }

            var sqlParams = new List<SqlParameter>();

            sqlParams.Add(new SqlParameter {
                ParameterName = "settingName",
                SqlDbType = System.Data.SqlDbType.NVarChar,
                Value = pbDatabaseSetting.SettingName
            });

            // StringValue, IntValue and Description are each added only when they hold a value, so
            // the procedure receives only those that are present rather than explicit nulls.
            if (pbDatabaseSetting.StringValue != null) {
                sqlParams.Add(new SqlParameter {
                    ParameterName = "StringValue",
                    SqlDbType = System.Data.SqlDbType.NVarChar,
                    Value = pbDatabaseSetting.StringValue
                });
            }

            if (pbDatabaseSetting.IntValue.HasValue) {
                sqlParams.Add(new SqlParameter {
                    ParameterName = "IntValue",
                    SqlDbType = System.Data.SqlDbType.Int,
                    Value = pbDatabaseSetting.IntValue.Value
                });
            }

            if (pbDatabaseSetting.Description != null) {
                sqlParams.Add(new SqlParameter {
                    ParameterName = "Description",
                    SqlDbType = System.Data.SqlDbType.NVarChar,
                    Value = pbDatabaseSetting.Description
                });
            }

            ExecuteImportProcedure("usp_PbImportDatabaseSetting", sqlParams);
        }

        /// <summary>
        /// The entry id and client id are passed as they are; only the user id goes through
        /// GetUserIdForTargetDb.
        /// </summary>
        private void InsertClientsRecent(IPbClientsRecent clientsRecent) {
            var sqlParams = new List<SqlParameter>();

            sqlParams.Add(new SqlParameter {
                ParameterName = "id",
                SqlDbType = System.Data.SqlDbType.UniqueIdentifier,
                Value = clientsRecent.Id
            });

            sqlParams.Add(new SqlParameter {
                ParameterName = "clientId",
                SqlDbType = System.Data.SqlDbType.UniqueIdentifier,
                Value = clientsRecent.ClientId
            });

            sqlParams.Add(new SqlParameter {
                ParameterName = "userId",
                SqlDbType = System.Data.SqlDbType.UniqueIdentifier,
                Value = GetUserIdForTargetDb(clientsRecent.UserId)
            });

            sqlParams.Add(new SqlParameter {
                ParameterName = "useDate",
                SqlDbType = System.Data.SqlDbType.DateTime,
                Value = clientsRecent.UseDate
            });

            ExecuteImportProcedure("usp_PbImportClientsRecent", sqlParams);
        }

        /// <summary>
        /// Sends the preference to usp_PbImportFittingPreference, mapping only the user id.
        /// PreferenceData goes in as NVarChar under the name blobData.
        /// </summary>
        private void InsertFittingPreference(IPbFittingPreference fittingPreference) {
            var sqlParams = new List<SqlParameter>();

            sqlParams.Add(new SqlParameter {
                ParameterName = "id",
                SqlDbType = System.Data.SqlDbType.UniqueIdentifier,
                Value = fittingPreference.Id
            });

            sqlParams.Add(new SqlParameter {
                ParameterName = "moduleId",
                SqlDbType = System.Data.SqlDbType.NVarChar,
                Value = fittingPreference.ModuleId
            });

            sqlParams.Add(new SqlParameter {
                ParameterName = "userId",
                SqlDbType = System.Data.SqlDbType.UniqueIdentifier,
                Value = GetUserIdForTargetDb(fittingPreference.UserId)
            });

            sqlParams.Add(new SqlParameter {
                ParameterName = "blobData",
                SqlDbType = System.Data.SqlDbType.NVarChar,
                Value = fittingPreference.PreferenceData
            });

            ExecuteImportProcedure("usp_PbImportFittingPreference", sqlParams);
        }

        /// <summary>
        /// A null UserConflicts collection leaves the table empty, so every user is then imported
        /// unchanged and every user id passes through unmapped.
        /// </summary>
        private void BuildUserConflictDictionary() {
            if (((IPbDataProvider)Provider).UserConflicts != null) {
                foreach (var userConflict in ((IPbDataProvider)Provider).UserConflicts) {
                    // Dictionary.Add throws ArgumentException on a duplicate conflict id; that
                    // call is outside any catch, so the exception ends RunImport.
                    _userConflicts.Add(userConflict.Id.ToString(), userConflict);
                }
            }
        }

        /// <summary>
        /// Maps a user id to the id used in the target database. Only a conflict entry with source
        /// Cloud changes it: if id A has such an entry with RemoteId B, the result is B. An id
        /// without an entry, or with an entry of another source, is returned unchanged.
        /// </summary>
        protected override Guid GetUserIdForTargetDb(Guid userId) {
            if (_userConflicts.ContainsKey(userId.ToString())) {
                var userConflict = _userConflicts[userId.ToString()];

                if (userConflict.UserSource == UserSource.Cloud) {
                    return userConflict.RemoteId;
                }
            }

            return userId;
        }
    }
}
