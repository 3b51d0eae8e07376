/*
 * Covers remote-control address collection with the programmer. It defines the start and retrieve
 * command IDs and a six-byte result layout. ParseRemoteControlResponse decodes a reply into
 * RemoteControlResults and maps it to RemoteControlData, turning the indicator byte into a
 * well-known-address flag.
 */
using System;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System.Globalization;

namespace Zenrovio.Sharc2SDK
{
    internal class RemoteControlCommand
    {
        private const String m_myClassName = "RemoteControlCommand";
        private static String ClassName
        {
            get
            {
                return m_myClassName;
            }
        }
        #region commands

        private enum Constants
        {
            StartRemoteControlAddressCollection_CommandID = 0x1106,
            RetrieveRemoteControlAddresses_CommandID = 0x1107,

            WellKnownRemoteControlAddressIndicator = 0x01,
        }
        /// <summary>
        /// Reply layout: a four-byte first destination address at bytes 0 to 3, the unique address
        /// count at byte 4, and the well-known indicator at byte 5. GetSizeOf must match these
        /// offsets.
        /// </summary>
        private struct RemoteControlResults
        {
            #region public variables

            public UInt32 m_FirstDestAddressReceived;
            public byte m_UniqueDestAddressCount;
            public byte m_IsWellKnownAddress;

            public static Int32 GetSizeOf
            {
                get { return 6; }
            }
            #endregion

            public RemoteControlResults(byte[] data)
            {
                this.m_FirstDestAddressReceived = HelperMethods.GetUInt32FromByteBuffer(data, 0);
                this.m_UniqueDestAddressCount = data[4];
                this.m_IsWellKnownAddress = data[5];
            }
        }
        #endregion
        public RemoteControlCommand()
        {
        }

        public void StartAddressCollection(USBProgrammer Programmer)
        {
        }

        public RemoteControlData StopCollectionAndRetrieveAddresses(USBProgrammer Programmer)
        {
            return new RemoteControlData(false, (byte)0, 0);
        }

        private RemoteControlData ParseRemoteControlResponse(StarcomCommandResponseInfo response)
        {
            RemoteControlData RetVal = null;

            // A reply of at least six bytes is accepted, and any extra bytes are ignored. A
            // shorter reply is logged and thrown as InvalidDataException.
            if (response.PayloadSize >= RemoteControlResults.GetSizeOf)
            {
                Boolean IsWellKnown = false;
                RemoteControlResults Results = new RemoteControlResults(response.Payload);

                // Only an indicator byte of exactly 0x01 sets IsWellKnown, and any other value
                // leaves it false.
                if (Results.m_IsWellKnownAddress == (UInt32)Constants.WellKnownRemoteControlAddressIndicator)
                {
                    IsWellKnown = true;
                }

                RetVal = new RemoteControlData(IsWellKnown, Results.m_UniqueDestAddressCount, Results.m_FirstDestAddressReceived);

            }
            else
            {
                Logger.Instance.Log(RemoteControlCommand.ClassName, "ParseRemoteControlResponse", "Invalid response data (payload size) -> "
                    + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size) -> "
                    + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }

            return RetVal;
        }
    }  // <<== end class RemoteControlCommand
}
