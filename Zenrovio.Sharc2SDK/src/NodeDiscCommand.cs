using System;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

namespace Zenrovio.Sharc2SDK
{   /// <summary>
    /// All commands for "node discovery"
    /// </summary>
    internal class NodeDiscCommand
    {

        #region Structures for input/output response
        /// <summary>
        /// The request is a single byte: 0x01 asks the programmer to flush, 0x00 does not.
        /// </summary>
        private struct InputRequestPayload
        {
            public byte m_Flush;
            public int GetSizeOf { get { return 1; } } // Constant at 1 byte

            public InputRequestPayload( bool Flush )
            {
                if( Flush )
                {
                    m_Flush = 0x01;
                }
                else
                {
                    m_Flush = 0x00;
                }
            }            
            public byte[] ToByteArray()
            {
                byte[] Result = new byte[GetSizeOf];

                Result[0] = m_Flush;

                return Result;
            }

        }

        /// <summary>
        /// Output response to a "Node discovery request"
        /// </summary>
        private struct NodeDiscoveryResponse
        {
            #region Member Declarations
            public UInt32 m_Address;                //Address of the node that is being reported
            public ChannelID m_LastChannelID;       //Indicates the channel ID of the node being reported
            public byte m_NumRespOnVertAntenna;     //Indicates the cumulative number of responses received on the vertical antenna over a period of time
            public byte m_NumRespOnHorzAntenna;     //Indicates the cumulative number of responses received on the horizontal antenna over a period of time
            public byte m_Flags;                    //Specifies additional attributes
            public UInt16 m_TimeSinceHeardFrom;     //Indicates the amount of time since the programmer received a response from the node (units of seconds)
            public byte m_BatteryLevel;             //Indicates the cumulative response to a discovery request (BatteryLevel/100 * 1.3-V)
            public byte m_AvgSignalLevel;           //Indicates the average Signal Level the programmer sees the remote node at. Scale is -164 dBm to -60 dBm, with increments of 1 dBm
            public byte m_AvgNoiseLevel;            //Indicates the average Noise Level the programmer sees at the node. Scale is -164 dBm to -60 dBm, with Increments of 1 dBm
            public byte m_VendorDataLength;         //Indicates the size of the OPAQUE data. Can be set to 0.
            public byte[] m_VendorData;             //Contains the OPAQUE VENDOR      
            #endregion Member Declarations
            /// <summary>
            /// Each entry is 15 fixed bytes (4 address, 2 channel, 1 vertical, 1 horizontal, 1
            /// flags, 2 time, 1 battery, 1 signal, 1 noise, 1 vendor length) followed by
            /// m_VendorDataLength bytes of vendor data.
            /// </summary>
            public static int GetSizeOf      
            {
                get 
                {
                    //Fixed part of an entry, without the vendor data
                    return 15;
                } 
            }
          
            /// <summary>
            /// Constructor to generate the structure given a payload
            /// </summary>
            /// <param name="payload"></param>
            /// <param name="dataStartingIndex"></param>
            internal NodeDiscoveryResponse(byte[] payload, int dataStartingIndex)
            {                
                // Field offsets must match GetSizeOf; the vendor length at offset 14 is the last
                // fixed byte, and vendor data begins at offset 15.
                this.m_Address = HelperMethods.GetUInt32FromByteBuffer(payload, dataStartingIndex);
                this.m_LastChannelID = new ChannelID(HelperMethods.GetUInt16FromByteBuffer(payload, dataStartingIndex + 4));
                this.m_NumRespOnVertAntenna = payload[dataStartingIndex + 6];
                this.m_NumRespOnHorzAntenna = payload[dataStartingIndex + 7];
                this.m_Flags = payload[dataStartingIndex + 8];
                this.m_TimeSinceHeardFrom = HelperMethods.GetUInt16FromByteBuffer(payload, dataStartingIndex + 9);
                this.m_BatteryLevel = payload[dataStartingIndex + 11];
                this.m_AvgSignalLevel = payload[dataStartingIndex + 12];
                this.m_AvgNoiseLevel = payload[dataStartingIndex + 13];
                this.m_VendorDataLength = payload[dataStartingIndex + 14];
                // A zero vendor length leaves m_VendorData null, not an empty array, so callers
                // must handle null.
                if (this.m_VendorDataLength > 0)
                {
                    byte[] VendorData = new byte[this.m_VendorDataLength];
                    // Only the fixed 15 bytes are bounds-checked by the caller, so a vendor length
                    // running past the buffer makes Array.Copy throw ArgumentException.
                    Array.Copy(payload, dataStartingIndex + 15, VendorData, 0, this.m_VendorDataLength);
                    this.m_VendorData = VendorData;
                }
                else
                {
                    this.m_VendorData = null;
                }

            }
        }
        #endregion

