using System;
using System.Data.SqlClient;
using Xunit;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Tests;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Tests
{
    /// <summary>
    /// The provider's side of the stored procedures, without a server: what a refused connection does. SQL Server
    /// does not run here, so the mapping of the procedures' result rows has no test.
    /// </summary>
    public class SqlPatientBaseDataProviderTests
    {
        // The machine's settings file, with the defaults; without it the first read tries to create
        // one with Windows permissions, which Mono cannot set.
        static SqlPatientBaseDataProviderTests()
        {
            PatientBaseSettingsFile.Ensure();
        }

        // Nothing listens on port 1 of this machine, so every connection is refused at once.
        private const string Unreachable = "Server=127.0.0.1,1;Database=PatientBase;User ID=pb;Password=secret;Connect Timeout=2";

        [Fact]
        public void ARefusedLoginIsAFailedLoginNotAnError()
        {
            ILoginData login = new SqlPatientBaseDataProvider(Unreachable).Login("admin", "secret");

            Assert.False(login.LoginResult);
            Assert.Equal(Guid.Empty, login.SessionToken);
            Assert.Equal(PatientBaseRole.Unknown, login.Role);
            Assert.True(login.ShowCloudDialog);
        }

        [Fact]
        public void ARefusedConnectionIsNoDataErrorButSurfacesAsItsSqlException()
        {
            var provider = new SqlPatientBaseDataProvider(Unreachable);

            // Only server errors above 65000 become PatientBaseDataException; a connection failure
            // reaches the caller unchanged.
            var refused = Assert.Throws<SqlException>(() => provider.Logout(Guid.NewGuid()));
            Assert.True(refused.Number <= 65000);
            Assert.Throws<SqlException>(() => provider.GetUserList(Guid.NewGuid()));

            // The company data loads lazily, and its failure is wrapped once with the cause inside.
            var init = Assert.Throws<Exception>(() => provider.CompanyId);
            Assert.StartsWith("Initialization failed", init.Message);
            Assert.IsType<SqlException>(init.InnerException);
        }

        [Fact]
        public void TheShippedSettingsGiveTheProgramsConnectionItsAccountAndDecryptedPassword()
        {
            // The patient-database host's App.config is this test's configuration (see the project).
            var connection = new SqlConnectionStringBuilder(new SqlPatientBaseDataProvider().ConnectionString);

            Assert.Contains(connection.DataSource, new[] { @"(local)\PATIENTBASE_2019", @"(local)\PATIENTBASE_2014", @"(local)\PATIENTBASE" });
            Assert.Equal("PatientBaseUser", connection.UserID);
            Assert.Equal("QmcccFPXj63AT2Qn", connection.Password);
        }
    }
}
