/*
 * Defines a plain exception type with the four usual constructors. The protected one takes
 * SerializationInfo and StreamingContext, which a [Serializable] exception needs so that runtime
 * serialization can rebuild it.
 */
using System;
using System.Runtime.Serialization;

namespace Zenrovio.Rpc
{
    [Serializable]
    public class UnknownException : Exception
    {

        public UnknownException()
            : base()
        {
        }

        public UnknownException(string message)
            : base(message)
        {
        }

        public UnknownException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected UnknownException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
