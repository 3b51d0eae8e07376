/*
 * Wraps a WCF ServiceHost around a given service object and exposes it at one endpoint built by
 * EndpointFactory, defaulting to a local named pipe. Callers construct it, call Open to start
 * listening, and call Close or Dispose to stop; Open returns early when the host is already
 * opening or open.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;
using Inspire.Utility.FittingDataService.Client;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace Inspire.Utility.FittingDataService
{
    public class FittingDataServiceHost : IDisposable
    {
        public ServiceEndpoint Endpoint { get; }

        private readonly ServiceHost _serviceHost;
        public FittingDataServiceHost(IFittingDataService serviceInstance, string endpointUri = null)
        {
            // Null, empty or whitespace-only URIs fall back to the local named-pipe address.
            if (string.IsNullOrWhiteSpace(endpointUri))
            {
                endpointUri = "net.pipe://localhost/FittingDataService";
            }

            var factory = new EndpointFactory();
            Endpoint = factory.CreateEndpoint(endpointUri);

            _serviceHost = new ServiceHost(serviceInstance);
            _serviceHost.AddServiceEndpoint(Endpoint);
        }


        public void Open()
        {
            if (_serviceHost.State == CommunicationState.Opening ||
                _serviceHost.State == CommunicationState.Opened)
            {
                return;
            }

            _serviceHost.Open();
        }

        public void Close()
        {
            _serviceHost.Close();
        }

        public void Dispose()
        {
            // The host is closed only if it is not already closed, so calling Dispose after Close
            // skips a second close before the host is disposed.
            if (_serviceHost.State != CommunicationState.Closed) _serviceHost.Close();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                ((IDisposable)_serviceHost).Dispose();
            }
        }
    }
}
