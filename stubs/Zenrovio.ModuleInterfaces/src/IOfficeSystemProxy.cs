// Stand-in for the ProHear.NET host program's module interfaces, which no registry serves: the host hands a module
// its proxy to the practice database, which OfficeSystemProxy stands in for.
using System;

namespace Zenrovio.ModuleInterfaces
{
    public interface IOfficeSystemProxy
    {
        IClient CurrentClient { get; }
        ISession CurrentSession { get; }
        IUser CurrentUser { get; }
        int CurrentUserID { get; }
        bool ModuleStarted { get; set; }
        void GetUserSetup(int userID, int moduleID, ref byte[] setup);
        void PutUserSetup(int userID, int moduleID, byte[] setup);
    }

    public interface IUser
    {
        int ID { get; }
        string Name { get; }
        string Initials { get; }
    }

    public interface IClient
    {
        string LastName { get; }
        string FirstName { get; }
        DateTime BirthDate { get; }
        ISessions Sessions { get; }
        void BeginTransaction();
        void CommitTransaction();
        void RollbackTransaction();
    }

    public interface ISessions
    {
        int Count { get; }
        ISession NewItem { get; }
        ISession Item(int index);
        ISession GetItemByNoahID(int sessionID);
        IAction GetMostRecentlyCreatedAudiogramAction();
    }

    public interface ISession
    {
        int ID { get; }
        DateTime CreateDate { get; }
        IActions Actions { get; }
    }

    public interface IActions
    {
        int Count { get; }
        IAction NewItem { get; }
        IAction Item(int index);
        void Remove(int index);
    }

    public interface IAction
    {
        int ID { get; }
        int SessionID { get; }
        int ModuleID { get; set; }
        int ManufacturerCode { get; set; }
        int UserID { get; set; }
        string UserInitials { get; set; }
        short DataTypeCode { get; set; }
        short DataFmtStd { get; set; }
        int DataFmtPrivate { get; set; }
        DateTime ActionGroup { get; set; }
        DateTime CreateDate { get; set; }
        DateTime LastModifiedDate { get; set; }
        string Description { get; set; }
        byte[] PublicData { get; set; }
        byte[] PrivateData { get; set; }
    }
}
