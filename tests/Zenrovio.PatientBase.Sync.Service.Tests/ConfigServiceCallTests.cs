using System.Linq;
using System.Threading.Tasks;
using Grpc.Core;
using Zenrovio.PatientBase.Sync.Service.Interface;
using Xunit;

namespace Zenrovio.PatientBase.Sync.Service.Tests
{
    public class ConfigServiceCallTests
    {
        // Test-side service: answers two calls and leaves the rest to the generated base class.
        private class ConfigService : PatientBaseConfigServiceGrpc.PatientBaseConfigServiceGrpcBase
        {
            public override Task<IntReturn> GetSyncInterval(NoParams request, ServerCallContext context)
                => Task.FromResult(new IntReturn { Result = 15 });

            public override Task<GetDatabasesReturn> GetDatabases(NoParams request, ServerCallContext context)
            {
                var reply = new GetDatabasesReturn();
                reply.Values.Add(new DatabaseSettingsInfo { Name = "Main", DbLocation = "Local", Status = DbStatus.Active });
                reply.Values.Add(new DatabaseSettingsInfo { Name = "Old", DbLocation = "Cloud", Status = DbStatus.Inactive });
                return Task.FromResult(reply);
            }
        }

        [Fact]
        public void ClientCallsReachTheServiceOverLoopback()
        {
            var server = new Server
            {
                Services = { PatientBaseConfigServiceGrpc.BindService(new ConfigService()) },
                Ports = { new ServerPort("127.0.0.1", 0, ServerCredentials.Insecure) }
            };
            server.Start();
            var channel = new Channel("127.0.0.1", server.Ports.Single().BoundPort, ChannelCredentials.Insecure);
            try
            {
                var client = new PatientBaseConfigServiceGrpc.PatientBaseConfigServiceGrpcClient(channel);

                Assert.Equal(15, client.GetSyncInterval(new NoParams()).Result);
                var databases = client.GetDatabases(new NoParams()).Values;
                Assert.Equal(new[] { "Main", "Old" }, databases.Select(d => d.Name));
                Assert.Equal(DbStatus.Inactive, databases[1].Status);

                // A call the service does not override fails with the generated base class's status.
                var ex = Assert.Throws<RpcException>(() => client.GetActiveDatabaseName(new NoParams()));
                Assert.Equal(StatusCode.Unimplemented, ex.StatusCode);
            }
            finally
            {
                channel.ShutdownAsync().Wait();
                server.ShutdownAsync().Wait();
            }
        }
    }
}
