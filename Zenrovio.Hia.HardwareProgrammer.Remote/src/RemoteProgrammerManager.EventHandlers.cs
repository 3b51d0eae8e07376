using System.ServiceModel;
using Zenrovio.Hia.HardwareProgrammer.Remote;
using Zenrovio.RemoteProgrammer.Protocol.Messages;

namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
    #region Public Delegates
    /// <summary>
    /// Delegate for the <see cref="InitiatingProgrammingSessionEventHandler"/> event.
    /// </summary>
    /// <param name="sender">Event sender.</param>
    /// <param name="e">Event arguments.</param>
    public delegate void InitiatingProgrammingSessionEventHandler(object sender, InitiatingProgrammingSessionEventArgs e);

    /// <summary>
    /// Delegate for the <see cref="RemoteProgrammerConnectionEventHandler"/> event.
    /// </summary>
    /// <param name="sender">Event sender.</param>
    /// <param name="e">Event arguments.</param>
    public delegate void RemoteProgrammerConnectionEventHandler(object sender, RemoteProgrammerConnectionEventArgs e);
    #endregion
}
