/*
 * Holds one snapshot of wireless link counters reported for an aid, covering message, packet,
 * retry, error, antenna and switch counts, plus the time the snapshot was taken. Values arrive
 * either through the property setters or through LoadFromXml, which reads each counter from a
 * child element of an /AidStats root through one private helper per value type. Clone gives a
 * separate copy with the same counters and the same SnapShotTime. The properties do no validation,
 * so any int, including a negative one, can be stored.
 */
using System;
using System.Xml;
using System.Globalization;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Wireless Aid Statistics 
    /// </summary>
    public class WirelessAidStatistics
    {
        public WirelessAidStatistics()
        {
        }

        /// <summary>
        /// Counters are 0 on an object made by the constructor. After LoadFromXml, -1 marks a
        /// counter whose element was missing, so 0 and -1 mean different things.
        /// </summary>
        private int _messageCount;
        private int _ackRxTimeout;
        private int _unsupportedMsg;
        private int _txAborted;
        private int _csmaTimeout;
        private int _pcmError;
        private int _seqError;
        private int _crcError;
        private int _notOurAddress;
        private int _reassemblyError;
        private int _reassemblyRestart;
        private int _ackDuplicate;
        private int _messageTxed;
        private int _packetsTxed;
        private int _packetsRxed;
        private int _packetsRetried;
        private int _seqTblError;
        private int _intermixedAckTxed;
        private int _impliedStop;
        private int _currAntTrim;
        private int _switchToAlt;
        private int _switchToDisc;
        private int _address;

        /// <summary>
        /// Set from the local clock when the object is created. LoadFromXml replaces it, with
        /// DateTime.MinValue when the element is absent, and Clone copies it rather than taking a
        /// new time.
        /// </summary>
        private DateTime _snapShotTime = DateTime.Now;

        public int MessageCount { get { return _messageCount; } set { _messageCount = value; } }
        public int AckRxTimeout { get { return _ackRxTimeout; } set { _ackRxTimeout = value; } }
        public int UnsupportedMsg { get { return _unsupportedMsg; } set { _unsupportedMsg = value; } }
        public int TxAborted { get { return _txAborted; } set { _txAborted = value; } }
        public int CSMATimeout { get { return _csmaTimeout; } set { _csmaTimeout = value; } }
        public int PCMError { get { return _pcmError; } set { _pcmError = value; } }
        public int SeqError { get { return _seqError; } set { _seqError = value; } }
        public int CRCError { get { return _crcError; } set { _crcError = value; } }
        public int NotOurAddress { get { return _notOurAddress; } set { _notOurAddress = value; } }
        public int ReassemblyError { get { return _reassemblyError; } set { _reassemblyError = value; } }
        public int ReassemblyRestart { get { return _reassemblyRestart; } set { _reassemblyRestart = value; } }
        public int AckDuplicate { get { return _ackDuplicate; } set { _ackDuplicate = value; } }
        public int MessageTxed { get { return _messageTxed; } set { _messageTxed = value; } }
        public int SeqTblError { get { return _seqTblError; } set { _seqTblError = value; } }
        public int PacketsTxed { get { return _packetsTxed; } set { _packetsTxed = value; } }
        public int PacketsRxed { get { return _packetsRxed; } set { _packetsRxed = value; } }
        public int PacketsRetried { get { return _packetsRetried; } set { _packetsRetried = value; } }
        public DateTime SnapShotTime { get { return _snapShotTime; } set { _snapShotTime = value; } }
        public int IntermixedAckTxed { get { return _intermixedAckTxed; } set { _intermixedAckTxed = value; } }
        public int ImpliedStop { get { return _impliedStop; } set { _impliedStop = value; } }
        public int CurrentAntennaTrim { get { return _currAntTrim; } set { _currAntTrim = value; } }
        public int SwitchToAlternate { get { return _switchToAlt; } set { _switchToAlt = value; } }
        public int SwitchToDiscovery { get { return _switchToDisc; } set { _switchToDisc = value; } }
        public int Address { get { return _address; } set { _address = value; } }
        /// <summary>
        /// return a copy of this object.
        /// </summary>
        /// <returns>A new instance of the WirelessAidStatistics class, which contains the same data as this object.</returns>
        public WirelessAidStatistics Clone()
        {
            // Copies all counters, including the packet counts, intermixed ack, implied stop,
            // antenna trim, switch counts and Address.
            WirelessAidStatistics wasClone = new WirelessAidStatistics();
            // The constructor's own SnapShotTime is overwritten below, so the copy keeps the
            // source's time. All 23 counters are ints and the time is a DateTime, so later changes
            // to either object never reach the other.
            wasClone.AckDuplicate = this.AckDuplicate;
            wasClone.AckRxTimeout = this.AckRxTimeout;
            wasClone.CRCError = this.CRCError;
            wasClone.CSMATimeout = this.CSMATimeout;
            wasClone.MessageCount = this.MessageCount;
            wasClone.MessageTxed = this.MessageTxed;
            wasClone.NotOurAddress = this.NotOurAddress;
            wasClone.PCMError = this.PCMError;
            wasClone.ReassemblyError = this.ReassemblyError;
            wasClone.ReassemblyRestart = this.ReassemblyRestart;
            wasClone.SeqError = this.SeqError;
            wasClone.SeqTblError = this.SeqTblError;
            wasClone.SnapShotTime = this.SnapShotTime;
            wasClone.TxAborted = this.TxAborted;
            wasClone.UnsupportedMsg = this.UnsupportedMsg;
            wasClone.PacketsTxed = this.PacketsTxed;
            wasClone.PacketsRxed = this.PacketsRxed;
            wasClone.PacketsRetried = this.PacketsRetried;
            wasClone.IntermixedAckTxed = this.IntermixedAckTxed;
            wasClone.ImpliedStop = this.ImpliedStop;
            wasClone.CurrentAntennaTrim = this.CurrentAntennaTrim;
            wasClone.SwitchToAlternate = this.SwitchToAlternate;
            wasClone.SwitchToDiscovery = this.SwitchToDiscovery;
            wasClone.Address = this.Address;
            return wasClone;
        }

        /// <summary>
        /// Loads the this object from the passed in xml document. 
        /// When done, this object should contain a representation of the 
        /// xml document.
        /// </summary>
        /// <param name="xmlDoc">Wireless AID statistics</param>
        internal void LoadFromXml(XmlDocument xmlDoc)
        {
            // Each property is assigned in turn with no rollback. If a conversion throws partway,
            // the properties already read keep their new values and the rest keep their old ones.
            // Missing elements do not throw; they give -1 or DateTime.MinValue.
            this.AckDuplicate = GetIntegerFromXPath(xmlDoc, "/AidStats/AckDuplicate");
            this.AckRxTimeout = GetIntegerFromXPath(xmlDoc, "/AidStats/AckRxTimeout");
            this.CRCError = GetIntegerFromXPath(xmlDoc, "/AidStats/CRCError");
            this.CSMATimeout = GetIntegerFromXPath(xmlDoc, "/AidStats/CSMATimeout");
            this.MessageCount = GetIntegerFromXPath(xmlDoc, "/AidStats/MessageCount");
            this.MessageTxed = GetIntegerFromXPath(xmlDoc, "/AidStats/MessageTxed");
            this.NotOurAddress = GetIntegerFromXPath(xmlDoc, "/AidStats/NotOurAddress");
            this.PCMError = GetIntegerFromXPath(xmlDoc, "/AidStats/PCMError");
            this.ReassemblyError = GetIntegerFromXPath(xmlDoc, "/AidStats/ReassemblyError");
            this.ReassemblyRestart = GetIntegerFromXPath(xmlDoc, "/AidStats/ReassemblyRestart");
            this.SeqError = GetIntegerFromXPath(xmlDoc, "/AidStats/SeqError");
            this.SeqTblError = GetIntegerFromXPath(xmlDoc, "/AidStats/SeqTblError");
            // SnapShotTime is read from the document too, so a loaded object carries the reported
            // time, not the time it was created.
            this.SnapShotTime = GetDateTimeFromXPath(xmlDoc, "/AidStats/SnapShotTime");
            this.TxAborted = GetIntegerFromXPath(xmlDoc, "/AidStats/TxAborted");
            this.UnsupportedMsg = GetIntegerFromXPath(xmlDoc, "/AidStats/UnsupportedMsg");
            // These element names use underscored, shortened forms that differ from the property
            // names, for example Pkts_Retried feeds PacketsRetried. A new counter needs its
            // element name spelled exactly as the document writes it.
            this.PacketsRetried = GetIntegerFromXPath(xmlDoc, "/AidStats/Pkts_Retried");
            this.PacketsRxed = GetIntegerFromXPath(xmlDoc, "/AidStats/Pkts_Rxed");
            this.PacketsTxed = GetIntegerFromXPath(xmlDoc, "/AidStats/Pkts_Txed");
            this.IntermixedAckTxed = GetIntegerFromXPath(xmlDoc, "/AidStats/Intermixed_Ack_Txed");
            this.ImpliedStop = GetIntegerFromXPath(xmlDoc, "/AidStats/Implied_Stop");
            this.CurrentAntennaTrim = GetIntegerFromXPath(xmlDoc, "/AidStats/Current_Ant_Trim");
            this.SwitchToAlternate = GetIntegerFromXPath(xmlDoc, "/AidStats/Switch_To_Alt");
            this.SwitchToDiscovery = GetIntegerFromXPath(xmlDoc, "/AidStats/Switch_To_Disc");
            this.Address = GetIntegerFromXPath(xmlDoc, "/AidStats/Address");
        }

        private int GetIntegerFromXPath(XmlDocument xmlDoc, string xPath)
        {
            // SelectSingleNode returns only the first match, so any duplicate element after it is
            // ignored.
            XmlNode node = xmlDoc.SelectSingleNode(xPath);
            if (node == null)
                return -1;
            // The text must be an integer in invariant format, for example "42" gives 42.
            // Non-numeric or empty text throws FormatException, and values beyond the int range
            // throw OverflowException.
            return Convert.ToInt32(node.InnerText, CultureInfo.InvariantCulture);
        }
        private DateTime GetDateTimeFromXPath(XmlDocument xmlDoc, string xPath)
        {
            XmlNode node = xmlDoc.SelectSingleNode(xPath);
            if (node == null)
                return DateTime.MinValue;
            // Parsed with the invariant culture, so the same text gives the same value whatever
            // the machine locale; text that is not a date throws FormatException.
            return Convert.ToDateTime(node.InnerText, CultureInfo.InvariantCulture);
        }
    }
}
