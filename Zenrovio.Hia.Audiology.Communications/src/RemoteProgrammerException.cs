using System;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Defines a RemoteProgrammerException which can be serialized.
    /// </summary>
    [Serializable]
    public class RemoteProgrammerException : ProgrammerException
    {
        /// <summary>
        /// Constructs a new RemoteProgrammerException with the given info.
        /// </summary>
        /// <param name="message">The Exception message</param>
        /// <param name="serverType">The server where the error occurred</param>
        /// <param name="error">The error code</param>
        public RemoteProgrammerException(string message, RemoteProgrammerServerType serverType, RemoteProgrammerError error)
            : base(message)
        {
            // The server type and error code are kept apart from the message so handlers can
            // branch on them without parsing text.
            ServerType = serverType;
            RemoteProgrammerError = error;
        }

        /// <summary>
        /// Constructs a new RemoteProgrammerException with the given info.
        /// </summary>
        /// <param name="message">The Exception message</param>
        /// <param name="serverType">The server where the error occurred</param>
        /// <param name="error">The error code</param>
        /// <param name="inner">The inner Exception</param>
        public RemoteProgrammerException(string message, RemoteProgrammerServerType serverType, RemoteProgrammerError error, Exception inner)
            : base(message, inner)
        {
            ServerType = serverType;
            RemoteProgrammerError = error;
        }

        /// <summary>
        /// Gets the server where the error occurred.
        /// </summary>
        public RemoteProgrammerServerType ServerType { get; private set; }

        /// <summary>
        /// Gets the error code
        /// </summary>
        public RemoteProgrammerError RemoteProgrammerError { get; private set; }
    }
}
