/*
 * A Windows service that starts two hosts and tears both down on stop. On start it opens a WCF
 * ServiceHost for PatientBaseSyncService, then a gRPC server that carries the sync, config and
 * security services. The gRPC sync implementation is kept in a field because it owns a disposable
 * service instance. OnStop must release that instance only after the server has finished.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceProcess;
using System.Configuration;
using Grpc.Core;
using Zenrovio.PatientBase.Sync.Service.Interface;
using Zenrovio.PatientBase.Sync.Diagnostics;
using Zenrovio.PatientBase.Sync.Service;

namespace Zenrovio.PatientBase.Sync.Service.Host
{
    public class SyncServiceHost : ServiceBase
    {
        private ServiceHost _serviceHost;
        private Server _gRpcServer;
        private PatientBaseSyncServiceGrpcImpl _grpcSyncService;

        public SyncServiceHost()
        {
            // The service name comes from the serviceName app setting, not from the installer's
            // constant.
            var serviceName = ConfigurationManager.AppSettings["serviceName"];
            ServiceName = serviceName;
        }


        protected override void OnStart(string[] args)
        {
            // A host left over from an earlier start is closed before a new one replaces it.
            if (_serviceHost != null)
            {
                _serviceHost.Close();
            }

            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, "Sync service starting.");

            _serviceHost = new ServiceHost(typeof(PatientBaseSyncService));
            _serviceHost.Open();

            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, "Sync service started.");

            _grpcSyncService = new PatientBaseSyncServiceGrpcImpl();

            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, "Constructed Sync Service (gRPC).");

            var grpcConfigService = new PatientBaseConfigServiceGrpcImpl();

            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, "Constructed Config Service (gRPC).");

            var grpcSecurityService = new PatientBaseSecurityServiceGrpcImpl();

            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, "Constructed Security Service (gRPC).");

            // Every bound service is served on each of the three localhost ports, so a client on
            // any of 62578, 62579 or 62580 can call all three services.
            _gRpcServer = new Server
            {
                Services = {
                    PatientBaseSyncServiceGrpc.BindService(_grpcSyncService),
                    PatientBaseConfigServiceGrpc.BindService(grpcConfigService),
                    PatientBaseSecurityServiceGrpc.BindService(grpcSecurityService)
                },
                Ports = { 
                    new ServerPort("localhost", 62579, ServerCredentials.Insecure),

                    new ServerPort("localhost", 62578, ServerCredentials.Insecure),

                    new ServerPort("localhost", 62580, ServerCredentials.Insecure)              
                }
            };

            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, "gRPC services starting.");

            _gRpcServer.Start();

            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, "gRPC services started.");
        }

        protected override void OnStop()
        {
            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, "Sync service stopping.");

            if (_serviceHost != null)
            {
                _serviceHost.Close();
                _serviceHost = null;
            }

            if (_gRpcServer != null)
            {
                try
                {
                    // ShutdownAsync lets calls already in progress finish before it releases
                    // resources. Waiting on it here means no gRPC call is still using
                    // _grpcSyncService when it is disposed below. A failure is logged rather than
                    // rethrown, so the rest of the stop still runs.
                    _gRpcServer.ShutdownAsync().GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    SyncServiceTrace.Instance.TraceEvent(TraceEventType.Error, $"Exception shutting down the grpc service {ex.Message}.");
                }
            }

            // Disposing the sync implementation also disposes the PatientBaseSyncService it
            // created lazily, if any call ever created one.
            _grpcSyncService?.Dispose();

            _gRpcServer = null;

            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, "Sync service stopped.");
        }
    }
}
