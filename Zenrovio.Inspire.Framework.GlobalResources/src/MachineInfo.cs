using System;
using System.Net.NetworkInformation;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// Facts about the computer the program runs on.
    /// </summary>
    public static class MachineInfo
    {
        /// <summary>
        /// True when the computer is joined to one of the designated Zenrovio domains (the same two
        /// domains the data tracking's computer data checks). A computer outside a domain has an empty
        /// domain name and is never counted.
        /// </summary>
        public static bool IsZenrovioMachine()
        {
            string domain = IPGlobalProperties.GetIPGlobalProperties().DomainName;
            return string.Equals(domain, "corp.example", StringComparison.OrdinalIgnoreCase) || string.Equals(domain, "branch.example", StringComparison.OrdinalIgnoreCase);
        }
    }
}
