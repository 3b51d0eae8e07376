using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// A visit of a patient: the actions stored under one time stamp.
    /// </summary>
    public interface IPatientBaseSession
    {
        DateTime ActionGroup { get; }

        IEnumerable<IPatientBaseAction> Actions { get; }

        /// <summary>
        /// Marks the session changed, so its actions are read again.
        /// </summary>
        void MarkDirty();
    }
}
