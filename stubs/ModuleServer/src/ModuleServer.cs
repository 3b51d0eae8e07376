// Stand-in for the NOAH 3 host's ModuleServer COM type library, which no registry serves: no NOAH 3 host runs here,
// so attaching to its module server fails (and there is no client, session or user); a new action is an in-memory
// record that belongs to no session.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ModuleServer
{
    public delegate void SafeToCloseEventHandler(ref short result, ref short userInformed);

    public delegate void ActionEventHandler(int sessionIndex, int actionIndex);

    public delegate void SessionEventHandler(int sessionIndex);

    [CoClass(typeof(ModuleServerClass))]
    public interface ModuleServer
    {
        Client CurrentClient { get; }
        Session CurrentSession { get; }
        User CurrentUser { get; }
        void Close();
        event SafeToCloseEventHandler SafeToClose;
        event ActionEventHandler ActionAdded;
        event ActionEventHandler ActionRemoved;
        event ActionEventHandler ActionUpdated;
        event SessionEventHandler SessionRemoved;
    }

    /// <summary>
    /// The running NOAH 3 host's module server. No NOAH 3 host runs here, so attaching to it fails
    /// as an unregistered COM server does.
    /// </summary>
    public class ModuleServerClass : ModuleServer
    {
        // REGDB_E_CLASSNOTREG: the NOAH 3 module server is not registered.
        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        public ModuleServerClass()
        {
            throw new COMException("No NOAH 3 host is running: the NOAH 3 module server is not registered.", REGDB_E_CLASSNOTREG);
        }

        public Client CurrentClient { get { return null; } }
        public Session CurrentSession { get { return null; } }
        public User CurrentUser { get { return null; } }
        public void Close() { }
        public event SafeToCloseEventHandler SafeToClose;
        public event ActionEventHandler ActionAdded;
        public event ActionEventHandler ActionRemoved;
        public event ActionEventHandler ActionUpdated;
        public event SessionEventHandler SessionRemoved;
    }

    public interface Client
    {
        string LastName { get; }
        string FirstName { get; }
        DateTime BirthDate { get; }
        short Gender { get; }
        DateTime CreateDate { get; }
        Sessions Sessions { get; }
    }

    public interface Sessions
    {
        int Count { get; }
        Session this[int index] { get; }
    }

    public interface Session
    {
        int ID { get; }
        DateTime CreateDate { get; }
        Actions Actions { get; }
    }

    public interface Actions
    {
        int Count { get; }
        Action this[int index] { get; }
        object Parent { get; }
        void Add(Action action);
        void Remove(int index);
    }

    public interface UnBoundActions
    {
        object Parent { get; }
        void Remove(int index);
    }

    public interface User
    {
        string Name { get; }
        object Setup { get; set; }
    }

    public interface Module
    {
        string CLSID { get; }
    }

    public interface DataType
    {
        short Code { get; set; }
        short Format { get; set; }
    }

    public interface ReferencedActions
    {
        object this[int index] { get; }
        void Add(object action);
    }

    public interface UnBoundAction
    {
        int ID { get; }
        int Index { get; }
        int ModuleID { get; }
        Module Module { get; }
        UnBoundActions Parent { get; }
        DataType DataType { get; }
        ReferencedActions ReferencedActions { get; }
        DateTime ActionGroup { get; set; }
        object PrivateData { get; set; }
        object PublicData { get; set; }
        DateTime CreateDate { get; set; }
        DateTime LastModifiedDate { get; set; }
        string Description { get; set; }
        string UserInitials { get; }
    }

    [CoClass(typeof(ActionClass))]
    public interface Action
    {
        int ID { get; }
        int Index { get; }
        int ModuleID { get; }
        Actions Parent { get; }
        DataType DataType { get; }
        ReferencedActions ReferencedActions { get; }
        DateTime ActionGroup { get; set; }
        object PrivateData { get; set; }
        object PublicData { get; set; }
        DateTime CreateDate { get; set; }
        DateTime LastModifiedDate { get; set; }
        string Description { get; set; }
        string UserInitials { get; }
    }

    /// <summary>
    /// A new action that is not yet stored in a session: no parent, no index, no ID, no user's initials,
    /// and no data until data is set (empty data reads as DBNull, as from the host's database).
    /// </summary>
    public class ActionClass : Action
    {
        private readonly DataTypeClass _dataType = new DataTypeClass();
        private readonly ReferencedActionList _referencedActions = new ReferencedActionList();

        public ActionClass()
        {
            PrivateData = DBNull.Value;
            PublicData = DBNull.Value;
            Description = string.Empty;
        }

        public int ID { get { return 0; } }
        public int Index { get { return 0; } }
        public int ModuleID { get { return 0; } }
        public Actions Parent { get { return null; } }
        public DataType DataType { get { return _dataType; } }
        public ReferencedActions ReferencedActions { get { return _referencedActions; } }
        public DateTime ActionGroup { get; set; }
        public object PrivateData { get; set; }
        public object PublicData { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public string Description { get; set; }
        public string UserInitials { get { return string.Empty; } }

        private class DataTypeClass : DataType
        {
            public short Code { get; set; }
            public short Format { get; set; }
        }

        // The host's collection is 1-based.
        private class ReferencedActionList : ReferencedActions
        {
            private readonly List<object> _actions = new List<object>();

            public object this[int index] { get { return _actions[index - 1]; } }

            public void Add(object action)
            {
                _actions.Add(action);
            }
        }
    }
}
