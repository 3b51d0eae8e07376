/*
 * Client read for import, adding machine ids, merge state, flags recording which source values
 * were null, and the date of its latest action.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
    public interface IPbClient : IPbDataItem, IClient
    {
        bool MergedWithParent { get; set; }
        Guid MachineId { get; set; }
        Guid OriginalMachineId { get; set; }
        bool MergedWithParentWasNull { get; set; }
        bool UnlinkedWasNull { get; set; }
        bool BirthdateWasNull { get; set; }
        DateTime MostRecentActionDate { get; set; }
    }
}
