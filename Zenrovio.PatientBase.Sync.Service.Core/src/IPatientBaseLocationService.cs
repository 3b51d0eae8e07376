using System.ServiceModel;

namespace Zenrovio.PatientBase.Sync.Service
{
    /// <summary>
    /// The Location Service contract: where a company's cloud database is.
    /// </summary>
    [ServiceContract]
    public interface IPatientBaseLocationService
    {
        [OperationContract]
        [FaultContract(typeof(LocationServiceFault))]
        PbLocationData GetDatabaseLocation(string environment, string companyId);
    }
}
