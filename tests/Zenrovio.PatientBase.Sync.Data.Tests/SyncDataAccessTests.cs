using System;
using System.Data;
using System.Data.SqlClient;
using Zenrovio.PatientBase.Config;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Tests;
using Zenrovio.PatientBase.Sync.Data;
using Xunit;

namespace Zenrovio.PatientBase.Sync.Data.Tests
{
    public class SyncDataAccessTests
    {
        // The service machine's settings file, with the defaults; without it the first read tries to
        // create one with Windows permissions, which Mono cannot set.
        static SyncDataAccessTests()
        {
            PatientBaseSettingsFile.Ensure();
        }

        // Nothing listens on port 1 of this machine, so every connection is refused at once.
        private const string Unreachable = "Server=127.0.0.1,1;Database=PatientBase;User ID=sync;Password=secret;Connect Timeout=2";

        // Reaches the protected row mapping that GetUserList and GetUsersWithPasswords use.
        private class UserRows : SqlCloudDataProvider
        {
            public UserRows() : base(Unreachable) { }
            public System.Collections.Generic.List<Contract.UserData> Fill(DataSet data) => FillUserDataList(data);
        }

        private static DataSet UsersTable()
        {
            var table = new DataTable();
            foreach (var column in new[] { "Id", "CompanyId", "Username", "Password", "FirstName", "LastName", "Role", "Active" })
                table.Columns.Add(column, column == "Role" ? typeof(int) : column == "Active" ? typeof(bool) : typeof(object));
            var data = new DataSet();
            data.Tables.Add(table);
            return data;
        }

        [Fact]
        public void UserRowsMapToUserData()
        {
            var data = UsersTable();
            Guid id = Guid.NewGuid(), company = Guid.NewGuid();
            data.Tables[0].Rows.Add(id.ToString(), company.ToString(), "anna", "hash", "Anna", DBNull.Value, 1, true);

            var user = Assert.Single(new UserRows().Fill(data));

            Assert.Equal(id, user.Id);
            Assert.Equal(company, user.CompanyId);
            Assert.Equal("anna", user.Username);
            Assert.Equal("", user.LastName); // a NULL text column reads as empty
            Assert.Equal(1, user.Role);
            Assert.True(user.Active);
        }

        [Fact]
        public void NoRowsOrNoDataGiveNullNotAnEmptyList()
        {
            Assert.Null(new UserRows().Fill(UsersTable()));
            Assert.Null(new UserRows().Fill(null));
        }

        [Fact]
        public void AFailingProcedureIsRetriedThenReportedWithItsAttempts()
        {
            int retries = PatientBaseConfig.DatabaseCommandMaxRetries;
            var provider = new SqlLocalSyncDataProvider(Unreachable);

            var ex = Assert.Throws<Exception>(() => provider.GetDatabaseSetting("MachineId"));

            Assert.Contains("usp_GetDatabaseSetting", ex.Message);
            Assert.Contains($"Attempt {retries} of {retries}", ex.Message);
            Assert.IsType<SqlException>(ex.InnerException);
        }
    }
}
