using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Exception that is thrown in the situation where a firmware definition is invalid.
    /// </summary>
    [Serializable]
    public class FirmwareDefinitionException : EngineeringException
    {
        /// <summary>
        /// Null unless the (message, config) constructor was used. ToString and the FirmwareConfig
        /// property must allow for that.
        /// </summary>
        FirmwareConfig m_config;

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareDefinitionException"/> class.
        /// </summary>
        public FirmwareDefinitionException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareDefinitionException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public FirmwareDefinitionException(string message)
            : base(message)
        {
            m_config = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareDefinitionException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="config">The config.</param>
        public FirmwareDefinitionException(string message, FirmwareConfig config)
            : base(message)
        {
            m_config = config;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareDefinitionException"/> class.
        /// </summary>
        /// <param name="info">The Serialization Information</param>
        /// <param name="context">The Streaming context</param>
        protected FirmwareDefinitionException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets information associated with an exception
        /// </summary>
        /// <returns>String version of the Exception</returns>
        public override string ToString()
        {
            // Unlike Exception.ToString, this gives no type name, stack trace or inner exception.
            // It returns only the message, plus the config on a new line when one is present.
            if (m_config == null) return Message;
            else return Message + "\r\n" + m_config.ToString();
        }

        /// <summary>
        /// May be null.
        /// </summary>
        public FirmwareConfig FirmwareConfig { get { return m_config; } }
    }
}
