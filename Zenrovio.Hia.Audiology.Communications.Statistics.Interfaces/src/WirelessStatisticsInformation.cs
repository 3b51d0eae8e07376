/*
 * Pairs two XML snapshots of wireless statistics, one taken before and one after an operation, and
 * reads the same XPath from both. Each typed getter fetches both texts through GetTextValues and
 * parses both with the invariant culture. It then returns the before value, the after value or
 * their difference. The single-argument overloads return the after value. Matching node lists can
 * be split into child instances, and elements under AidStats whose names start with UNKNOWN_STAT
 * can be exported as a new XML document. IAsyncResult is implemented as a result that is already
 * complete.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using System.Threading;


namespace Zenrovio.Hia.Audiology.Communications.Statistics.Interfaces {
    /// <summary>
    /// Wireless statistics taken before and after an operation
    /// </summary>
    public class WirelessStatisticsInformation : IAsyncResult {
        /// <summary>
        /// Both snapshots are required because every read queries both; a null for either throws
        /// ArgumentNullException without a parameter name.
        /// </summary>
        public WirelessStatisticsInformation(XmlNode beginWirelessInfo, XmlNode endWirelessInfo) {
            if (beginWirelessInfo == null || endWirelessInfo == null) {
                throw new ArgumentNullException();
            }
            BeginWirelessInfo = beginWirelessInfo;
            EndWirelessInfo = endWirelessInfo;
        }
        /// <summary>
        /// These two nodes are the context for every XPath query; code inside the assembly can
        /// replace them without the constructor's null check.
        /// </summary>
        internal XmlNode BeginWirelessInfo { get; set; }
        internal XmlNode EndWirelessInfo { get; set; }

        /// <summary>
        /// Both texts are parsed before statType is looked at, so unparsable text in the unused
        /// snapshot still throws InvalidCastException, whose message names the side and the xpath.
        /// </summary>
        public byte GetByteValue(string xpath, WirelessStatisticType statType) {
            string beginText, endText;
            this.GetTextValues(xpath, out beginText, out endText);
            byte beginValue;
            // NumberStyles.Any admits whitespace, a sign, thousands separators and currency
            // symbols, but the value must still fit 0 to 255, so "256" or "-1" fails here.
            if (!byte.TryParse(beginText, NumberStyles.Any, CultureInfo.InvariantCulture, out beginValue)) {
                throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture,
                    "BEFORE VALUE - {0}", xpath));
            }
            byte endValue;
            if (!byte.TryParse(endText, NumberStyles.Any, CultureInfo.InvariantCulture, out endValue)) {
                throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture,
                    "AFTER VALUE - {0}", xpath));
            }
            switch (statType) {
                case WirelessStatisticType.Before:
                    return beginValue;
                case WirelessStatisticType.After:
                    return endValue;
                case WirelessStatisticType.Delta:
                // Any value other than Before or After, including an undefined enum value, is
                // handled as Delta.
                default:
                    // A begin larger than end is treated as a counter that rolled over. For begin
                    // 250 and end 4 the result is 255 - 250 + 4 = 9; for begin 4 and end 250 the
                    // plain difference 246 is returned.
                    if (beginValue > endValue) {
                        return (byte)(byte.MaxValue - beginValue + endValue);
                    }
                    else {
                        return (byte)(endValue - beginValue);
                    }
            }
        }
        public byte GetByteValue(string xpath) {
            return GetByteValue(xpath, WirelessStatisticType.After);
        }
        public ushort GetUInt16Value(string xpath, WirelessStatisticType statType) {
            string beginText, endText;
            this.GetTextValues(xpath, out beginText, out endText);
            ushort beginValue;
            if (!ushort.TryParse(beginText, NumberStyles.Any, CultureInfo.InvariantCulture, out beginValue)) {
                throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture,
                    "BEFORE VALUE - {0}", xpath));
            }
            ushort endValue;
            if (!ushort.TryParse(endText, NumberStyles.Any, CultureInfo.InvariantCulture, out endValue)) {
                throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture,
                    "AFTER VALUE - {0}", xpath));
            }
            switch (statType) {
                case WirelessStatisticType.Before:
                    return beginValue;
                case WirelessStatisticType.After:
                    return endValue;
                case WirelessStatisticType.Delta:
                default:
                    // Same rollover rule as the byte version with 65535 as the ceiling: begin
                    // 65530 and end 10 gives 65535 - 65530 + 10 = 15. The sum is computed as int,
                    // then cast back.
                    if (beginValue > endValue) {
                        return (ushort)(ushort.MaxValue - beginValue + endValue);
                    }
                    else {
                        return (ushort)(endValue - beginValue);
                    }
            }
        }
        public ushort GetUInt16Value(string xpath) {
            return GetUInt16Value(xpath, WirelessStatisticType.After);
        }
        /// <summary>
        /// Signed values have no rollover branch; Delta is simply end minus begin.
        /// </summary>
        public short GetInt16Value(string xpath, WirelessStatisticType statType) {
            string beginText, endText;
            this.GetTextValues(xpath, out beginText, out endText);
            short beginValue;
            if (!short.TryParse(beginText, NumberStyles.Any, CultureInfo.InvariantCulture, out beginValue)) {
                throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture,
                    "BEFORE VALUE - {0}", xpath));
            }
            short endValue;
            if (!short.TryParse(endText, NumberStyles.Any, CultureInfo.InvariantCulture, out endValue)) {
                throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture,
                    "AFTER VALUE - {0}", xpath));
            }
            switch (statType) {
                case WirelessStatisticType.Before:
                    return beginValue;
                case WirelessStatisticType.After:
                    return endValue;
                case WirelessStatisticType.Delta:
                default:
                    // The subtraction is done in int and narrowed to short, so begin -5 and end 7
                    // gives 12, and a drop gives a negative result.
                    return (short)(endValue - beginValue);
            }
        }
        public short GetInt16Value(string xpath) {
            return GetInt16Value(xpath, WirelessStatisticType.After);
        }
        public uint GetUInt32Value(string xpath, WirelessStatisticType statType) { 
            string beginText, endText;
            this.GetTextValues(xpath, out beginText, out endText);
            uint beginValue;
            if (!uint.TryParse(beginText, NumberStyles.Any, CultureInfo.InvariantCulture, out beginValue)) {
                throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture,
                    "BEFORE VALUE - {0}", xpath));
            }
            uint endValue;
            if (!uint.TryParse(endText, NumberStyles.Any, CultureInfo.InvariantCulture, out endValue)) {
                throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture,
                    "AFTER VALUE - {0}", xpath));
            }
            switch (statType) {
                case WirelessStatisticType.Before:
                    return beginValue;
                case WirelessStatisticType.After:
                    return endValue;
                case WirelessStatisticType.Delta:
                default:
                    // The rollover sum stays in uint without overflowing because begin exceeds
                    // end: begin 4294967290 and end 5 gives 4294967295 - 4294967290 + 5 = 10.
                    if (beginValue > endValue) {
                        return uint.MaxValue - beginValue + endValue;
                    }
                    else {
                        return endValue - beginValue;
                    }
            }
        }
        public uint GetUInt32Value(string xpath) {
            return GetUInt32Value(xpath, WirelessStatisticType.After);
        }
        public int GetInt32Value(string xpath, WirelessStatisticType statType) {
            string beginText, endText;
            this.GetTextValues(xpath, out beginText, out endText);
            int beginValue;
            if (!int.TryParse(beginText, NumberStyles.Any, CultureInfo.InvariantCulture, out beginValue)) {
                throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture,
                    "BEFORE VALUE - {0}", xpath));
            }
            int endValue;
            if (!int.TryParse(endText, NumberStyles.Any, CultureInfo.InvariantCulture, out endValue)) {
                throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture,
                    "AFTER VALUE - {0}", xpath));
            }
            switch (statType) {
                case WirelessStatisticType.Before:
                    return beginValue;
                case WirelessStatisticType.After:
                    return endValue;
                case WirelessStatisticType.Delta:
                default:
                    // A plain signed difference, negative when the value fell: begin 10 and end 3
                    // gives -7.
                    return endValue - beginValue;
            }
        }
        public int GetInt32Value(string xpath) {
            return GetInt32Value(xpath, WirelessStatisticType.After);
        }
        public double GetDoubleValue(string xpath, WirelessStatisticType statType) {
            string beginText, endText;
            this.GetTextValues(xpath, out beginText, out endText);
            double beginValue;
            // NumberStyles.Float takes whitespace, a sign, a decimal point and an exponent but no
            // thousands separators, unlike the integer getters, so "1,5" fails here.
            if (!double.TryParse(beginText, NumberStyles.Float, CultureInfo.InvariantCulture, out beginValue)) {
                throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture,
                    "BEFORE VALUE - {0}", xpath));
            }
            double endValue;
            if (!double.TryParse(endText, NumberStyles.Float, CultureInfo.InvariantCulture, out endValue)) {
                throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture,
                    "AFTER VALUE - {0}", xpath));
            }
            switch (statType) {
                case WirelessStatisticType.Before:
                    return beginValue;
                case WirelessStatisticType.After:
                    return endValue;
                case WirelessStatisticType.Delta:
                default:
                    // Delta for doubles has no rollover handling; end minus begin is returned as
                    // is.
                    return endValue - beginValue;
            }
        }
        public double GetDoubleValue(string xpath) {
            return GetDoubleValue(xpath, WirelessStatisticType.After);
        }
        /// <summary>
        /// Returns the raw InnerText without parsing. A node missing on either side throws
        /// ArgumentException before statType is checked; Delta throws only after both nodes are
        /// found.
        /// </summary>
        public string GetStringValue(string xpath, WirelessStatisticType statType) {
            string beginText, endText;
            this.GetTextValues(xpath, out beginText, out endText);
            switch (statType) {
                case WirelessStatisticType.Before:
                    return beginText;
                case WirelessStatisticType.After:
                    return endText;
                case WirelessStatisticType.Delta:
                default:
                    throw new ArgumentException("Delta is not a valid WirelessStatisticType for a string value.");
            }
        }
        public string GetStringValue(string xpath) {
            return GetStringValue(xpath, WirelessStatisticType.After);
        }
        public Guid GetGuidValue(string xpath, WirelessStatisticType statType) {
            string beginText, endText;
            this.GetTextValues(xpath, out beginText, out endText);
            switch (statType) {
                case WirelessStatisticType.Before:
                    // new Guid throws FormatException when the chosen text is not a recognised
                    // Guid format; the other snapshot's text is fetched but not parsed, so it only
                    // has to exist.
                    return new Guid(beginText);
                case WirelessStatisticType.After:
                    return new Guid(endText);
                case WirelessStatisticType.Delta:
                default:
                    throw new ArgumentException("Delta is not a valid WirelessStatisticType for a Guid value.");
            }
        }
        public Guid GetGuidValue(string xpath) {
            return GetGuidValue(xpath, WirelessStatisticType.After);
        }

        /// <summary>
        /// Builds one child instance per node matched in the before snapshot, pairing the nth
        /// before node with the nth after node, so each child can be read with XPaths relative to
        /// its matched node.
        /// </summary>
        public WirelessStatisticsInformation[] GetWirelessStatisticsInformation(string xpath) {
            XmlNodeList beginInfo = BeginWirelessInfo.SelectNodes(xpath);
            XmlNodeList endInfo = EndWirelessInfo.SelectNodes(xpath);
            List<WirelessStatisticsInformation> returnValue = new List<WirelessStatisticsInformation>();
            // The loop follows the before count only. Extra after nodes are ignored, and if the
            // after list is shorter its indexer returns null, so the constructor throws
            // ArgumentNullException.
            for (int count = 0; count < beginInfo.Count; count++) {
                WirelessStatisticsInformation info = new WirelessStatisticsInformation(beginInfo[count], endInfo[count]);
                returnValue.Add(info);
            }
            return returnValue.ToArray();
        }
        public XmlNodeList GetNodes(string xpath) {
            return GetNodes(xpath, WirelessStatisticType.After);
        }
        /// <summary>
        /// Returns the raw matches from one snapshot. Delta, or any other value, throws because two
        /// node lists have no difference.
        /// </summary>
        public XmlNodeList GetNodes(string xpath, WirelessStatisticType statsType) {
            switch (statsType) {
                case WirelessStatisticType.After:
                    return EndWirelessInfo.SelectNodes(xpath);
                case WirelessStatisticType.Before:
                    return BeginWirelessInfo.SelectNodes(xpath);
                case WirelessStatisticType.Delta:
                default:
                    throw new ArgumentException("WirelessStatisticType.Delta not supported for GetNodes()");
            }
        }

        /// <summary>
        /// Shared by every typed getter: SelectSingleNode takes the first match in each snapshot,
        /// and the xpath must match in both.
        /// </summary>
        private void GetTextValues(string xpath, out string beforeValue, out string afterValue) {
            XmlNode beginNode = BeginWirelessInfo.SelectSingleNode(xpath);
            XmlNode endNode = EndWirelessInfo.SelectSingleNode(xpath);
            // A miss on either side throws ArgumentException with the xpath as its message, so no
            // getter returns a value read from one snapshot only.
            if (beginNode == null || endNode == null) {
                throw new ArgumentException(xpath);
            }
            beforeValue = beginNode.InnerText;
            afterValue = endNode.InnerText;
        }
        /// <summary>
        /// Element names are collected from the before snapshot only, then each is read from both
        /// snapshots. A name missing from the after snapshot makes GetStringValue throw
        /// ArgumentException.
        /// </summary>
        public XmlDocument GetUnknownAidStatisticsAsXml() {
            List<string> unknownStats = new List<string>();
            // Only direct element children whose names start with UNKNOWN_STAT are collected; text
            // nodes, comments and deeper descendants are skipped.
            foreach (XmlNode node in BeginWirelessInfo.SelectSingleNode("/WirelessStatistics/AidStats").ChildNodes) {
                if (node.NodeType == XmlNodeType.Element && node.Name.StartsWith("UNKNOWN_STAT")) {
                    unknownStats.Add(node.Name);
                }
            }
            XmlDocument returnValue = new XmlDocument();
            XmlDeclaration xmldecl = returnValue.CreateXmlDeclaration("1.0", "utf-8", null);
            XmlElement root = returnValue.CreateElement("UNKNOWN_AID_STATISTICS");
            // While the new document has no root, DocumentElement is null and InsertBefore appends
            // the declaration, so it stays ahead of the root appended next.
            returnValue.InsertBefore(xmldecl, returnValue.DocumentElement);
            returnValue.AppendChild(root);
            foreach (string stat in unknownStats) {
                // The path is absolute, so it resolves from the document root even when this
                // instance wraps a nested node. A name that appears twice yields two entries, both
                // holding the first match's text.
                string statXpath = string.Format(CultureInfo.InvariantCulture, "/WirelessStatistics/AidStats/{0}", stat);
                XmlElement statrootNode = returnValue.CreateElement(stat);
                XmlElement beforeNode = returnValue.CreateElement("BEFORE");
                XmlElement afterNode = returnValue.CreateElement("AFTER");
                // Each stat becomes an element of the same name holding BEFORE and AFTER children
                // with the text from each snapshot.
                XmlText beforeText = returnValue.CreateTextNode(this.GetStringValue(statXpath, WirelessStatisticType.Before));
                XmlText afterText = returnValue.CreateTextNode(this.GetStringValue(statXpath, WirelessStatisticType.After));
                beforeNode.AppendChild(beforeText);
                afterNode.AppendChild(afterText);
                statrootNode.AppendChild(beforeNode);
                statrootNode.AppendChild(afterNode);
                root.AppendChild(statrootNode);
            }
            return returnValue;
        }
        /// <summary>
        /// Gets the current user-defined object that qualifies or contains information about an asynchronous operation.
        /// </summary>
        /// <returns>This property is not supported.</returns>
        public object AsyncState {
            // No state object is carried with this result.
            get {
                return null;
            }
        }
        /// <summary>
        /// Gets a <see cref="T:System.Threading.WaitHandle"/> that is used to wait for an asynchronous operation to complete.
        /// </summary>
        /// <returns>
        /// A wait handle that is always signaled.
        /// </returns>
        public WaitHandle AsyncWaitHandle {
            // Each access creates a new event that is already signaled, so waiting on it returns
            // at once; this object keeps no reference to the handle.
            get {
                return new ManualResetEvent(true);
            }
        }
        /// <summary>
        /// Gets a value that indicates whether the asynchronous operation completed synchronously.
        /// </summary>
        /// <returns>
        /// This property will always return FALSE.
        /// </returns>
        public bool CompletedSynchronously {
            get {
                return false;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the asynchronous operation has completed.
        /// </summary>
        /// <returns>
        /// This property will always return TRUE.
        /// </returns>
        public bool IsCompleted {
            // Reported as complete from construction onward, in line with the signaled wait
            // handle.
            get {
                return true;
            }
        }
    }
}
