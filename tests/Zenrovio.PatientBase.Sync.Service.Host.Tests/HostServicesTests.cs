using System;
using System.IO;
using System.Linq;
using Grpc.Core;
using Zenrovio.PatientBase.Config;
using Zenrovio.PatientBase.Sync.Service.Interface;
using Xunit;

namespace Zenrovio.PatientBase.Sync.Service.Host.Tests
{
    public class HostServicesTests : IDisposable
    {
        private readonly PatientBaseSyncServiceGrpcImpl _syncService = new PatientBaseSyncServiceGrpcImpl();
        private readonly Server _server;
        private readonly Channel _channel;

        // The host's services as SyncServiceHost binds them, on a free loopback port instead of its fixed ones.
        public HostServicesTests()
        {
            string file = PatientBaseConfig.PatientBaseConfigFolder + @"\PatientBaseSettings.xml";
            try
            {
                Directory.CreateDirectory(PatientBaseConfig.PatientBaseConfigFolder);
                if (!File.Exists(file))
                    File.WriteAllText(file, "<?xml version=\"1.0\"?><PatientBaseSettings><Version>2</Version></PatientBaseSettings>");
            }
            catch (IOException) { } // another test run is writing the same file

            _server = new Server
            {
                Services =
                {
                    PatientBaseSyncServiceGrpc.BindService(_syncService),
                    PatientBaseConfigServiceGrpc.BindService(new PatientBaseConfigServiceGrpcImpl()),
                    PatientBaseSecurityServiceGrpc.BindService(new PatientBaseSecurityServiceGrpcImpl())
                },
                Ports = { new ServerPort("127.0.0.1", 0, ServerCredentials.Insecure) }
            };
            _server.Start();
            _channel = new Channel("127.0.0.1", _server.Ports.Single().BoundPort, ChannelCredentials.Insecure);
        }

        public void Dispose()
        {
            _channel.ShutdownAsync().Wait();
            _server.ShutdownAsync().Wait();
            _syncService.Dispose();
        }

        [Fact]
        public void ClientsReachTheHostedServices()
        {
            var config = new PatientBaseConfigServiceGrpc.PatientBaseConfigServiceGrpcClient(_channel);
            string stripped = config.StripPasswordFromConnectionString(
                new StringParam { StrVal = "Server=db1;Database=PB;User ID=sync;Password=secret" }).Result;
            Assert.DoesNotContain("secret", stripped);
            Assert.Contains("Password=**********", stripped);

            var sync = new PatientBaseSyncServiceGrpc.PatientBaseSyncServiceGrpcClient(_channel);
            Assert.NotNull(sync.Ping(new NoParams()));
        }

        [Fact]
        public void AServiceFailureReachesTheClientAsAnRpcError()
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
