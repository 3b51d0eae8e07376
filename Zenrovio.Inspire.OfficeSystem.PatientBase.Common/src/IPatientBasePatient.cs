using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// A patient (client) of the patient database, as listed in the patient browser.
    /// </summary>
    public interface IPatientBasePatient
    {
        Guid ID { get; }

        string FirstName { get; }

        string LastName { get; }

        DateTime BirthDate { get; }

        DateTime CreateDate { get; }

        short Gender { get; }

        IList<IPatientBaseSession> Sessions { get; }

        IList<IPatientBaseSession> SessionHeaders { get; }

        Guid ParentId { get; }

        bool HasParent { get; }

        bool HasChildren { get; }

        IList<IPatientBasePatient> Children { get; }

        bool IsSelected { get; set; }

        bool ImportedFromPh { get; }
    }
}
