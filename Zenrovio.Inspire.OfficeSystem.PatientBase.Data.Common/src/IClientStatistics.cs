/*
 * Three client counts, the result type of IPatientBaseClientManagement.GetClientStatistics.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    public interface IClientStatistics
    {
        int TotalClientsCount { get; set; }

        int TotalActiveClientsCount { get; set; }

        int ActiveClientsImportedFromPh { get; set; }
    }
}
