/*
 * Exception type derived from HAFFUException that adds nothing of its own; each constructor
 * forwards its message, inner exception and Side unchanged.
 */
using System;

namespace Zenrovio.Hia.Audiology.Communications
{
    public class HAFFULowLevelException : HAFFUException
    {
        public HAFFULowLevelException(string message)
            : base(message)
        {
        }

        public HAFFULowLevelException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public HAFFULowLevelException(Side side, string message, Exception inner)
            : base(side, message, inner)
        {
        }  
    }
}