        #region Constants
        private enum Constants
        {
            NodeDiscovery_CommandID     = 0x1204,
        }
        #endregion

        #region Member Declarations
        //ClassName used for logging
        private const string m_myClassName = "NodeDiscCommand";
        #endregion Member Declarations

        #region Properties
        private static string ClassName { get { return m_myClassName; } }
        #endregion Properties

        #region Construction
        public NodeDiscCommand()
        {
        }
        #endregion Construction

        /// <summary>
        /// Discover nodes with flush
        /// </summary>
        /// <param name="Programmer"></param>
        /// <returns></returns>
        public NodeDiscoveryResults DiscNodes(USBProgrammer Programmer)
        {
            InputRequestPayload InputPayload = new InputRequestPayload(true);
            byte[] InputData = InputPayload.ToByteArray();
            NodeDiscoveryResults Results;
            StarcomCommandResponseInfo Response;

            Logger.Instance.Log(ClassName, "DiscNodes", "ENTER");

            Response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.NodeDiscovery_CommandID, Programmer.GetLoginHandle(), (ushort)InputData.Length, InputData);

            Logger.Instance.Log(ClassName, "DiscNodes", "Performed a node discovery command");

            Results = ProcessGetResponse(Response);

            Logger.Instance.Log(ClassName, "DiscNodes", "EXIT");

            return Results;
        }

        /// <summary>
        /// Discover nodes, flushing as requested
        /// </summary>
        /// <param name="Programmer"></param>
        /// <param name="FlushFlag"></param>
        /// <returns></returns>
        public NodeDiscoveryResults DiscNodes(USBProgrammer Programmer, NODE_DISCOVERY_FLUSH FlushFlag)
        {
            InputRequestPayload InputPayload;
            byte[] InputData;
            NodeDiscoveryResults Results;
            StarcomCommandResponseInfo Response;

            if (FlushFlag == NODE_DISCOVERY_FLUSH.Yes)
            {
                 InputPayload = new InputRequestPayload(true);
            }
            else
            {
                InputPayload = new InputRequestPayload(false);
            }
            InputData = InputPayload.ToByteArray();

            Logger.Instance.Log(ClassName, "DiscNodes", "ENTER");

            Response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.NodeDiscovery_CommandID, Programmer.GetLoginHandle(), (ushort)InputData.Length, InputData);

            Logger.Instance.Log(ClassName, "DiscNodes", "Performed a node discovery command");

            Results = ProcessGetResponse(Response);

            Logger.Instance.Log(ClassName, "DiscNodes", "EXIT");

