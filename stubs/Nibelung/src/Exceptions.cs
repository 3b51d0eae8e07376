// Stand-in for the NoahLink Wireless programmer SDK, which no registry serves: the exceptions its device layer throws.
using System;

namespace Nibelung.CPD.Exceptions
{
    /// <summary>
    /// A connection to an aid could not be made, e.g. "Already connected to address ...".
    /// </summary>
    public class ConnectException : Exception
    {
        public ConnectException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Bonding with an aid failed, e.g. "Bond has already been established".
    /// </summary>
    public class BondingException : Exception
    {
        public BondingException(string message)
            : base(message)
        {
        }
    }
}
