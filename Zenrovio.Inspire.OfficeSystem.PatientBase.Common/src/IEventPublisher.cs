using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// The notifications of the patient database as a NOAH style module receives them.
    /// </summary>
    public interface IEventPublisher
    {
        event EventHandler Notify;
    }
}
