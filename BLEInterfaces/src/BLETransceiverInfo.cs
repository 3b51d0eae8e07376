using System;

namespace BLEInterfaces
{
    /// <summary>
    /// Describes one transceiver a factory found: where it is attached, its name and serial
    /// number, and its kind. Two infos are equal when port, name, serial number and kind are
    /// equal; the hash uses port, name and kind only.
    /// </summary>
    public class BLETransceiverInfo
    {
        public BLETransceiverInfo(string port, string name, string serialNumber, BLETransceiverType bleTransceiverType)
        {
            Port = port;
            Name = name;
            SerialNumber = serialNumber;
            BLETransceiverType = bleTransceiverType;
            // A port named like "COM3" is a serial port; factories of other transceivers say so.
            UsesComPort = port != null && port.StartsWith("COM", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// For a transceiver known only by port and name, with no serial number or kind.
        /// </summary>
        public BLETransceiverInfo(string port, string name)
            : this(port, name, null, BLETransceiverType.Unknown)
        {
        }

        public string Port { get; private set; }

        public string Name { get; private set; }

        public string SerialNumber { get; private set; }

        public BLETransceiverType BLETransceiverType { get; private set; }

        public bool Valid { get; set; }

        public string ReasonForNotValidStringKey { get; set; }

        public bool UsesComPort { get; set; }

        /// <summary>
        /// A transceiver on a serial port reports its firmware version only once the port is open.
        /// </summary>
        public bool NeedsToBeOpenedToGetFirmwareVer
        {
            get { return UsesComPort; }
        }

        public string SessionId { get; set; }

        public BLETransceiverSessionType SessionType { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as BLETransceiverInfo;
            return other != null &&
                   Port == other.Port &&
                   Name == other.Name &&
                   SerialNumber == other.SerialNumber &&
                   BLETransceiverType == other.BLETransceiverType;
        }

        public override int GetHashCode()
        {
            return ((Port ?? string.Empty).GetHashCode() * 31 + (Name ?? string.Empty).GetHashCode()) * 31 + (int)BLETransceiverType;
        }
    }
}
