using System;
using System.Diagnostics;
using System.Globalization;
using System.ServiceModel;
using Zenrovio.PatientBase.Sync.Diagnostics;

namespace Zenrovio.PatientBase.Sync.Service
{
    /// <summary>
    /// This class will make a calls to the LocationService in order to get 
    /// database connection information based on the service instance
    /// </summary>
    public class LocationServiceClient : IPatientBaseLocationService
    {
        private readonly string _locationServiceUrl = string.Empty;

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="LocationServiceClient"/> class.
        /// </summary>
        /// <param name="locationServiceUrl">
        /// url of the location service which
        /// will return the connection information.
        /// </param>
        public LocationServiceClient(string locationServiceUrl)
        {
            _locationServiceUrl = locationServiceUrl;
        }

        /// <summary>
        /// returns a single <see cref="PbLocationData"/> assigned to the 
        /// passed in serviceInstance and company id.
        /// </summary>
        /// <param name="environment">
        /// The current service instance execution environment.
        /// </param>
        /// <param name="companyId">
        /// The company ID to find all assigned databases for.
        /// </param>
        /// <returns>
        /// A single PbLocationData object which holds encrypted or unencrypted 
        /// connection information.
        /// </returns>
        public PbLocationData GetDatabaseLocation(string environment, string companyId)
        {
            // A new proxy is created per call, so no channel state carries over between lookups.
            LocationServiceProxy proxy = new LocationServiceProxy(_locationServiceUrl);
            PbLocationData locationInfo = null;
            try
            {
                locationInfo = proxy.GetDatabaseLocation(environment, companyId);
                // Close is reached only after a successful call; every failure path below calls
                // Abort instead, because Close on a faulted channel would itself throw and hide
                // the original error.
                proxy.Close();
            }
            catch (TimeoutException ex)
            {
                // Each handler aborts the proxy before rethrowing so the channel is torn down even
                // though Close was never reached.
                proxy.Abort();
                throw new Exception("The service operation timed out.", ex);
            }
            catch (FaultException<LocationServiceFault> fe)
            {
                proxy.Abort();
                // The fault detail carries the failing operation name and message, which are
                // copied into the wrapped exception text.
                LocationServiceFault fault = fe.Detail;
                throw new Exception(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "A Location Service Fault occurred. Operation = {0}, Message = {1}",
                        fault.Operation,
                        fault.Message),
                    fe);
            }
            catch (FaultException f)
            {
                proxy.Abort();
                throw new Exception(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "An unknown service fault occurred. Message = {0}",
                        f.Message),
                    f);
            }
            catch (CommunicationException cex)
            {
                // Only communication errors are traced here with the full exception; the other
                // paths rely on the caller to record the wrapped exception.
                SyncServiceTrace.Instance.TraceEvent(
                    TraceEventType.Error,
                    1,
                    "Communication Error contacting Location service to get cloud connection string: {0}",
                    cex.ToString());
                proxy.Abort();
                throw new Exception(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "The was a problem communicating with the sync service. Message = {0}",
                        cex.Message),
                    cex);
            }
            catch (Exception e)
            {
                proxy.Abort();
                throw new Exception(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "An unknown problem occurred. Message = {0}",
                        e.Message),
                    e);
            }
            return locationInfo;
        }
    }

    /// <summary>
    /// This class implements the <see cref="IPatientBaseLocationService"/>
    /// interface and allows communication with a PatientBase Location Service.
    /// </summary>
    public class LocationServiceProxy : ClientBase<IPatientBaseLocationService>, IPatientBaseLocationService
    {
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="LocationServiceProxy"/> class.
        /// </summary>
        /// <param name="locationServiceUrl">
        /// The location service url.
        /// </param>
        public LocationServiceProxy(string locationServiceUrl)
        {
            // The endpoint address is replaced with the supplied URL while the binding and
            // contract still come from ClientBase's default configuration.
            Endpoint.Address = new EndpointAddress(locationServiceUrl);
        }

        /// <summary>
        ///  Gets a single <see cref="PbLocationData"/> for the given 
        /// company id and environment.
        /// </summary>
        /// <param name="environment">
        /// The service instance environment.
        /// </param>
        /// <param name="companyId">
        /// The company id of the database being looked for.
        /// </param>
        /// <returns>
        /// A single <see cref="PbLocationData"/> for the given company id and 
        /// environment.
        /// </returns>
        public PbLocationData GetDatabaseLocation(string environment, string companyId)
        {
            return Channel.GetDatabaseLocation(environment, companyId);
        }
    }
}
