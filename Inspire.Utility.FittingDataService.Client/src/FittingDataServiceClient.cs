/*
 * Provides a WCF client proxy for the fitting data service. The caller supplies a ServiceEndpoint,
 * for example one built by EndpointFactory, and each call is passed unchanged to the remote
 * operation through the base class channel.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace Inspire.Utility.FittingDataService.Client
{
    public class FittingDataServiceClient : ClientBase<IFittingDataService>
    {
        public FittingDataServiceClient(ServiceEndpoint endpoint)
            : base(endpoint)
        {
        }

        public string GetDeviceSerialization(
            Int32 productFamily,
            string style,
            Int32 output,
            Int32 gain,
            Int32 circuitFeaturePackageId,
            string side = "Left",
            string fitDepth = "Aperture"
            )
        {
            // Nothing is caught here, so a declared ArgumentException fault reaches the caller as
            // a FaultException.
            return Channel.GetDeviceSerialization(
                productFamily,
                style,
                output,
                gain,
                circuitFeaturePackageId,
                side,
                fitDepth
                );
        }
    }
}
