using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Host.Common.TelririaRemoteProgrammer
{
    /// <summary>
    /// Lets the communications find Telriria's remote programmer (the ZenvaTec programmer, whose
    /// assembly stays on the programmer black list otherwise) when the program starts as Telriria or
    /// with the Telriria remote-programming launch string. It acts in its constructor, before
    /// CreateUI starts the communications.
    /// </summary>
    public class ZenvaTecProgrammerStartingHelper
    {
        /// <summary>
        /// The launch string of a Telriria remote-programming session.
        /// </summary>
        private const string TelririaRemoteProgrammingArgument = "RemoteFitting_TelririaRemoteProgramming";

        public ZenvaTecProgrammerStartingHelper(InspireBootstrapper bootstrapper, Manufacturer manufacturer, IEnumerable<KeyValuePair<string, string>> commandLineArguments)
        {
            if (manufacturer == Manufacturer.Telriria
                || commandLineArguments.Any(argument => argument.Key.Equals(TelririaRemoteProgrammingArgument, StringComparison.OrdinalIgnoreCase)))
            {
                CommunicationsMgr.RemoveBlackListedProgrammerAssembly(CommunicationsMgr.A1P_ASSEMBLYNAME);
            }
        }
    }
}
