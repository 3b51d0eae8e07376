/*
 * Holds one snapshot of a wireless programmer's receive and transmit counters, its address and its
 * per-antenna counts. LoadFromXml fills it from an XML statistics document. Each scalar is read
 * from a fixed XPath under /ProgrammerStats, and each Antenna element becomes one Antenna entry in
 * document order. A missing node makes a helper throw ApplicationException, which stops the load
 * partway. Clone copies the values into a new object but shares the antenna array.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml;

    /// <summary>
    /// This class contains the wireless statistics that were gathered for an instrument.  
    /// </summary>
    public class WirelessProgrammerStatistics
    {
        /// <summary>
        /// Its counters are unsigned 16-bit, so each ranges from 0 to 65535. The internal
        /// constructor limits creation to this assembly.
        /// </summary>
        public class Antenna
        {
            /// <summary>
            /// Filled from the antenna element's Node_Address attribute during LoadFromXml.
            /// </summary>
            private int _id;
            private ushort _antennaSwitches;
            private ushort _packetsTransmittedOnHorizontal;
            private ushort _packetsTransmittedOnVertical;

            internal Antenna()
            {
            }

            public int ID
            {
                get
                {
                    return _id;
                }
                set
                {
                    _id = value;
                }
            }
            public ushort AntennaSwitches
            {
                get
                {
                    return _antennaSwitches;
                }
                set
                {
                    _antennaSwitches = value;
                }
            }
            public ushort PacketsTransmittedOnHorizontal
            {
                get
                {
                    return _packetsTransmittedOnHorizontal;
                }
                set
                {
                    _packetsTransmittedOnHorizontal = value;
                }
            }
            public ushort PacketsTransmittedOnVertical
            {
                get
                {
                    return _packetsTransmittedOnVertical;
                }
                set
                {
                    _packetsTransmittedOnVertical = value;
                }
            }
        }

        private int _receivePackets;
        private int _receiveErrors;
        private int _receiveIncorrectAddress;
        private int _receiveIncorrectSequenceNum;
        /// <summary>
        /// Holds the local time at construction until LoadFromXml or the setter replaces it.
        /// </summary>
        private DateTime _receiveSnapShotTime = DateTime.Now;
        private int _transmitActual;
        private int _transmitFailed;
        private int _transmitRetried;
        private int _address;
        /// <summary>
        /// Empty rather than null, so callers can enumerate before any load. The setter still
        /// accepts null.
        /// </summary>
        private Antenna[] _antennas = new Antenna[0];

        /// <summary>
        /// Constructor
        /// </summary>
        public WirelessProgrammerStatistics()
        {
        }

        /// <summary>
        /// Antenna statistics
        /// </summary>
        public Antenna[] Antennas
        {
            get
            {
                return _antennas;
            }
            set
            {
                _antennas = value;
            }
        }

        /// <summary>
        /// Receive packets
        /// </summary>
        public int ReceivePackets
        {
            get
            {
                return _receivePackets;
            }
            set
            {
                _receivePackets = value;
            }
        }

        /// <summary>
        /// Receive Errors
        /// </summary>
        public int ReceiveErrors
        {
            get
            {
                return _receiveErrors;
            }
            set
            {
                _receiveErrors = value;
            }
        }

        /// <summary>
        /// Receive incorrect address
        /// </summary>
        public int ReceiveIncorrectAddress
        {
            get
            {
                return _receiveIncorrectAddress;
            }
            set
            {
                _receiveIncorrectAddress = value;
            }
        }
           
        /// <summary>
        /// Incorrect sequence numbers to be reported
        /// </summary>
        public int ReceiveIncorrectSequenceNumber
        {
            get
            {
                return _receiveIncorrectSequenceNum;
            }
            set
            {
                _receiveIncorrectSequenceNum = value;
            }
        }

        /// <summary>
        /// Time the snapshot was taken
        /// </summary>
        public DateTime ReceiveSnapShotTime
        {
            get
            {
                return _receiveSnapShotTime;
            }
            set
            {
                _receiveSnapShotTime = value;
            }
        }

        /// <summary>
        /// Packets transmitted
        /// </summary>
        public int TransmitActual
        {
            get
            {
                return _transmitActual;
            }
            set
            {
                _transmitActual = value;
            }
        }

        /// <summary>
        /// Packets that failed to transmit
        /// </summary>
        public int TransmitFailed
        {
            get
            {
                return _transmitFailed;
            }
            set
            {
                _transmitFailed = value;
            }
        }

        /// <summary>
        /// Packets retried
        /// </summary>
        public int TransmitRetried
        {
            get
            {
                return _transmitRetried;
            }
            set
            {
                _transmitRetried = value;
            }
        }

        /// <summary>
        /// The programmer address
        /// </summary>
        public int Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
            }
        }

        /// <summary>
        /// Clone the current statistics object
        /// </summary>
        public WirelessProgrammerStatistics Clone()
        {
            // Every counter, the Address and the Antennas are copied; ReceiveSnapShotTime is
            // copied over the clone's own "now" default.
            WirelessProgrammerStatistics cloned = new WirelessProgrammerStatistics();
            cloned.ReceiveErrors = ReceiveErrors;
            cloned.ReceiveIncorrectAddress = ReceiveIncorrectAddress;
            cloned.ReceiveIncorrectSequenceNumber = ReceiveIncorrectSequenceNumber;
            cloned.ReceivePackets = ReceivePackets;
            cloned.ReceiveSnapShotTime = ReceiveSnapShotTime;
            cloned.TransmitActual = TransmitActual;
            cloned.TransmitFailed = TransmitFailed;
            cloned.TransmitRetried = TransmitRetried;
            cloned.Address = Address;
            // Only the array reference is copied. The clone and this object share the same Antenna
            // instances, so changing one antenna's counters changes both.
            cloned.Antennas = Antennas;
            return cloned;
        }

        /// <summary>
        /// Set object state from Xml
        /// </summary>
        /// <param name="xmlDoc">
        /// An <see cref="XmlDocument"/>
        /// </param>
        internal void LoadFromXml(XmlDocument xmlDoc)
        {
            // Properties are set one by one. If a later path is missing, the values assigned
            // before it keep their new contents and the rest keep their old ones.
            ReceivePackets = GetIntegerFromXPath(xmlDoc, "/ProgrammerStats/Receive/Received");
            ReceiveErrors = GetIntegerFromXPath(xmlDoc, "/ProgrammerStats/Receive/ReceiveErrors");
            ReceiveIncorrectAddress = GetIntegerFromXPath(xmlDoc, "/ProgrammerStats/Receive/IncorrectAddress");
            ReceiveIncorrectSequenceNumber = GetIntegerFromXPath(xmlDoc, "/ProgrammerStats/Receive/IncorrectSeqNum");
            // Parsed with the invariant culture, so the snapshot text must be in a form that
            // culture accepts; otherwise FormatException is thrown.
            ReceiveSnapShotTime = GetDateTimeFromXPath(xmlDoc, "/ProgrammerStats/Receive/SnapShotTime");
            TransmitActual = GetIntegerFromXPath(xmlDoc, "/ProgrammerStats/Transmit/Actual");
            TransmitFailed = GetIntegerFromXPath(xmlDoc, "/ProgrammerStats/Transmit/Failed");
            TransmitRetried = GetIntegerFromXPath(xmlDoc, "/ProgrammerStats/Transmit/PacketsRetried");
            Address = GetIntegerFromXPath(xmlDoc, "/ProgrammerStats/Address");

            // Antennas are collected in a local list and assigned only at the end. A bad antenna
            // node therefore leaves the previous array in place, even though the scalar properties
            // were already replaced.
            List<Antenna> antennas = new List<Antenna>();
            // The absolute path searches from the document root. No Antenna elements yields an
            // empty array, not an error.
            foreach (XmlNode antennaNode in xmlDoc.SelectNodes("/ProgrammerStats/Antenna"))
            {
                Antenna antenna = new Antenna();
                // These paths are relative to the antenna node: @Node_Address reads its attribute,
                // and the others name its child elements.
                antenna.ID = GetIntegerFromXPath(antennaNode, "@Node_Address");
                // Text outside 0 to 65535 makes Convert.ToUInt16 throw OverflowException; for
                // example, "70000" fails here.
                antenna.AntennaSwitches = GetUInt16FromXPath(antennaNode, "AntennaSwitches");
                antenna.PacketsTransmittedOnHorizontal = GetUInt16FromXPath(antennaNode, "PacketsTransmittedOnHorizontal");
                antenna.PacketsTransmittedOnVertical = GetUInt16FromXPath(antennaNode, "PacketsTransmittedOnVertical");
                antennas.Add(antenna);
            }

            _antennas = antennas.ToArray();
        }

        /// <summary>
        /// SelectSingleNode returns the first match or null, and null becomes ApplicationException
        /// naming the path. Non-numeric text raises FormatException, and values beyond int range
        /// raise OverflowException; both go to the caller.
        /// </summary>
        private int GetIntegerFromXPath(XmlNode xmlNode, string xPath)
        {
            XmlNode match = xmlNode.SelectSingleNode(xPath);
            if (match == null)
            {
                throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Failed to find match for {0}", xPath));
            }
            // For example, inner text "1234" gives 1234. Surrounding whitespace is accepted by the
            // conversion.
            return Convert.ToInt32(match.InnerText, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Same lookup pattern as the integer helper, but it narrows to ushort for the antenna
        /// counters.
        /// </summary>
        private ushort GetUInt16FromXPath(XmlNode xmlNode, string xPath)
        {
            XmlNode match = xmlNode.SelectSingleNode(xPath);
            if (match == null)
            {
                throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Failed to find match for {0}", xPath));
            }
            return Convert.ToUInt16(match.InnerText, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Same lookup pattern again. Text with no date the invariant culture can read throws
        /// FormatException.
        /// </summary>
        private DateTime GetDateTimeFromXPath(XmlNode xmlNode, string xPath)
        {
            XmlNode match = xmlNode.SelectSingleNode(xPath);
            if (match == null)
            {
                throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Failed to find match for {0}", xPath));
            }
            return Convert.ToDateTime(match.InnerText, CultureInfo.InvariantCulture);
        }
    }
}
