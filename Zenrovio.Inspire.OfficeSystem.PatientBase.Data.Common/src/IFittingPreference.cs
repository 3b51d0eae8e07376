/*
 * A stored string blob for one user and module, read and saved by module id through
 * IPatientBaseUserManagement.
 */
using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    public interface IFittingPreference
    {
        Guid Id { get; set; }
        string ModuleId { get; set; }
        string BlobData { get; set; }

        Guid UserId { get; set; }
    }
}
