using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Zenrovio.Inspire.Hosts.Tests
{
    // The hosts' start as Mono runs it. Each host hands its root to InspireBootstrapper in a method that names WPF types, which
    // Mono cannot run (see the README); of what runs before it, the NOAH 4 host's (057) reading of its arguments has a result
    // of its own: a second copy started with a remote-fitting link hands the link to the running copy and ends.
    public class HostStartTests
    {
        [Fact]
        public void ASecondNoah4HostHandsItsRemoteFittingLinkToTheRunningOneThroughTheSelector()
        {
            const string link = "inspireremotefitting://osName=NOAH4&moduleId=589836";
            string folder = Path.GetDirectoryName(typeof(HostStartTests).Assembly.Location);
            // The local application-data folder of the host and the selector (Mono takes it from XDG_DATA_HOME).
            string data = Path.Combine(Path.GetTempPath(), "noah4-host-" + Guid.NewGuid().ToString("N"));
            string file = Path.Combine(data, "Zenrovio Laboratories", "InspireOS", "RemoteFitting.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(file));

            // The running copy: a host that mono runs stops at the WPF start, and another process does not find it by its
            // name, so a process of the host's name stands for it.
            string running = Path.Combine(data, "Zenrovio.Inspire.Host.Noah4Host");
            File.Copy("/bin/sleep", running);
            Process.Start("chmod", "+x \"" + running + "\"").WaitForExit();
            using (Noah4HostLock.Take())
            using (Process runningCopy = Process.Start(running, "120"))
            {
                try
                {
                    var start = new ProcessStartInfo("mono", "Zenrovio.Inspire.Host.Noah4Host.exe \"" + link + "\"") { UseShellExecute = false, WorkingDirectory = folder };
                    start.EnvironmentVariables["MONO_IOMAP"] = "all";
                    start.EnvironmentVariables["XDG_DATA_HOME"] = data;
                    using (Process host = Process.Start(start))
                    {
                        Assert.True(host.WaitForExit(60000));
                        Assert.Equal(0, host.ExitCode);
                    }

                    // The selector that the host started leaves the link where the running copy takes it.
                    for (int i = 0; i < 300 && !(File.Exists(file) && File.ReadAllText(file).Length > 0); i++)
                    {
                        Thread.Sleep(100);
                    }
                    Assert.Equal(link, File.ReadAllText(file));
                }
                finally
                {
                    runningCopy.Kill();
                    runningCopy.WaitForExit();
                    Directory.Delete(data, true);
                }
            }
        }
    }
}
