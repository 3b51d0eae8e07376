/*
 * Holds the shared state of one session initiation, plus the result returned to
 * RemoteProgrammer.Open. InitiateProgrammingSessionState pairs the request fields with an
 * AutoResetEvent: the initiating thread blocks in Wait, and either Set overload stores a host name
 * or an error and releases it. ProgrammingSessionInfo is the read-only pair of host name and
 * server returned on success.
 */
using System;
using System.Threading;
using Zenrovio.RemoteProgrammer.Protocol.Messages;

namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
    internal class InitiateProgrammingSessionState
    {
        public InitiateProgrammingSessionState()
        {
            // Starts unsignalled, so Wait blocks until the first Set; a Set that arrives first
            // leaves the event signalled, and Wait then returns at once.
            Event = new AutoResetEvent(initialState: false);
        }

        public AdminChannel Channel { get; set; }

        public ProgrammingServer Server { get; set; }

        public string LocationCode { get; set; }

        public Guid ProgrammerId { get; set; }

        public Guid SessionId { get; set; }

        public bool Cancel { get; set; }

        public String HostName { get; private set; }

        public Exception Error { get; private set; }

        private AutoResetEvent Event { get; set; }

        public bool Completed { get; private set; }

        public String MachineName { get; set; }

        public String Password { get; set; }

        public void Wait()
        {
            Event.WaitOne();

            Completed = true;

            // After the wait the event is closed and dropped. The null checks in both Set
            // overloads then skip signalling for any later Set, although its value is still
            // stored.
            Event.Close();
            Event = null;
        }

        public void Set(String hostName)
        {
            HostName = hostName;

            if(Event != null)
                Event.Set();
        }

        public void Set(Exception error)
        {
            Error = error;

            if (Event != null)
                Event.Set();
        }
    }

    public class ProgrammingSessionInfo
    {
        public ProgrammingSessionInfo(string hostName, ProgrammingServer programmingServer)
        {
            HostName = hostName;
            ProgrammingServer = programmingServer;
        }

        public String HostName { get; private set; }
        
        public ProgrammingServer ProgrammingServer { get; private set; }
    }
}
