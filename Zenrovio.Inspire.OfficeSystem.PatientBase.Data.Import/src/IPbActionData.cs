/*
 * Action read for import, carrying the source client id, machine and client ids and a flag
 * recording a null extended format.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
    public interface IPbActionData : IPbDataItem, IActionData
    {
        Guid MachineId { get; set; }
        Guid OriginalClientId { get; set; }
        bool DataTypeFormatExtWasNull { get; set; }
        string SourceClientId { get; set; }
    }
}
