using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// A user account of the patient database.
    /// </summary>
    public interface IPatientBaseUser
    {
        Guid Id { get; set; }

        string Username { get; set; }

        string FirstName { get; set; }

        string LastName { get; set; }

        PatientBaseRole Role { get; set; }

        bool EulaSigned { get; set; }

        bool Active { get; set; }
    }
}
