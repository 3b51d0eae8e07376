using System;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Exceptions associated with device not plugged in exception
    /// </summary>
    [Serializable]
    public class ProgrammerNotInstalledException : ProgrammerException
    {
        /// <summary>
        /// This is only set by the three-argument constructor and is null otherwise. It is not
        /// serialized.
        /// </summary>
        private String _requiredVersion;

        /// <summary>
        /// Default constructor of the ProgrammerNotInstalled Exception
        /// </summary>
        public ProgrammerNotInstalledException()
            : base()
        { }

        /// <summary>
        /// Constructor of the ProgrammerNotInstalled Exception that sets the message and the inner exception.
        /// </summary>
        /// <param name="message">Message reporting the exception</param>
        /// <param name="inner">Inner exception</param>
        public ProgrammerNotInstalledException(String message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Constructor of the ProgrammerNotInstalled Exception that sets the message.
        /// </summary>
        /// <param name="message">Message reporting the exception</param>
        public ProgrammerNotInstalledException(String message)
            : base(message)
        { }

        /// <summary>
        /// Constructor of the ProgrammerNotInstalled Exception that sets the message and the inner exception.
        /// </summary>
        /// <param name="message">Message reporting the exception</param>
        /// <param name="requiredVersion">Required version</param>
        /// <param name="inner">Inner exception</param>
        public ProgrammerNotInstalledException(String message, String requiredVersion, Exception inner)
            : base(message, inner)
        {
            // The value is stored as given and may be null.
            _requiredVersion = requiredVersion;
        }

        /// <summary>
        /// Serialization constructor for the ProgrammerNotInstalled Exception.
        /// </summary>
        /// <param name="info">Sets the SerializationInfo object with the file name.</param>
        /// <param name="context">streaming context</param>
        protected ProgrammerNotInstalledException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        #region Properties

        /// <summary>
        /// Gets the required version
        /// </summary>
        public String RequiredVersion
        {
            get
            {
                return _requiredVersion;
            }
        }

        #endregion Properties
    }
}