            return Results;
        }



        /// <summary>
        /// Process the response to the call.
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private NodeDiscoveryResults ProcessGetResponse(StarcomCommandResponseInfo response)
        {
            NodeDiscoveryResults Results;
            if (response.PayloadSize > 0)
            {
                Results = ParseNodeDiscoveryData(response.Payload);
            }
            else 
            {
                Results = new NodeDiscoveryResults();
            }
            return Results;
        }
        /// <summary>
        /// Parses the response payload from a "node discovery call"
        /// </summary>
        /// <param name="inputData"></param>
        /// <returns></returns>
        private NodeDiscoveryResults ParseNodeDiscoveryData(byte[] inputData)
        {
            int DataStarting = 0;
            NodeDiscoveryResults Results = new NodeDiscoveryResults();

            Logger.Instance.Log(ClassName, "ParseNodeDiscoveryData", "ENTER");
            Logger.Instance.Log(ClassName, "ParseNodeDiscoveryData", "Input data length -> " + inputData.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));

            //Parse each entry
            while (DataStarting < inputData.Length)
            {
                NodeDiscoveryResponse Response = ParseNodeDiscoveryResponse(inputData, DataStarting);

                //Ignore duplicate address
                //There should not ever be a duplicate address but just in case.
                if (!Results.ContainsAddress(Response.m_Address))
                {
                    NodeDiscoveryResults.NodeDiscoveryData DiscoveryData = CreateNodeDiscoveryData(Response);
                    Results.AddNodeDiscoveryData(Response.m_Address, DiscoveryData);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "ParseNodeDiscoveryData", "Duplicate Starcom address -> " + Response.m_Address.ToString( System.Globalization.CultureInfo.InvariantCulture));
                    Logger.Instance.LogArray(ClassName, "ParseNodeDiscoveryData", inputData.Length, inputData);
                }

                DataStarting += NodeDiscoveryResponse.GetSizeOf + Response.m_VendorDataLength;
            }

            Logger.Instance.Log(ClassName, "ParseNodeDiscoveryData", "EXIT");

            return Results;
        }        
        /// <summary>
        /// Takes the buffer of bytes and converts it into a Response structure
        /// </summary>
        /// <param name="inputData"></param>
        /// <param name="dataStartingIndex"></param>
        /// <returns></returns>
        private NodeDiscCommand.NodeDiscoveryResponse ParseNodeDiscoveryResponse(byte[] inputData, int dataStartingIndex)
        {
            NodeDiscoveryResponse Response;

            Logger.Instance.Log(ClassName, "ParseNodeDiscoveryResponse", "ENTER");
            Logger.Instance.Log(ClassName, "ParseNodeDiscoveryResponse", "Data Starting Index -> " + dataStartingIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));

            // Guards only the fixed part of an entry; trailing bytes shorter than 15 throw
            // InvalidDataException instead of being ignored.
            if ( (dataStartingIndex + NodeDiscoveryResponse.GetSizeOf) <= inputData.Length )
            {
                Response = new NodeDiscoveryResponse(inputData, dataStartingIndex);
            }
            else
            {
                Logger.Instance.Log(ClassName, "ParseNodeDiscoveryResponse", "Invalid response data (payload size)-> " + inputData.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));				
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size)-> " + inputData.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            Logger.Instance.Log(ClassName, "ParseNodeDiscoveryResponse", "EXIT");

            return Response;
        }
        private NodeDiscoveryResults.NodeDiscoveryData CreateNodeDiscoveryData(NodeDiscoveryResponse nodeDiscResp)
        {
            NodeDiscoveryResults.NodeDiscoveryData Data = new NodeDiscoveryResults.NodeDiscoveryData();

            Data.AvgSignalLevel = nodeDiscResp.m_AvgSignalLevel;
            Data.AvgNoiseLevel = nodeDiscResp.m_AvgNoiseLevel;
            Data.LastChannelID = nodeDiscResp.m_LastChannelID;
            Data.NumRespOnHorzAntenna = nodeDiscResp.m_NumRespOnHorzAntenna;
            Data.NumRespOnVertAntenna = nodeDiscResp.m_NumRespOnVertAntenna;
            Data.TimeSinceHeardFrom = nodeDiscResp.m_TimeSinceHeardFrom;
            Data.VendorData = nodeDiscResp.m_VendorData;
            // The raw battery byte is converted to volts first, and the percentage is derived from
            // those volts, so this order must stay.
            Data.BatteryLevel = HelperMethods.CalculateVolts(nodeDiscResp.m_BatteryLevel);
            Data.BatteryPercent = HelperMethods.CalculatePercentBasedOnVolts(Data.BatteryLevel);
            // Bit 0 of the flags byte marks a node that announced itself; other flag bits are not
            // used here.
            Data.SelfAnnounced = ((nodeDiscResp.m_Flags & 0x01) == 0x01);

            return Data;
        }


    }
}
