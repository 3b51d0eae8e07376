/*
 * Record of a user using a client on a given date.
 */
using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
    public interface IPbClientsRecent
    {
        Guid Id { get; set; }
        Guid ClientId { get; set; }
        Guid UserId { get; set; }
        DateTime UseDate { get; set; }
    }
}
