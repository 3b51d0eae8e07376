// Stand-in for the NoahLink Wireless 2 programmer SDK, which no registry serves: the exceptions its device and ATT layers throw.
using System;

namespace Nibelung2.CPD.Exceptions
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
}

namespace Nibelung2.ATT.Exceptions.Response
{
    /// <summary>
    /// The aid answered an ATT request with the error Insufficient Authentication (0x05).
    /// </summary>
    public class AttInsufficientAuthenticationException : Exception
    {
        public AttInsufficientAuthenticationException(string message)
            : base(message)
        {
        }
    }
}
