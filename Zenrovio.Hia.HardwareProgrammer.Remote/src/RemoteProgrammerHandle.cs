/*
 * Identifies one programmer at a remote location and keeps its description twice: in typed fields
 * and in the base handle's string Properties dictionary. The ProgrammerInfo constructor fills both
 * from a server record. A handle made with the default constructor starts with empty fields, and
 * each getter parses its Properties entry on first read and caches the result. Equality and
 * hashing use only ProgrammerId and LocationCode, so handles that differ in name or status still
 * compare equal.
 */
using System;
using Zenrovio.RemoteProgrammer.Protocol.Messages;

namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
    public class RemoteProgrammerHandle : ProgrammerHandle
    {
        private string _customName;
        private string _locationCode;
        private string _locationName;
        /// <summary>
        /// Guid.Empty here, null in the reference and nullable fields, and a zero status all mean
        /// "not loaded yet" to the lazy getters below.
        /// </summary>
        private Guid _programmerId = Guid.Empty;
        private bool? _isIWirelessProgrammer;
        private bool? _isIWirelessProgrammerDebug;
        private bool? _requiresPassword;
        private string _hostProgrammerType;
        private string _serialNumber;
        private Version _protocolVersion;
        private RemoteProgrammerStatus _status;
        
        public RemoteProgrammerHandle()
            : base(ProgrammerType.RemoteProgrammer)
        {
        }

        public RemoteProgrammerHandle(ProgrammerInfo programmer)
            : base(ProgrammerType.RemoteProgrammer)
        {
            _programmerId = programmer.ProgrammerId.ToGuid();
            _customName = programmer.CustomName;
            _locationCode = programmer.LocationCode;
            _locationName = programmer.LocationName;
            _isIWirelessProgrammer = programmer.IsIWirelessProgrammer;
            _isIWirelessProgrammerDebug = programmer.IsIWirelessProgrammerDebug;
            _hostProgrammerType = programmer.ProgrammerType;
            _serialNumber = programmer.SerialNumber;
            // new Version throws if the record's protocol version string is not in
            // major.minor[.build[.revision]] form.
            _protocolVersion = new Version(programmer.ProtocolVersion);
            // A server record yields only two statuses: InUse when IsInUse is set, otherwise
            // Available.
            _status = programmer.IsInUse ? RemoteProgrammerStatus.InUse : RemoteProgrammerStatus.Available;

            // A record without the optional field counts as not requiring a password, so the
            // stored requiresPassword text is always True or False.
            if (programmer.HasRequiresPassword)
            {
                _requiresPassword = programmer.RequiresPassword;
            }
            else
            {
                _requiresPassword = false;
            }
            
            // The keys written here must be the same ones the getters read back, including the
            // lower-case serialnumber; renaming only one side breaks the lazy load for
            // default-constructed handles.
            Properties.Add("customName", _customName);
            Properties.Add("locationCode", _locationCode);
            Properties.Add("locationName", _locationName);
            Properties.Add("programmerId", _programmerId.ToString());
            Properties.Add("isIWirelessProgrammer", _isIWirelessProgrammer.ToString());
            Properties.Add("isIWirelessProgrammerDebug", _isIWirelessProgrammerDebug.ToString());
            Properties.Add("requiresPassword", _requiresPassword.ToString());
            Properties.Add("hostProgrammerType", _hostProgrammerType);
            Properties.Add("serialnumber", _serialNumber);
            Properties.Add("status", _status.ToString());
            Properties.Add("protocolVersion", _protocolVersion.ToString());
        }

        public string CustomName
        {
            get
            {
                if (_customName == null)
                {
                    _customName = Properties["customName"];
                }

                return _customName;
            }
        }

        public string LocationCode
        {
            get
            {
                if (_locationCode == null)
                {
                    _locationCode = Properties["locationCode"];
                }

                return _locationCode;
            }
        }

        public string LocationName
        {
            get
            {
                if (_locationName == null)
                {
                    _locationName = Properties["locationName"];
                }

                return _locationName;
            }
        }

        public Guid ProgrammerId
        {
            get
            {
                // An id that really is Guid.Empty is parsed again from Properties on every read.
                // new Guid throws FormatException for a malformed string.
                if (_programmerId == Guid.Empty)
                {
                    var programerId = Properties["programmerId"];
                    _programmerId = new Guid(programerId);
                }

                return _programmerId;
            }
        }

        public Version ProtocolVersion
        {
            get
            {
                if (_protocolVersion == null)
                {
                    var protocolVersion = Properties["protocolVersion"];
                    _protocolVersion = new Version(protocolVersion);
                }

                return _protocolVersion;
            }
        }

        public bool IsIWirelessProgrammer
        {
            get
            {
                if (_isIWirelessProgrammer == null)
                {
                    var isIWirelessProgrammer = Properties["isIWirelessProgrammer"];
                    // Boolean.Parse accepts the True/False text that bool?.ToString wrote in the
                    // constructor, ignoring case, and throws FormatException for any other text.
                    _isIWirelessProgrammer = Boolean.Parse(isIWirelessProgrammer);
                }

                return _isIWirelessProgrammer.Value;
            }
        }

        public bool IsWirelessProgrammerDebug
        {
            get
            {
                if (_isIWirelessProgrammerDebug == null)
                {
                    var isIWirelessProgrammer = Properties["isIWirelessProgrammerDebug"];
                    _isIWirelessProgrammerDebug = Boolean.Parse(isIWirelessProgrammer);
                }

                return _isIWirelessProgrammerDebug.Value;
            }
        }

        public bool RequiresPassword
        {
            get
            {
                if (_requiresPassword == null)
                {
                    var requiresPassword = Properties["requiresPassword"];
                    _requiresPassword = Boolean.Parse(requiresPassword);
                }

                return _requiresPassword.Value;
            }
        }

        public string HostProgrammerType
        {
            get
            {
                if (_hostProgrammerType == null)
                {
                    _hostProgrammerType = Properties["hostProgrammerType"];
                }

                return _hostProgrammerType;
            }
        }

        public string SerialNumber
        {
            get
            {
                if (_serialNumber == null)
                {
                    _serialNumber = Properties["serialnumber"];
                }

                return _serialNumber;
            }
        }

        public RemoteProgrammerStatus Status
        {
            get
            {
                if (_status == 0)
                {
                    // Enum.Parse turns the stored name back into the enum value and throws for a
                    // name that RemoteProgrammerStatus does not define.
                    _status = (RemoteProgrammerStatus) Enum.Parse(typeof(RemoteProgrammerStatus), Properties["status"]);
                }

                return _status;
            }
        }

        public static bool operator ==(RemoteProgrammerHandle a, RemoteProgrammerHandle b)
        {
            // ReferenceEquals handles both the same-object case and the both-null case. The casts
            // to object below keep the null test from calling this operator again.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Reading ProgrammerId and LocationCode may trigger their lazy loads. The LocationCode
            // comparison is ordinal and case-sensitive.
            if (a.ProgrammerId != b.ProgrammerId)
            {
                return false;
            }

            if (a.LocationCode != b.LocationCode)
            {
                return false;
            }

            return true;
        }

        public static bool operator !=(RemoteProgrammerHandle a, RemoteProgrammerHandle b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            var handle = obj as RemoteProgrammerHandle;

            if (handle == null)
            {
                return false;
            }

            // The as cast yields null for objects of other types; a RemoteProgrammerHandle is
            // compared with the operator above.
            return this == handle;
        }

        public override int GetHashCode()
        {
            // Uses the same two members as equality, so equal handles always hash alike. For
            // example, an id hash of 0x0F and a location hash of 0xF0 give 0xFF.
            return ProgrammerId.GetHashCode() ^ LocationCode.GetHashCode();
        }
    }
}
