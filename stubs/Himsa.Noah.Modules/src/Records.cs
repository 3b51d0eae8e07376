// Stand-in for HIMSA's NOAH 4 module SDK, which no registry serves: the patient, session, action and module records that the NOAH 4 host (NoahHost) holds and a module reads and adds to.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Himsa.Noah.Modules
{
    public enum FastViewDataFormat
    {
        Unknown,
        Pdf,
        Rtf,
        Jpg
    }

    public class DataType
    {
        public short Code { get; set; }

        public short Format { get; set; }

        public short FormatExt { get; set; }
    }

    /// <summary>
    /// A preview of an action's data that the host can show without the module.
    /// </summary>
    public class FastView
    {
        private byte[] _data;

        public FastView()
        {
            CreateDate = DateTime.Now;
            LastModifiedDate = CreateDate;
        }

        public byte[] Data
        {
            get { return _data; }
            set
            {
                _data = value;
                LastModifiedDate = DateTime.Now;
                Version++;
            }
        }

        public FastViewDataFormat Format { get; set; }

        public DateTime CreateDate { get; }

        public DateTime LastModifiedDate { get; private set; }

        public int Version { get; private set; }
    }

    /// <summary>
    /// One record of a session: a data type with its public and private data.
    /// </summary>
    public class Action
    {
        private byte[] _privateData;
        private byte[] _publicData;
        private FastView _fastView;

        public Action()
        {
            CreateDate = DateTime.Now;
            LastModifiedDate = CreateDate;
        }

        public DateTime ActionGroup { get; set; }

        public DateTime CreateDate { get; }

        public DataType DataType { get; set; }

        public string Description { get; set; }

        public int Id { get; internal set; }

        public DateTime LastModifiedDate { get; private set; }

        public Module Module { get; internal set; }

        public int ModuleId { get; internal set; }

        public Actions Parent { get; internal set; }

        public string UserInitials { get; internal set; }

        /// <summary>
        /// An action already in the format is returned as a copy; the host converts to no other format.
        /// </summary>
        public Action ConvertData(short convertToFormat)
        {
            if (DataType == null || DataType.Format != convertToFormat)
            {
                throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "NOAH has no conversion to format {0}.", convertToFormat));
            }
            Action converted = new Action
            {
                ActionGroup = ActionGroup,
                DataType = new DataType { Code = DataType.Code, Format = DataType.Format, FormatExt = DataType.FormatExt },
                Description = Description,
                Module = Module,
                ModuleId = ModuleId,
                UserInitials = UserInitials
            };
            converted.SetPrivateData(_privateData);
            converted.SetPublicData(_publicData);
            return converted;
        }

        public byte[] GetPrivateData()
        {
            return _privateData;
        }

        public void SetPrivateData(byte[] data)
        {
            _privateData = data;
            LastModifiedDate = DateTime.Now;
        }

        public byte[] GetPublicData()
        {
            return _publicData;
        }

        public void SetPublicData(byte[] data)
        {
            _publicData = data;
            LastModifiedDate = DateTime.Now;
        }

        public FastView GetFastView()
        {
            return _fastView;
        }

        public void SetFastView(FastView fastView)
        {
            _fastView = fastView;
            LastModifiedDate = DateTime.Now;
        }
    }

    /// <summary>
    /// The actions of a session, in the order they were added; the host records each under the connected
    /// module and the logged-in user.
    /// </summary>
    public class Actions
    {
        private readonly List<Action> _items = new List<Action>();
        private int _lastId;

        public int Count
        {
            get { return _items.Count; }
        }

        public object this[int index]
        {
            get { return _items[index]; }
        }

        public void Add(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            action.Id = ++_lastId;
            action.Parent = this;
            action.Module = NoahHost.ConnectedModule;
            action.ModuleId = action.Module == null ? 0 : action.Module.ModuleId;
            action.UserInitials = NoahHost.CurrentUser == null ? null : NoahHost.CurrentUser.Initials;
            _items.Add(action);
        }

        /// <summary>
        /// Removes the action with the given id; an unknown id changes nothing.
        /// </summary>
        public void Remove(int actionId)
        {
            _items.RemoveAll(a => a.Id == actionId);
        }
    }

    public class Session
    {
        public Session()
        {
            Actions = new Actions();
            CreateDate = DateTime.Now;
        }

        public Actions Actions { get; }

        public DateTime CreateDate { get; }
    }

    public class Sessions
    {
        private readonly List<Session> _items = new List<Session>();

        public int Count
        {
            get { return _items.Count; }
        }

        public Session this[int index]
        {
            get { return _items[index]; }
        }

        internal void Add(Session session)
        {
            _items.Add(session);
        }
    }

    public class Patient
    {
        private byte[] _setupData;

        public Patient()
        {
            Sessions = new Sessions();
            CreateDate = DateTime.Now;
        }

        public DateTime BirthDate { get; internal set; }

        public DateTime CreateDate { get; }

        public string FirstName { get; internal set; }

        public string LastName { get; internal set; }

        public short Gender { get; internal set; }

        public string Email { get; internal set; }

        public Sessions Sessions { get; }

        internal int Id { get; set; }

        internal string Identification { get; set; }

        public byte[] GetSetupData()
        {
            return _setupData;
        }

        public void SetSetupData(byte[] data)
        {
            _setupData = data;
        }
    }

    public class PatientSetup
    {
        public int ID { get; internal set; }

        public DateTime CreateDate { get; internal set; }

        public int PatientId { get; internal set; }

        public int ModuleId { get; internal set; }

        public byte[] Setup { get; internal set; }
    }

    public class User
    {
        private byte[] _setupData;

        public string Name { get; internal set; }

        internal string Initials { get; set; }

        public byte[] GetSetupData()
        {
            return _setupData;
        }

        public void SetSetupData(byte[] data)
        {
            _setupData = data;
        }
    }

    public class Protocol
    {
        public short Number { get; internal set; }
    }

    /// <summary>
    /// A module registered with the host.
    /// </summary>
    public class Module
    {
        public Module()
        {
            Protocols = new List<Protocol>();
        }

        public int ModuleId { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        public string IMCServer { get; internal set; }

        internal int ManufacturerId { get; set; }

        public List<Protocol> Protocols { get; }

        /// <summary>
        /// The host would start the module's IMC server, a measurement module's program, and call the
        /// client back; it starts none, so the launch fails.
        /// </summary>
        public void LaunchIMCModule(Himsa.Noah.IMC.IIMCClient imcClient)
        {
            if (imcClient == null)
            {
                throw new ArgumentNullException(nameof(imcClient));
            }
            throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "NOAH cannot start the IMC server '{0}' of module {1}.", IMCServer, ModuleId));
        }
    }
}

namespace Himsa.Noah.IMC
{
    /// <summary>
    /// The IMC client the host calls back when the measurement module's server is ready.
    /// </summary>
    public interface IIMCClient
    {
        void ServerReady(ref object IIMCServer);

        void DataReady(object data);
    }

    /// <summary>
    /// A measurement module's IMC server.
    /// </summary>
    public interface IIMCServerEx
    {
        void CommandEx(int commandID, int info, ref object data, ref int result);

        void Stop();
    }
}
