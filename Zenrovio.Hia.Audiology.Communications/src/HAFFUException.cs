/*
 * Exception type derived from CommunicationsException; its three constructors pass the message,
 * the inner exception and the Side value straight to the base.
 */
using System;

namespace Zenrovio.Hia.Audiology.Communications
{
    public class HAFFUException : CommunicationsException
    {
        public HAFFUException(string message)
            : base(message)
        {
        }

        public HAFFUException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public HAFFUException(Side side, string message, Exception inner)
            : base(side, message, inner)
        {
        }  
    }
}
