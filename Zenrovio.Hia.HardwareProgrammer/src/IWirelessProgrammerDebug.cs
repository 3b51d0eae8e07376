namespace Zenrovio.Hia.HardwareProgrammer
{
    using System;
    using System.Xml;

    /// <summary>
    /// Interface to debug Wireless Programmer hardware
    /// </summary>
    public interface IWirelessProgrammerDebug
    {
        /// <summary>
        /// Gets a value indicating whether logging is enabled
        /// </summary>
        bool IsLoggingEnabled { get; }

        /// <summary>
        /// Enables the logging.
        /// </summary>
        /// <param name="EnableLogging">if set to <c>true</c> [enable logging].</param>
        void EnableLogging(bool EnableLogging);

        /// <summary>
        /// Enables the logging.
        /// </summary>
        /// <param name="EnableLogging">if set to <c>true</c> [enable logging].</param>
        /// <param name="FirmwareLoggingLevel">logging level to tell the firmware to log</param>
        void EnableLogging(bool EnableLogging, UInt16 FirmwareLoggingLevel);

        /// <summary>
        /// Gets the firmware logging level.
        /// </summary>
        UInt16 FirmwareLoggingLevel { get; }

        /// <summary>
        /// Gets the USB wirelesss programmer configuration.
        /// </summary>
        /// <returns></returns>
        XmlDocument GetUSBWirelesssProgrammerConfiguration();

        /// <summary>
        /// Set Protocol Error Control Mask.
        /// </summary>
        /// <param name="errorControlMask">The error control mask.</param>
        void SetProtocolErrorControlMask(byte errorControlMask);
    }
}
