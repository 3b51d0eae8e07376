using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Encapsulates results of an inserted receiver ID measurement operation.
    /// </summary>
    public class ReceiverIDResults
    {
        /// <summary>
        /// 511 is the 9-bit mask (0x1FF); both counts are masked to 0..511, and 511 on both means
        /// no receiver was matched.
        /// </summary>
        private const int DEFAULT_RID_COUNT_VALUE = 511;
        /// <summary>
        /// Zero on both counts means the device has not yet measured and is reported as busy.
        /// </summary>
        private const int RID_COUNT_NOT_MEASURED_VALUE = 0;
        private const string RESISTIVE_ID_DEFAULT_XML_FILENAME = "ResistiveIDReceivers.xml";
        private const string RESISTIVE_ID_PELVITIX_XML_FILENAME = "ResistiveIDReceiversPelvitix.xml";
        private const int DIGITAL_RECEIVER_GAIN_TYPECODE = 1;
        private const int DIGITAL_RECEIVER_OUTPUT_TYPECODE = 2;
        private const int DIGITAL_RECEIVER_TYPE_TYPECODE = 3;
        private const int DIGITAL_RECEIVER_SENSOR_CAPABILITIES_TYPECODE = 5;
        /// <summary>
        /// Side value - left, right, unknown
        /// </summary>
        public Side Side { get; private set; }

        /// <summary>
        /// Receiver type
        /// </summary>
        public RICReceiverTypeEnum ReceiverType { get; private set; }

        /// <summary>
        /// Output value
        /// </summary>
        public int Output { get; private set; }

        /// <summary>
        /// Gain value
        /// </summary>
        public int Gain { get; private set; }

        /// <summary>
        /// Indicates the type of receiver ID
        /// </summary>
        public ReceiverIDType ReceiverIDType { get; private set; }

        /// <summary>
        /// Count1 value
        /// </summary>
        public int Count1 { get; private set; }

        /// <summary>
        /// Count2 value
        /// </summary>
        public int Count2 { get; private set; }

        /// <summary>
        /// Status of receiver ID determination.
        /// </summary>
        public ReceiverIDStatus Status { get; private set; }

        /// <summary>
        /// Elements that are missing keep their defaults; values that are present must parse or
        /// Enum.Parse or int.Parse throws.
        /// </summary>
        private static ReceiverIDResults GenerateFromXMLReceiver(XElement receiver, int count1, int count2)
        {
            ReceiverIDResults results = new ReceiverIDResults(ReceiverIDStatus.Successful, count1, count2);

            XElement receiverTypeElement = receiver.Element("ReceiverType");
            if (receiverTypeElement != null)
            {
                results.ReceiverType = (RICReceiverTypeEnum)Enum.Parse(typeof(RICReceiverTypeEnum), receiverTypeElement.Value);
            }

            XElement sideElement = receiver.Element("Side");
            if (sideElement != null)
            {
                results.Side = (Side)Enum.Parse(typeof(Side), sideElement.Value);
            }

            XElement outputElement = receiver.Element("Output");
            if (outputElement != null)
            {
                results.Output = int.Parse(outputElement.Value, CultureInfo.InvariantCulture);
            }

            XElement gainElement = receiver.Element("Gain");
            if (gainElement != null)
            {
                results.Gain = int.Parse(gainElement.Value, CultureInfo.InvariantCulture);
            }

            return results;
        }

        /// <summary>
        /// Creates a ReceiverIDResults instance with default values and a status of UnableToDetermineReceiver.
        /// </summary>
        public ReceiverIDResults()
        {
            SetDefaults();
        }

        /// <summary>
        /// Creates a ReceiverIDResults instance with the given status.
        /// </summary>
        /// <param name="status">The status of the inserted receiver ID process: Successful, UnableToDeterminReceiver, etc.</param>
        /// <param name="count1">The value of count1 in the results.</param>
        /// <param name="count2">The value of count2 in the results.</param>
        public ReceiverIDResults(ReceiverIDStatus status, int count1 = 0, int count2 = 0) : this()
        {
            Status = status;
            Count1 = count1;
            Count2 = count2;
        }

        /// <summary>
        /// Count1 and Count2 are not set here, so the parameterless constructor leaves them at 0.
        /// </summary>
        private void SetDefaults()
        {
            Side = default(Side);
            ReceiverType = default(RICReceiverTypeEnum);
            ReceiverIDType = ReceiverIDType.Unknown;
            Output = 0;
            Gain = 0;
            Status = ReceiverIDStatus.UnableToDetermineReceiver;
        }

        /// <summary>
        /// Parses a ReceiverIDResults instance from resistive ID data.
        /// </summary>
        /// <param name="data">Resistive ID data returned from instrument</param>
        /// <param name="catalog">The catalog to use to match Resistive receivers.</param>
        /// <returns>A populated ResultReceiverIDResults instance</returns>
        public static ReceiverIDResults ParseFromResistiveReceiverData(byte[] data, ReceiverIDCatalog catalog)
        {
            // Exactly 3 bytes are required; a null array throws NullReferenceException before this
            // check can return.
            if (data.Length != 3)
            {
                return new ReceiverIDResults(ReceiverIDStatus.InvalidData)
                {
                    ReceiverIDType = ReceiverIDType.ResistiveID
                };
            }

            // As defined by spec SKDS-0-SPC-00001
            int count1Value = (data[2] + (data[1] << 8)) & DEFAULT_RID_COUNT_VALUE;
            // The three bytes hold two 9-bit counts: count1 is the low 9 bits of data[1..2], and
            // count2 takes the next 9 bits up. Example: data {0x01, 0x02, 0x03} gives count1 =
            // 0x203 & 511 = 3 and count2 = (1 + 128) & 511 = 129.
            int count2Value = ((data[1] >> 1) + (data[0] << 7)) & DEFAULT_RID_COUNT_VALUE;
            int[] ridCounts = new int[] { count1Value, count2Value };

            int count1 = ridCounts[0];
            int count2 = ridCounts[1];

            // These sentinel checks come before the lookup so the XML file is not read for
            // unmatched or unmeasured data.
            if ((count1 == DEFAULT_RID_COUNT_VALUE) && (count2 == DEFAULT_RID_COUNT_VALUE))
            {
                // Failed to match receiver -- return ReceiverIDStatus of UnableToDetermineReceiver
                return new ReceiverIDResults(ReceiverIDStatus.UnableToDetermineReceiver, count1, count2)
                {
                    ReceiverIDType = ReceiverIDType.ResistiveID
                };
            }

            if ((count1 == RID_COUNT_NOT_MEASURED_VALUE) && (count2 == RID_COUNT_NOT_MEASURED_VALUE))
            {
                // Busy -- return ReceiverIDStatus of DeviceIsBusy
                return new ReceiverIDResults(ReceiverIDStatus.DeviceIsBusy, count1, count2)
                {
                    ReceiverIDType = ReceiverIDType.ResistiveID
                };
            }

            string lookupDocument = GetResistiveIDLookupFileForCatalog(catalog);

            try
            {
                // Any failure while loading or parsing, including a missing file or bad numbers,
                // is wrapped as an XmlException naming the lookup file.
                XElement receiver = FindMatchingXMLReceiverForRIDCounts(lookupDocument, count1, count2);

                var results = (receiver != null)
                                ? ReceiverIDResults.GenerateFromXMLReceiver(receiver, count1, count2)
                                : new ReceiverIDResults(ReceiverIDStatus.UnableToDetermineReceiver, count1, count2);
                results.ReceiverIDType = ReceiverIDType.ResistiveID;
                return results;
            }
            catch (Exception e)
            {
                throw new XmlException(string.Format(CultureInfo.InvariantCulture, "Unable to parse XML document: {0}", lookupDocument), e);
            }
        }

        private static string GetResistiveIDLookupFileForCatalog(ReceiverIDCatalog catalog)
        {
            // Only the Pelvitix catalog has its own file; every other catalog uses the default
            // file.
            if (catalog == ReceiverIDCatalog.Pelvitix)
            {
                return RESISTIVE_ID_PELVITIX_XML_FILENAME;
            }
            else
            {
                return RESISTIVE_ID_DEFAULT_XML_FILENAME;
            }
        }

        private static XElement FindMatchingXMLReceiverForRIDCounts(string xmlLookupDocument, int count1, int count2)
        {
            string path = Path.Combine(SDKAppSettings.ConfigPath, xmlLookupDocument);
            // The file is loaded again on every call, with no caching.
            XDocument rid_data = XDocument.Load(path);
            XElement receivers = rid_data.Element("RID_Data");
            IEnumerable<XElement> receiverList = receivers.Descendants("Receiver");

            // The first receiver whose ranges match wins, so overlapping ranges resolve in
            // document order.
            return receiverList.FirstOrDefault((XElement receiver) =>
            {
                return ReceiverIDResults.ReceiverMatchesCountsWithinTolerance(receiver, count1, count2);
            });
        }

        private static bool ReceiverMatchesCountsWithinTolerance(XElement receiver,
                                                                int countOne,
                                                                int countTwo)
        {
            XElement count1min = receiver.Element("Count1Min");
            XElement count2min = receiver.Element("Count2Min");
            XElement count1max = receiver.Element("Count1Max");
            XElement count2max = receiver.Element("Count2Max");

            // A receiver with any bound missing never matches instead of throwing.
            if (count1min == null || count1max == null || count2min == null || count2max == null)
            {
                return false;
            }

            int minCount1 = int.Parse(count1min.Value, CultureInfo.InvariantCulture);
            int minCount2 = int.Parse(count2min.Value, CultureInfo.InvariantCulture);
            int maxCount1 = int.Parse(count1max.Value, CultureInfo.InvariantCulture);
            int maxCount2 = int.Parse(count2max.Value, CultureInfo.InvariantCulture);

            // Both ranges are inclusive at each end, and both counts must fall inside their range.
            return (minCount1 <= countOne && countOne <= maxCount1 &&
                    minCount2 <= countTwo && countTwo <= maxCount2);
        }

        /// <summary>
        /// Returns true when one or both of the member Count1 and Count2 are not equal to their default values.
        /// </summary>
        public bool NonDefaultCountsSuccessfullyMeasured
        {
            get
            {
                // Both the 511 sentinel and the 0 not-measured value count as not measured.
                bool count1Changed = (Count1 != DEFAULT_RID_COUNT_VALUE && Count1 != RID_COUNT_NOT_MEASURED_VALUE);
                bool count2Changed = (Count2 != DEFAULT_RID_COUNT_VALUE && Count2 != RID_COUNT_NOT_MEASURED_VALUE);

                return count1Changed || count2Changed;
            }
        }

        /// <summary>
        /// Parses a ReceiverIDResults instance from digital receiver ID data.
        /// </summary>
        /// <param name="data">Digital data returned from instrument</param>
        /// <param name="side">specification of instrument side, to allow PL3 devices to respond</param>
        /// <returns>A populated ReceiverIDResults instance</returns>
        public static ReceiverIDResults ParseFromDigitalReceiverData(byte[] data, Side side)
        {
            //Dictionary to Hold the Parsed Data Values TypeCode, Values[]
            Dictionary<int, Int32[]> digitalReceiverData = new Dictionary<int, Int32[]>();

            using (var stream = new MemoryStream(data))
            using (var reader = new BinaryReader(stream, Encoding.BigEndianUnicode))
            {
                // Header fields are read in a fixed order and sizes (2,1,2,3,2,3,2,1 bytes, 16 in
                // all); only dataTableOffset is used afterwards.
                stream.Position = 0;

                //NumPackets-2 Bytes
                var numPackets = ConvertToInt(reader.ReadBytes(2));
                //Base 1 Block Data Byte 1
                var versionCode = ConvertToInt(reader.ReadBytes(1));
                //Sensor Type String
                var sensorTypeLenth = ConvertToInt(reader.ReadBytes(2));
                //Sensor Typestring byte[]
                var sensorTypeString = ConvertToInt(reader.ReadBytes(3));
                //Type Code / Value Table Offset
                var dataTableOffset = ConvertToInt(reader.ReadBytes(2));
                //Data Table
                var dataTableString = ConvertToInt(reader.ReadBytes(3));
                //User Data Table
                var userDataOffset = ConvertToInt(reader.ReadBytes(2));
                //Paddign Byte
                var padding = ConvertToInt(reader.ReadBytes(1));

                //Move to the Data Table
                stream.Position = dataTableOffset;

                //Type Code Table
                while (stream.Position < data.Length)
                {
                    //Typecode 2 Bytes
                    int typeCode = ConvertToInt(reader.ReadBytes(2));
                    //Len 2 bytes
                    int typeLen = ConvertToInt(reader.ReadBytes(2));
                    //Value - zero term array of ints
                    int[] values = ConvertToIntArray(reader.ReadBytes(typeLen));

                    // A repeated type code makes Dictionary.Add throw ArgumentException.
                    digitalReceiverData.Add(typeCode, values);

                }
            }

            // The status is forced to Successful below, whatever type codes were present.
            ReceiverIDResults results = new ReceiverIDResults();

            foreach (var receiverdata in digitalReceiverData)
            {
                switch (receiverdata.Key)
                {
                    case DIGITAL_RECEIVER_GAIN_TYPECODE:
                        // Each used value takes element 0, so an empty value array throws
                        // IndexOutOfRangeException.
                        results.Gain = receiverdata.Value[0];
                        break;

                    case DIGITAL_RECEIVER_OUTPUT_TYPECODE:
                        results.Output = receiverdata.Value[0];
                        break;

                    case DIGITAL_RECEIVER_TYPE_TYPECODE:
                        if (receiverdata.Value[0] == 0)
                        {
                            results.ReceiverType = RICReceiverTypeEnum.Standard;
                        }
                        else
                        {
                            int[] value;
                            bool success = digitalReceiverData.TryGetValue(DIGITAL_RECEIVER_SENSOR_CAPABILITIES_TYPECODE, out value);
                            // A nonzero type is WindScreenedGFR only when sensor capabilities
                            // (code 5) is present and equals 1; otherwise it is WindScreened.
                            results.ReceiverType = (success && value[0] == 1) ? RICReceiverTypeEnum.WindScreenedGFR : RICReceiverTypeEnum.WindScreened;
                        }
                        break;
                }
            }

            results.ReceiverIDType = ReceiverIDType.DigitalID;
            results.Side = side;
            results.Status = ReceiverIDStatus.Successful;

            return results;
        }

        /// <summary>
        /// The caller's array is reversed in place. BitConverter then reads little-endian, so a
        /// big-endian {0x01, 0x02} gives 0x0102 = 258.
        /// </summary>
        private static int ConvertToInt(byte[] input)
        {
            //Since the results are in Big Endian format we need to reverse the array.
            Array.Reverse(input);

            switch (input.Length)
            {
                case 1:
                    return input[0];

                case 2: //Don't need to ajust the bytes because they are already shifted to the correct positions.
                    // The result is a signed Int16, so 0xFFFF gives -1 instead of 65535.
                    return BitConverter.ToInt16(input, 0);

                case 3: //This just requires adding a padding byte to the end of the byte[].
                    // After the reversal the low byte comes first, so a zero high byte is
                    // appended; big-endian {0x01, 0x02, 0x03} gives 0x010203.
                    byte[] progIdArray = new byte[] { input[0], input[1], input[2], 0 }; //Sensor type string is big endian so pad the end of the array.
                    return BitConverter.ToInt32(progIdArray, 0);

                case 4:
                    return BitConverter.ToInt32(input, 0);
            }

            // An empty array also ends up here, since only lengths 1 to 4 are handled.
            throw new NotSupportedException("Can not convert more than 4 bytes into an Int");
        }

        private static int[] ConvertToIntArray(byte[] input)
        {
            // The length is rounded up, so 6 bytes give 2 ints: one full 4-byte int and one from
            // the 2 bytes left over.
            int[] returned = input.Length % 4 == 0 ? new int[input.Length / 4] : new int[input.Length / 4 + 1];
            int j = 0;

            for (int i = 0; i < input.Count(); i = i + 4)
            {
                if (i + 4 <= input.Count())
                {
                    returned[j] = ReceiverIDResults.ConvertToInt(new byte[] { input[i], input[i + 1], input[i + 2], input[i + 3] });
                }
                else
                {
                    // The skip j*4 equals i here, so the leftover 1 to 3 bytes are converted as a
                    // shorter big-endian value.
                    returned[j] = ReceiverIDResults.ConvertToInt(input.Skip(j * 4).ToArray());
                }
                j++;
            }

            return returned;
        }
    }
}
