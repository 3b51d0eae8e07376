// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization.Data.SqlServer, which no registry serves: scope and template provisioning; the filters are kept, and every step that reads or writes the database connects first (failing as that connection fails) and then reports the provisioning engine missing.
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Microsoft.Synchronization.Data.SqlServer
{
    /// <summary>
    /// Holds scope and template provisioning settings in memory, one table entry per table of the
    /// scope description; each call that would touch the database goes through SyncEngine.Require
    /// and throws.
    /// </summary>
    public enum SqlSyncScopeProvisioningType
    {
        Scope = 0,
        Template = 1
    }

    public class SqlSyncTableProvisioning
    {
        private readonly List<string> _filterColumns = new List<string>();

        internal SqlSyncTableProvisioning(string tableName)
        {
            TableName = tableName;
        }

        internal string TableName { get; }

        public string FilterClause { get; set; }

        public SqlParameterCollection FilterParameters { get; } = new SqlCommand().Parameters;

        public void AddFilterColumn(string columnName)
        {
            _filterColumns.Add(columnName);
        }
    }

    public class SqlSyncScopeProvisioning
    {
        private readonly SqlConnection _connection;
        private readonly SqlSyncScopeProvisioningType _provisioningType;
        private DbSyncCreationOption _createProceduresForAdditionalScope = DbSyncCreationOption.CreateOrUseExisting;

        public SqlSyncScopeProvisioning(SqlConnection connection)
            : this(connection, null, SqlSyncScopeProvisioningType.Scope)
        {
        }

        public SqlSyncScopeProvisioning(SqlConnection connection, DbSyncScopeDescription scopeDescription)
            : this(connection, scopeDescription, SqlSyncScopeProvisioningType.Scope)
        {
        }

        public SqlSyncScopeProvisioning(SqlConnection connection, DbSyncScopeDescription scopeDescription, SqlSyncScopeProvisioningType provisioningType)
        {
            _connection = connection;
            _provisioningType = provisioningType;
            if (scopeDescription != null)
            {
                foreach (DbSyncTableDescription table in scopeDescription.Tables)
                {
                    Tables[table.GlobalName] = new SqlSyncTableProvisioning(table.GlobalName);
                }
            }
        }

        public Dictionary<string, SqlSyncTableProvisioning> Tables { get; } = new Dictionary<string, SqlSyncTableProvisioning>();

        public void SetCreateProceduresForAdditionalScopeDefault(DbSyncCreationOption option)
        {
            _createProceduresForAdditionalScope = option;
        }

        public void PopulateFromTemplate(string scopeName, string templateName)
        {
            SyncEngine.Require(_connection, "Populating scope '" + scopeName + "' from template '" + templateName + "'");
        }

        /// <summary>
        /// Unlike the Sync Framework, which checks the database, this stub never returns false:
        /// Require always throws first.
        /// </summary>
        public bool ScopeExists(string scopeName)
        {
            SyncEngine.Require(_connection, "Looking up scope '" + scopeName + "'");
            return false;
        }

        public bool TemplateExists(string templateName)
        {
            SyncEngine.Require(_connection, "Looking up template '" + templateName + "'");
            return false;
        }

        public void Apply()
        {
            SyncEngine.Require(_connection, "Applying " + _provisioningType + " provisioning");
        }
    }
}
