// Stand-in for HIMSA's NOAH 4 module SDK, which no registry serves: no NOAH 4 host (server) is running here, so every call that would reach it fails.
using System.Runtime.Remoting;

namespace Himsa.Noah.Modules
{
    /// <summary>
    /// The answer every host call gets when no NOAH 4 host can be reached.
    /// </summary>
    internal static class NoahHost
    {
        internal static RemotingException NotRunning()
        {
            return new RemotingException("The NOAH 4 host is not running; no patient, session or module is available.");
        }
    }
}
