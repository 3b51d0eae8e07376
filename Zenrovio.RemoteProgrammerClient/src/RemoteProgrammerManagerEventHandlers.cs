/*
 * Delegate types for the manager's session-initiation and programmer open and close events, taking
 * this namespace's argument classes.
 */
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.RemoteProgrammerClient
{
    public delegate void InitiatingProgrammingSessionEventHandler(object sender, InitiatingProgrammingSessionEventArgs e);
    public delegate void RemoteProgrammerConnectionEventHandler(object sender, RemoteProgrammerConnectionEventArgs e);
}
