using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// A stored action as a NOAH style module sees it; IsSet is false for a wrapper around no action.
    /// </summary>
    public interface IAction
    {
        DateTime ActionGroup { get; set; }

        DateTime CreateDate { get; }

        IDataType DataType { get; set; }

        string Description { get; set; }

        DateTime LastModifiedDate { get; }

        IModule Module { get; }

        int ModuleId { get; }

        string PersistenceID { get; }

        string UserInitials { get; }

        IAction ConvertData(short convertToFormat);

        byte[] GetPrivateData();

        byte[] GetPublicData();

        void SetPrivateData(byte[] data);

        void SetPublicData(byte[] data);

        void Delete();

        bool IsSet();
    }
}
