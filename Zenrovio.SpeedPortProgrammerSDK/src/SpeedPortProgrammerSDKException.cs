using System;
using System.Runtime.Serialization;

namespace Zenrovio.SpeedPortProgrammerSDK
{
    /// <summary>
    /// Base Exception class which all other exceptions will inherit from and can be caught.
    /// </summary>
    [Serializable]
    public class SpeedPortProgrammerSDKException : Exception
    {
        /// <summary>
        /// The parameterless form uses the type name as its message, so Message is never empty.
        /// </summary>
        public SpeedPortProgrammerSDKException()
            : base("SpeedPortProgrammerSDKException")
        {
        }

        public SpeedPortProgrammerSDKException(string message)
            : base(message)
        {
        }

        public SpeedPortProgrammerSDKException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Derived Serializable types chain to this constructor to restore the message and inner
        /// exception.
        /// </summary>
        protected SpeedPortProgrammerSDKException(SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
