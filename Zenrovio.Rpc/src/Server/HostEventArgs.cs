/*
 * Event data carrying only the name of the host the event concerns.
 */
namespace Zenrovio.Rpc.Server
{
    public class HostEventArgs : System.EventArgs
    {
        public HostEventArgs(string hostName)
        {
            this.HostName = hostName;
        }

        public string HostName { get; private set; }
    }
}
