using System.Diagnostics;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Tests;
using Xunit;

namespace Zenrovio.PatientBase.Sync.Service.Host.Tests
{
    /// <summary>
    /// Runs the built host's console steps, as the README starts them: -standalone -sync and -standalone -setup.
    /// </summary>
    public class StandaloneTests
    {
        // Returns what the step printed; a failed step ends at its "Press the enter key" prompt, which reads the closed input.
        private static string Run(string option)
        {
            PatientBaseSettingsFile.Ensure();
            string exe = typeof(SyncServiceHost).Assembly.Location;
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" -standalone " + option)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var host = Process.Start(info))
            {
                host.StandardInput.Close();
                string output = host.StandardOutput.ReadToEnd();
                Assert.True(host.WaitForExit(120000));
                Assert.Equal(0, host.ExitCode);
                return output;
            }
        }

        // One sync step: the local database's company data is read through Zenrovio.PatientBase.Sync.Data's data provider, which tries three times and
        // reports the refused connection; no SQL Server runs here.
        [Fact]
        public void SyncReportsTheRefusedLocalDatabase()
        {
            string output = Run("-sync");

            Assert.Contains("Error executing sql stored procedure: usp_LoadCompanyData", output);
            Assert.Contains("Attempt 3 of 3", output);
            Assert.Contains("Press the enter key to continue...", output);
        }

        // Setup first reads the cloud database's tables, at the connection that the location service gives: no service
        // address is set, so it gives none, and the step reports the unset connection.
        [Fact]
        public void SetupReportsTheUnsetConnection()
        {
            string output = Run("-setup");

            Assert.Contains("The ConnectionString property has not been initialized.", output);
            Assert.Contains("Press the enter key to continue...", output);
        }
    }
}
