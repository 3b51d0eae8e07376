/*
 * Starts the ProHear.NET host assembly under mono with only "/portname" and expects exit code 1
 * and an ApplicationException on standard error.
 */
using System.Diagnostics;
using Xunit;
using Zenrovio.Inspire.Host.ProHearNET;

namespace Zenrovio.Inspire.Host.ProHearNET.Tests
{
    public class InspireConnectorTests
    {
        // The host program is started as ProHear.NET starts it, but without the port it names.
        [Fact]
        public void MainRefusesToRunOutsideTheHost()
        {
            var info = new ProcessStartInfo("mono", "\"" + typeof(InspireConnector).Assembly.Location + "\" /portname")
            {
                UseShellExecute = false,
                RedirectStandardError = true
            };
            using (Process host = Process.Start(info))
            {
                // Standard error is read to its end before waiting, so a full pipe cannot stall
                // the child while the test waits for it to exit.
                string error = host.StandardError.ReadToEnd();
                Assert.True(host.WaitForExit(60000));
                Assert.Equal(1, host.ExitCode);
                Assert.Contains("System.ApplicationException: This plugin must be run from within ProHear.NET", error);
            }
        }
    }
}
