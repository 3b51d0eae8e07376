/*
 * Plain data holder for a remote service's naming, host, port and network interface details, plus
 * a flag for protocol version support. Every property has a public getter and setter. Nothing is
 * checked or computed, and each value starts at its type's default until a caller sets it.
 */
#region
#endregion

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    public class RemoteService
    {
        public string ServiceName
        {
            get;
            set;
        }

        public string RegType
        {
            get;
            set;
        }

        public string Domain
        {
            get;
            set;
        }

        public string HostName
        {
            get;
            set;
        }

        public string FullName
        {
            get;
            set;
        }

        public ushort Port
        {
            get;
            set;
        }

        public uint InterfaceIndex
        {
            get;
            set;
        }

        public bool SupportsProtocolVersion
        {
            get;
            set;
        }
    }
}
