/*
 * Event arguments that carry the Close flag passed on when a remote programming session is being
 * initiated.
 */
using System;

namespace Zenrovio.RemoteProgrammerClient
{
    public class InitiatingProgrammingSessionEventArgs : EventArgs
    {
        public InitiatingProgrammingSessionEventArgs(bool close)
        {
            Close = close;
        }

        public bool Close { get; private set; }
    }
}
