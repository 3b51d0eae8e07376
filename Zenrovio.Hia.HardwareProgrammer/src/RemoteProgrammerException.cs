using System;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// RemoteProgrammer Exception
    /// </summary>
    [Serializable]
    public class RemoteProgrammerException : ProgrammerException
    {
        /// <summary>
        /// This is stored as Int32 so that it serializes as a plain integer, and it is cast back to
        /// the enum in the getters.
        /// </summary>
        private Int32 _serverType;
        /// <summary>
        /// To be set in the RemoteProgrammerError object
        /// </summary>
        public Int32 _remoteProgrammerError;

        /// <summary>
        /// RemoteProgrammerException 
        /// </summary>
        public RemoteProgrammerException()
            : base() { }

        /// <summary>
        /// RemoteProgrammerException 
        /// </summary>
        /// <param name="message"> the exception message</param>
        public RemoteProgrammerException(string message)
            : base(message) { }

        /// <summary>
        /// RemoteProgrammerException 
        /// </summary>
        /// <param name="message"> the exception message</param>
        /// <param name="inner"> the exception message</param>
        public RemoteProgrammerException(string message, Exception inner)
            : base(message, inner) { }


        /// <summary>
        /// RemoteProgrammerException constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected RemoteProgrammerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Both values are restored under the keys that GetObjectData writes. A stream missing
            // either key makes GetInt32 throw.
            if (info != null)
            {
                _serverType = info.GetInt32("ServerType");
                _remoteProgrammerError = info.GetInt32("RemoteProgrammerError");
            }
        }


        /// <summary>
        ///  RemoteProgrammerException constructor
        /// </summary>
        /// <param name="message"> the exception message</param>
        /// <param name="serverType"></param>
        /// <param name="error"></param>
        public RemoteProgrammerException(string message, RemoteProgrammerServerType serverType, RemoteProgrammerError error)
            : base(message)
        {
            // The enums are stored as their integer values. Any integer round-trips, including
            // ones outside the declared members.
            _serverType = (Int32)serverType;
            _remoteProgrammerError = (Int32)error;
        }


        /// <summary>
        /// RemoteProgrammerException 
        /// </summary>
        /// <param name="message"> the exception message</param>
        /// <param name="serverType"></param>
        /// <param name="error"></param>
        /// <param name="inner"></param>
        public RemoteProgrammerException(string message, RemoteProgrammerServerType serverType, RemoteProgrammerError error, Exception inner)
            : base(message, inner)
        {
            _serverType = (Int32)serverType;
            _remoteProgrammerError = (Int32)error;
        }

        /// <summary>
        /// Get the Server Type
        /// </summary>
        public RemoteProgrammerServerType ServerType
        {
            get
            {
                return (RemoteProgrammerServerType)_serverType;
            }
        }

        /// <summary>
        /// Get the RemoteProgrammerError
        /// </summary>
        public RemoteProgrammerError RemoteProgrammerError
        {
            get
            {
                return (RemoteProgrammerError)_remoteProgrammerError;
            }
        }


        /// <summary>
        ///  Sets the SerializationInfo with Server Type and RemoteProgrammerError
        ///  information about the exception.
        /// </summary>
        /// <param name="info"> Sets the SerializationInfo object with the file name. </param>
        /// <param name="context">streaming context</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first, then the two extra fields, and the keys must match
            // the deserialization constructor.
            base.GetObjectData(info, context);
            if (info != null)
            {
                info.AddValue("ServerType", _serverType);
                info.AddValue("RemoteProgrammerError", _remoteProgrammerError);
            }
        }
    }
}
