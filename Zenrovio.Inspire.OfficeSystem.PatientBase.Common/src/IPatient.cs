using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// The current patient as a NOAH style module sees it; IsSet is false when no patient is selected.
    /// </summary>
    public interface IPatient
    {
        DateTime BirthDate { get; }

        DateTime CreateDate { get; }

        string FirstName { get; }

        short Gender { get; }

        string LastName { get; }

        ISessions Sessions { get; }

        bool IsSet();
    }
}
