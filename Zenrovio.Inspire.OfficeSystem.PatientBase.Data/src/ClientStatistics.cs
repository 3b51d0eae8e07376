/*
 * Holds three client counts for reporting. Unlike the serialized data classes, it carries no
 * data-contract attributes.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data
{
    public class ClientStatistics : IClientStatistics
    {
        public int TotalClientsCount { get; set; }
        public int TotalActiveClientsCount { get; set; }
        public int ActiveClientsImportedFromPh { get; set; }
    }
}
