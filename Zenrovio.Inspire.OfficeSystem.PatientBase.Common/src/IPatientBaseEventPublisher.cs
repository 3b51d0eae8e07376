using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// Tells connected modules about changes in the patient database.
    /// </summary>
    public interface IPatientBaseEventPublisher
    {
        event EventHandler Notify;
    }
}
