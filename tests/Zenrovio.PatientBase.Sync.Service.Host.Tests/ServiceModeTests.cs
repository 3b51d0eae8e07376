/*
 * Starts the built sync host in a separate mono-service process and checks that it answers over
 * both gRPC and WCF and then stops cleanly. The WCF endpoint address comes from the host's own
 * exe.config, and the three gRPC ports come from shared constants. The test waits for all three
 * channels to connect while checking that the process is still alive, makes one call on each
 * protocol, sends a termination signal and expects exit code 0. The finally block shuts the
 * channels, kills a host that is still running and deletes its lock file.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using Grpc.Core;
using Zenrovio.PatientBase.Sync.Contract;
using Zenrovio.PatientBase.Sync.Service.gRPC;
using Zenrovio.PatientBase.Sync.Service.Interface;
using Xunit;

namespace Zenrovio.PatientBase.Sync.Service.Host.Tests
{
    /// <summary>
    /// Runs the built host in service mode under mono-service with its own exe.config, as the README starts it.
    /// </summary>
    public class ServiceModeTests
    {
        [Fact]
        public void HostStartsUnderMonoServiceAndAnswersOnItsEndpointAndPorts()
        {
            string exe = typeof(SyncServiceHost).Assembly.Location;
            var services = ServiceModelSectionGroup.GetSectionGroup(ConfigurationManager.OpenExeConfiguration(exe)).Services;
            // The first endpoint of the sync service, found by its full type name in the exe's own
            // config, gives the address the WCF client calls.
            var endpoint = services.Services[typeof(PatientBaseSyncService).FullName].Endpoints[0];
            // A unique lock file per run keeps this host from colliding with a lock that another
            // instance holds.
            string lockFile = Path.Combine(Path.GetTempPath(), "sync-host-" + Guid.NewGuid().ToString("N") + ".lock");
            // --no-daemon keeps the service in the foreground, so this Process object follows its
            // real exit.
            var info = new ProcessStartInfo("mono-service", "--no-daemon -l:" + lockFile + " \"" + exe + "\"") { UseShellExecute = false };
            // MONO_IOMAP=all makes Mono ignore case and path separator differences in file paths.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var host = Process.Start(info))
            {
                var channels = new[]
                {
                    new Channel(PatientBaseSyncServiceConstants.HostName, PatientBaseSyncServiceConstants.ConfigServicePort, ChannelCredentials.Insecure),
                    new Channel(PatientBaseSyncServiceConstants.HostName, PatientBaseSyncServiceConstants.SyncServicePort, ChannelCredentials.Insecure),
                    new Channel(PatientBaseSyncServiceConstants.HostName, PatientBaseSyncServiceConstants.SecurityServicePort, ChannelCredentials.Insecure)
                };
                try
                {
                    // OnStart opens the WCF host first, then the gRPC server on its three ports.
                    foreach (var channel in channels)
                    {
                        // Each connect has a 60-second deadline and is polled every 100 ms, so a
                        // host that dies early fails the test at once and not after the deadline.
                        var connected = channel.ConnectAsync(DateTime.UtcNow.AddSeconds(60));
                        while (!connected.Wait(100))
                        {
                            Assert.False(host.HasExited, "the service did not start");
                        }
                    }
                    var config = new PatientBaseConfigServiceGrpc.PatientBaseConfigServiceGrpcClient(channels[0]);
                    string stripped = config.StripPasswordFromConnectionString(
                        new StringParam { StrVal = "Server=db1;Database=PB;User ID=sync;Password=secret" }).Result;
                    // The password value comes back masked, while the rest of the connection
                    // string is kept.
                    Assert.Contains("Password=**********", stripped);

                    var factory = new ChannelFactory<IPatientBaseSync>(new BasicHttpBinding(), new EndpointAddress(endpoint.Address));
                    // Ping on a fresh channel throws if nothing answers at the configured address.
                    factory.CreateChannel().Ping();
                    factory.Close();

                    // kill sends SIGTERM by default, and exit code 0 shows that the service's stop
                    // ran without error.
                    Process.Start("kill", host.Id.ToString()).WaitForExit();
                    Assert.True(host.WaitForExit(30000));
                    Assert.Equal(0, host.ExitCode);
                }
                finally
                {
                    foreach (var channel in channels)
                    {
                        // Shutting every channel even after a failed assertion keeps gRPC's
                        // background threads from outliving the test.
                        channel.ShutdownAsync().Wait();
                    }
                    if (!host.HasExited)
                    {
                        host.Kill();
                    }
                    File.Delete(lockFile);
                }
            }
        }
    }
}
