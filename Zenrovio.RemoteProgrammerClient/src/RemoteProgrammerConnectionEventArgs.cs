/*
 * Event arguments that carry the remote programmer involved in an open or close event; only this
 * assembly can construct them.
 */
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.RemoteProgrammerClient
{
    public class RemoteProgrammerConnectionEventArgs : System.EventArgs
    {
        internal RemoteProgrammerConnectionEventArgs(IProgrammer remoteProgrammer)
        {
            RemoteProgrammer = remoteProgrammer;
        }

        public IProgrammer RemoteProgrammer { get; private set; }
    }
}
