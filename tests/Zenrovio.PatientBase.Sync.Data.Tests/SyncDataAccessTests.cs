using System;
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
