/*
 * Builds a WCF endpoint for the fitting data service contract. It uses a named-pipe binding and,
 * unless another address is passed, the local pipe address held in DefaultEndpointUri.
 */
using System.ServiceModel;
using System.ServiceModel.Description;

namespace Inspire.Utility.FittingDataService.Client
{
    public class EndpointFactory
    {
        public const string DefaultEndpointUri = "net.pipe://localhost/FittingDataService";

        public ServiceEndpoint CreateEndpoint(string endpointUri = DefaultEndpointUri)
        {
            ContractDescription contract = ContractDescription.GetContract(typeof(IFittingDataService));
            // Both size limits are set to int.MaxValue so that large replies are not rejected by
            // the binding's default size cap.
            NetNamedPipeBinding binding = new NetNamedPipeBinding()
            {
                MaxReceivedMessageSize = 2147483647, MaxBufferSize = 2147483647
            };
            EndpointAddress address = new EndpointAddress(endpointUri);
            return new ServiceEndpoint(contract, binding, address);
        }
    }
}
