/*
 * Carries event data for the manager. Close is false when the wait for a session starts and true
 * when it ends, and the connection arguments carry the programmer that was opened or closed.
 */
using System;
using Zenrovio.Rpc;

namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
    public class InitiatingProgrammingSessionEventArgs : EventArgs
    {
        internal InitiatingProgrammingSessionEventArgs(bool close)
        {
            Close = close;
        }

        public bool Close { get; private set; }
    }

    public class RemoteProgrammerConnectionEventArgs : EventArgs
    {
        internal RemoteProgrammerConnectionEventArgs(RemoteProgrammer remoteProgrammer)
        {
            RemoteProgrammer = remoteProgrammer;
        }

        public RemoteProgrammer RemoteProgrammer { get; private set; }
    }
}
