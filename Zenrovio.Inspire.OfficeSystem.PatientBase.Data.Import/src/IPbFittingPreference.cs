/*
 * Preference data kept as a string per user and module, with its own id.
 */
using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
    public interface IPbFittingPreference
    {
        Guid Id { get; set; }
        string ModuleId { get; set; }
        Guid UserId { get; set; }
        string PreferenceData { get; set; }
    }
}
