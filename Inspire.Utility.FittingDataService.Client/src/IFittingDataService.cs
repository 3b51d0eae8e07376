/*
 * Declares the WCF contract with one operation that returns a device serialization string. An
 * ArgumentException raised by the service is declared as a fault it may return.
 */
using System;
using System.ServiceModel;

namespace Inspire.Utility.FittingDataService.Client
{
    [ServiceContract]
    public interface IFittingDataService
    {
        [FaultContract(typeof(ArgumentException))]
        [OperationContract]
        string GetDeviceSerialization(
            Int32 productFamily,
            string style,
            Int32 output,
            Int32 gain,
            Int32 circuitFeaturePackageId,
            string side = "Left",
            string fitDepth = "Aperture"
            );
    }
}
