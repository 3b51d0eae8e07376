// Stand-in for the ProHear.NET host program's practice database as its proxy hands it to a module, which no registry
// serves: it answers from the user, client and session its user chose and keeps the sessions, actions and user setups
// a module adds. Its objects stay with the host; a plug-in in another process calls them over the host's IPC channel.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.ModuleInterfaces
{
    /// <summary>
    /// The host's proxy to its practice database. The host's user logs in, chooses a client and may open one of
    /// the client's sessions; a module reads these anew at each call.
    /// </summary>
    public class OfficeSystemProxy : MarshalByRefObject, IOfficeSystemProxy
    {
        private readonly Dictionary<Tuple<int, int>, byte[]> _userSetups = new Dictionary<Tuple<int, int>, byte[]>();

        /// <summary>
        /// The chosen client; null when none is chosen.
        /// </summary>
        public Client CurrentClient { get; set; }

        /// <summary>
        /// The open session of the chosen client; null when none is open.
        /// </summary>
        public Session CurrentSession { get; set; }

        /// <summary>
        /// The logged-in user; null when nobody is.
        /// </summary>
        public User CurrentUser { get; set; }

        IClient IOfficeSystemProxy.CurrentClient
        {
            get { return CurrentClient; }
        }

        ISession IOfficeSystemProxy.CurrentSession
        {
            get { return CurrentSession; }
        }

        IUser IOfficeSystemProxy.CurrentUser
        {
            get { return CurrentUser; }
        }

        /// <summary>
        /// The logged-in user's ID; -1 when nobody is logged in.
        /// </summary>
        public int CurrentUserID
        {
            get { return CurrentUser == null ? -1 : CurrentUser.ID; }
        }

        public bool ModuleStarted { get; set; }

        /// <summary>
        /// The setup stored for the user and module; null when none is stored.
        /// </summary>
        public void GetUserSetup(int userID, int moduleID, ref byte[] setup)
        {
            byte[] stored;
            setup = _userSetups.TryGetValue(Tuple.Create(userID, moduleID), out stored) ? (byte[])stored.Clone() : null;
        }

        public void PutUserSetup(int userID, int moduleID, byte[] setup)
        {
            _userSetups[Tuple.Create(userID, moduleID)] = setup == null ? null : (byte[])setup.Clone();
        }
    }

    public class User : MarshalByRefObject, IUser
    {
        public User(int id, string name, string initials)
        {
            ID = id;
            Name = name;
            Initials = initials;
        }

        public int ID { get; }

        public string Name { get; }

        public string Initials { get; }
    }

    /// <summary>
    /// A client of the practice database with the client's sessions. Rolling back a transaction drops the
    /// sessions and actions added since it began.
    /// </summary>
    public class Client : MarshalByRefObject, IClient
    {
        private List<Session> _sessionsAtBegin;
        private Dictionary<Session, List<Action>> _actionsAtBegin;

        public Client(string lastName, string firstName, DateTime birthDate)
        {
            LastName = lastName;
            FirstName = firstName;
            BirthDate = birthDate;
            Sessions = new Sessions();
        }

        public string LastName { get; }

        public string FirstName { get; }

        public DateTime BirthDate { get; }

        public Sessions Sessions { get; }

        ISessions IClient.Sessions
        {
            get { return Sessions; }
        }

        public void BeginTransaction()
        {
            _sessionsAtBegin = Sessions.Items.ToList();
            _actionsAtBegin = Sessions.Items.ToDictionary(s => s, s => s.Actions.Items.ToList());
        }

        public void CommitTransaction()
        {
            _sessionsAtBegin = null;
            _actionsAtBegin = null;
        }

        public void RollbackTransaction()
        {
            if (_sessionsAtBegin == null)
            {
                return;
            }
            Sessions.Items.Clear();
            Sessions.Items.AddRange(_sessionsAtBegin);
            foreach (KeyValuePair<Session, List<Action>> sessionActions in _actionsAtBegin)
            {
                sessionActions.Key.Actions.Items.Clear();
                sessionActions.Key.Actions.Items.AddRange(sessionActions.Value);
            }
            CommitTransaction();
        }
    }

    /// <summary>
    /// A client's sessions in the order they were created.
    /// </summary>
    public class Sessions : MarshalByRefObject, ISessions
    {
        private int _lastSessionID;

        internal List<Session> Items { get; } = new List<Session>();

        public int Count
        {
            get { return Items.Count; }
        }

        /// <summary>
        /// Creates a session, dated now, and adds it.
        /// </summary>
        public ISession NewItem
        {
            get
            {
                Session session = new Session(++_lastSessionID, DateTime.Now);
                Items.Add(session);
                return session;
            }
        }

        public ISession Item(int index)
        {
            return Items[index];
        }

        /// <summary>
        /// The session of the ID; null when the client has none.
        /// </summary>
        public ISession GetItemByNoahID(int sessionID)
        {
            return Items.FirstOrDefault(s => s.ID == sessionID);
        }

        /// <summary>
        /// Of the actions holding an audiogram (NOAH data type 1), the one created last; null when there is none.
        /// </summary>
        public IAction GetMostRecentlyCreatedAudiogramAction()
        {
            return Items.SelectMany(s => s.Actions.Items).Where(a => a.DataTypeCode == 1).OrderBy(a => a.CreateDate).LastOrDefault();
        }
    }

    public class Session : MarshalByRefObject, ISession
    {
        public Session(int id, DateTime createDate)
        {
            ID = id;
            CreateDate = createDate;
            Actions = new Actions(this);
        }

        public int ID { get; }

        public DateTime CreateDate { get; }

        public Actions Actions { get; }

        IActions ISession.Actions
        {
            get { return Actions; }
        }
    }

    /// <summary>
    /// A session's actions in the order they were created.
    /// </summary>
    public class Actions : MarshalByRefObject, IActions
    {
        private readonly Session _session;
        private int _lastActionID;

        internal Actions(Session session)
        {
            _session = session;
        }

        internal List<Action> Items { get; } = new List<Action>();

        public int Count
        {
            get { return Items.Count; }
        }

        /// <summary>
        /// Creates an action of the session, dated now, and adds it.
        /// </summary>
        public IAction NewItem
        {
            get
            {
                DateTime now = DateTime.Now;
                Action action = new Action { ID = ++_lastActionID, SessionID = _session.ID, CreateDate = now, LastModifiedDate = now };
                Items.Add(action);
                return action;
            }
        }

        public IAction Item(int index)
        {
            return Items[index];
        }

        public void Remove(int index)
        {
            Items.RemoveAt(index);
        }
    }

    /// <summary>
    /// An action of a session. Its data is handed over and stored as copies, as it crosses the host's IPC
    /// channel.
    /// </summary>
    public class Action : MarshalByRefObject, IAction
    {
        private byte[] _publicData;
        private byte[] _privateData;

        public int ID { get; internal set; }

        public int SessionID { get; internal set; }

        public int ModuleID { get; set; }

        public int ManufacturerCode { get; set; }

        public int UserID { get; set; }

        public string UserInitials { get; set; }

        public short DataTypeCode { get; set; }

        public short DataFmtStd { get; set; }

        public int DataFmtPrivate { get; set; }

        public DateTime ActionGroup { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime LastModifiedDate { get; set; }

        public string Description { get; set; }

        public byte[] PublicData
        {
            get { return Copy(_publicData); }
            set { _publicData = Copy(value); }
        }

        public byte[] PrivateData
        {
            get { return Copy(_privateData); }
            set { _privateData = Copy(value); }
        }

        private static byte[] Copy(byte[] data)
        {
            return data == null ? null : (byte[])data.Clone();
        }
    }
}
