using System;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Exceptions associated with unsupported programmer firmware
    /// </summary>
    [Serializable]
    public class ProgrammerFirmwareNotSupportedException : ProgrammerException
    {
        /// <summary>
        /// Both fields stay null unless one of the component/version constructors is used. Neither
        /// is written during serialization.
        /// </summary>
        private String _firmwareComponent;
        private String _requiredVersion;

        /// <summary>
        /// Default constructor
        /// </summary>
        public ProgrammerFirmwareNotSupportedException()
            : base()
        { }

        /// <summary>
        /// Constructor that sets the message
        /// </summary>
        /// <param name="message">Message reporting the exception</param>
        public ProgrammerFirmwareNotSupportedException(String message)
            : base(message)
        { }

        /// <summary>
        /// Constructor that sets the message and inner exception
        /// </summary>
        /// <param name="message">Message reporting the exception</param>
        /// <param name="innerException">Inner exception</param>
        public ProgrammerFirmwareNotSupportedException(String message,
            Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Constructor that sets the message, firmware component, and minimum required version
        /// </summary>
        /// <param name="message">Message reporting the exception</param>
        /// <param name="firmwareComponent">Firmware component whose version is too low</param>
        /// <param name="requiredVersion">Minimum required firmware version</param>
        public ProgrammerFirmwareNotSupportedException(String message,
            String firmwareComponent, String requiredVersion)
            : base(message)
        {
            // Both values are kept as strings. No version parsing or comparison happens here.
            _firmwareComponent = firmwareComponent;
            _requiredVersion = requiredVersion;
        }

        /// <summary>
        /// Constructor that sets the message, firmware component, minimum required version, and inner exception
        /// </summary>
        /// <param name="message">Message reporting the exception</param>
        /// <param name="firmwareComponent">Firmware component whose version is too low</param>
        /// <param name="requiredVersion">Minimum required firmware version</param>
        /// <param name="inner">Inner exception</param>
        public ProgrammerFirmwareNotSupportedException(String message, String firmwareComponent,
            String requiredVersion, Exception inner)
            : base(message, inner)
        {
            _firmwareComponent = firmwareComponent;
            _requiredVersion = requiredVersion;
        }

        /// <summary>
        /// Constructor of the ProgrammerCommunication Exception that sets serialization information
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Streaming context</param>
        protected ProgrammerFirmwareNotSupportedException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        { }

        #region Properties

        /// <summary>
        /// Gets the firmware component that is of too low a version
        /// </summary>
        public String FirmwareComponent
        {
            get
            {
                // This returns null when it was constructed without a component.
                return _firmwareComponent;
            }
        }

        /// <summary>
        /// Gets the minimum required firmware version
        /// </summary>
        public String RequiredVersion
        {
            get
            {
                // This returns null when it was constructed without a required version.
                return _requiredVersion;
            }
        }

        #endregion Properties
    }
}
