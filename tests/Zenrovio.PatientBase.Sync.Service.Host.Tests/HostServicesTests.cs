using System;
using Grpc.Core;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Tests;
using Zenrovio.PatientBase.Sync.Service.gRPC;
using Zenrovio.PatientBase.Sync.Service.Interface;
using Xunit;

namespace Zenrovio.PatientBase.Sync.Service.Host.Tests
{
    public class HostServicesTests : IDisposable
    {
        // The host as the service control manager drives it: its own OnStart and OnStop, on the program's configuration.
        private sealed class Host : SyncServiceHost
        {
            public void Start() { OnStart(new string[0]); }
            public void Stop() { OnStop(); }
        }

        private readonly Host _host = new Host();
        private readonly Channel _channel = new Channel(PatientBaseSyncServiceConstants.HostName, PatientBaseSyncServiceConstants.SyncServicePort, ChannelCredentials.Insecure);

        public HostServicesTests()
        {
            PatientBaseSettingsFile.Ensure();

            _host.Start();
        }

        public void Dispose()
        {
            _channel.ShutdownAsync().Wait();
            _host.Stop();
        }

        [Fact]
        public void AServiceFailureReachesTheClientOfTheStartedHostAsAnRpcError()
        {
            var sync = new PatientBaseSyncServiceGrpc.PatientBaseSyncServiceGrpcClient(_channel);
            var request = new SyncParams
            {
                ConnectionString = "Server=127.0.0.1,1;Database=Local;User ID=sync;Password=x;Connect Timeout=2",
                CompanyIdGuid = Guid.NewGuid().ToString(),
                MachineIdGuid = Guid.NewGuid().ToString()
            };

            var ex = Assert.Throws<RpcException>(() => sync.DoInitialSync(request));
            Assert.Equal(StatusCode.Unknown, ex.StatusCode);
        }
    }
}
