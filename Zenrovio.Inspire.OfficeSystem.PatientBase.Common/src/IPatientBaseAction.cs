using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// One stored record of a patient (an audiogram, a fitting...), made by a module within a session.
    /// </summary>
    public interface IPatientBaseAction
    {
        Guid PatientId { get; }

        /// <summary>
        /// Time stamp of the session the action belongs to.
        /// </summary>
        DateTime ActionGroup { get; set; }

        DateTime CreateDate { get; }

        IPatientBaseDataType DataType { get; set; }

        string Description { get; set; }

        DateTime LastModifiedDate { get; }

        IPatientBaseModule Module { get; }

        int ModuleId { get; }

        string PersistenceID { get; }

        string Side { get; set; }

        string UserInitials { get; }

        byte[] GetPrivateData();

        byte[] GetPublicData();

        void SetPrivateData(byte[] data);

        void SetPublicData(byte[] data);

        void Save();

        void Delete();
    }
}
