/*
 * Exercises Bluegiga BLE handling on raw byte messages with no dongle attached. Commands are
 * framed into a TransferBuffer and compared byte for byte, responses are parsed through a pinned
 * copy of the message, and scan and connection events are fed to wait items to see when they
 * complete. The last test shows what an unopened transceiver does. Frames start with a four-byte
 * header: type (00 command or response, 80 event), payload length, class and message ID.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using BLEInterfaces;
using Xunit;

namespace BLEInterfaces.Tests
{
    public class BluegigaTests
    {
        /// <summary>
        /// Public address 00A1B2C3D4E5, which goes over the wire as E5 D4 C3 B2 A1 00.
        /// </summary>
        private static readonly BLEAddress Aid = new BLEAddress("00A1B2C3D4E5", true);

        // Runs the action on a native copy of the message, as the transceiver's receive buffer holds it.
        private static void WithMessage(byte[] message, Action<MessageHeader, IntPtr> action)
        {
            // Pinning keeps the array from moving while handlers read through the pointer; it is
            // released in finally.
            var handle = GCHandle.Alloc(message, GCHandleType.Pinned);
            try
            {
                var p = handle.AddrOfPinnedObject();
                // The header is read from the start of the message, and the handler gets the
                // pointer to the whole message, so its offsets count from the header.
                action((MessageHeader)Marshal.PtrToStructure(p, typeof(MessageHeader)), p);
            }
            finally
            {
                handle.Free();
            }
        }

        private static byte[] Frame(BluegigaCommandBase command)
        {
            using (var buffer = new TransferBuffer())
            {
                // The bytes are copied out before the using block disposes the buffer.
                command.LoadTransferBuffer(buffer);
                var bytes = new byte[buffer.TransferSize];
                Marshal.Copy(buffer.Buffer, bytes, 0, bytes.Length);
                return bytes;
            }
        }

        [Fact]
        public void ConnectDirectIsFramedAndItsResponseParsed()
        {
            var connect = new CommandGAPConnectDirect(Aid, 6, 12, 100, 0);
            // Header 00 0F 06 03 gives 15 payload bytes: the reversed address, type 00, then 6,
            // 12, 100 and 0 as little-endian 16-bit values (6+1+4×2 = 15).
            Assert.Equal(new byte[] { 0x00, 0x0F, 0x06, 0x03, 0xE5, 0xD4, 0xC3, 0xB2, 0xA1, 0x00, 0x00, 0x06, 0x00, 0x0C, 0x00, 0x64, 0x00, 0x00, 0x00 }, Frame(connect));
            // Connect-direct is the command that creates a connection, so it needs none.
            Assert.False(connect.RequiresConnection);

            // A second payload goes after a length byte.
            Assert.Equal(new byte[] { 0x00, 0x06, 0x04, 0x06, 0x01, 0x10, 0x00, 0x02, 0xAA, 0xBB }, Frame(new CommandWrite(1, 0x0010, new byte[] { 0xAA, 0xBB })));

            // Response: result 0x0181 (wrong state), then the connection handle 5.
            WithMessage(new byte[] { 0x00, 0x03, 0x06, 0x03, 0x81, 0x01, 0x05 }, (header, p) =>
            {
                // A response uses the same type byte 00 as a command; its payload here is three
                // bytes long.
                Assert.Equal(MessageTypeEnum.Response, header.MessageType);
                Assert.Equal(ClassEnum.GAP, header.MessageClass);
                Assert.Equal(3, header.MessageLength);
                // The info gives the error code's offset; bytes 81 01 read as 0x0181.
                var info = BluegigaHelper.GetBlueGigaMessageInfo(header.MessageType, header.MessageClass, header.MessageId);
                Assert.Equal(BLEError.WrongState, (BLEError)Marshal.ReadInt16(p, info.ErrorCodeOffset));
                ((BluegigaCommandBase)connect).SetResponse(p);
                // The handle, 5, is the byte after the two-byte result.
                Assert.Equal(5, connect.response.Connection);
            });
        }

        [Fact]
        public void ScanResponseEventGivesOneDevicePerAddressWithItsAdvertisements()
        {
            var uuid = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
            // Flags 06, a complete 128-bit UUID list, then a structure cut short, which ends parsing.
            var ads = new byte[] { 0x02, 0x01, 0x06, 0x11, 0x07 }.Concat(uuid).Concat(new byte[] { 0x05, 0xFF, 0xBA, 0x00 }).ToArray();
            // C4 is the RSSI (-60 as a signed byte), then packet type 00, the reversed address,
            // address type 00, bond FF and the advertisement length.
            var payload = new byte[] { 0xC4, 0x00, 0xE5, 0xD4, 0xC3, 0xB2, 0xA1, 0x00, 0x00, 0xFF, (byte)ads.Length }.Concat(ads).ToArray();
            // The header 80, length, 06, 00 marks a GAP scan-response event.
            var message = new byte[] { 0x80, (byte)payload.Length, 0x06, 0x00 }.Concat(payload).ToArray();

            var scan = new ScanResponseWaitItem(false);
            // The filter takes colon-separated text and matches the parsed address.
            scan.AddAddresses(new[] { "00:A1:B2:C3:D4:E5" }.ToList());
            WithMessage(message, scan.HandleEvent);
            // Feeding the same message twice still leaves one device, and one scan-response entry
            // on it.
            WithMessage(message, scan.HandleEvent);
            // Index 6 is the first address byte (4 header bytes, RSSI, packet type), so the
            // address changes from E5.
            message[6] = 0x99; // another sender, not in the address filter
            WithMessage(message, scan.HandleEvent);

            var device = scan.DiscoveryList.Single();
            Assert.Equal(Aid, device.Address);
            Assert.Equal(-60, device.SignalStrength);
            // Only the two complete structures are kept; the last one declares five bytes but only
            // three follow.
            Assert.Equal(new[] { AdvertismentDataType.Flags, AdvertismentDataType.CompleteUuid128 }, device.Advertisements.Select(a => a.AdvertismentDataType).ToArray());
            // RawValue holds the bytes after the type byte, in the order received.
            Assert.Equal(uuid, device.Advertisements[1].RawValue);
            Assert.Single(device.ScanResponseData);
            // Receiving the filtered device does not complete the item.
            Assert.False(scan.Complete);
        }

        [Fact]
        public void ConnectionEventsCompleteTheirWaitItemsOnlyWhenTheyMatch()
        {
            // Slot status events: handle, flags, address and type, interval, timeout, latency, bond.
            Func<byte, byte, byte[]> status = (handle, flags) => new byte[] { 0x80, 0x10, 0x03, 0x00, handle, flags, 0xE5, 0xD4, 0xC3, 0xB2, 0xA1, 0x00, 0x00, 0x08, 0x00, 0x64, 0x00, 0x00, 0x00, 0xFF };

            // With flag None, status events for every slot are collected; here handles 0 and 1.
            var slots = new ConnectionStatusWaitItem(ConnectionStatusFlag.None);
            WithMessage(status(0, 0x01), slots.HandleEvent);
            WithMessage(status(1, 0x00), slots.HandleEvent);
            Assert.False(slots.Complete); // the slot count is not known yet
            slots.MaxConnections = 2;
            // Two slot events and two slots make the item complete.
            Assert.True(slots.Complete);

            var encrypted = new ConnectionStatusWaitItem(ConnectionStatusFlag.Connected | ConnectionStatusFlag.Encrypted);
            // Until ConnectionHandle is set, this event for handle 1 is not recorded.
            WithMessage(status(1, 0x03), encrypted.HandleEvent);
            encrypted.ConnectionHandle = 0;
            // Flags 01 carry only Connected, so Connected|Encrypted is not reached; 03 carries
            // both.
            WithMessage(status(0, 0x01), encrypted.HandleEvent);
            Assert.False(encrypted.Complete);
            WithMessage(status(0, 0x03), encrypted.HandleEvent);
            Assert.True(encrypted.Complete);
            // Only the one matching event was kept; interval 8 comes from bytes 08 00.
            Assert.Equal(8, encrypted.EventPayloadsReceived.Single().ConnectionInterval);

            bool called = false;
            var disconnected = new ConnectionDisconnectedWaitItem(null, () => called = true) { ConnectionHandle = 1 };
            // Disconnect event (class 03, ID 04) for handle 0 with reason bytes 13 02; it does not
            // match handle 1.
            WithMessage(new byte[] { 0x80, 0x03, 0x03, 0x04, 0x00, 0x13, 0x02 }, disconnected.HandleEvent);
            Assert.False(disconnected.Complete);
            // Handle 1 matches: the callback runs, and reason 0x0213 is RemoteUserTerminated.
            WithMessage(new byte[] { 0x80, 0x03, 0x03, 0x04, 0x01, 0x13, 0x02 }, disconnected.HandleEvent);
            Assert.True(called);
            Assert.Equal(BLEError.RemoteUserTerminated, disconnected.EventPayload.Reason);
        }

        [Fact]
        public void WithoutADongleNothingIsFoundAndCommandsFail()
        {
            var transceiver = new BluegigaBLETransceiver(new BLETransceiverInfo("COM250", "Bluegiga"));

            // ThrowsAny accepts any exception type, because Open fails in whatever way the port
            // does.
            Assert.ThrowsAny<Exception>(() => transceiver.Open());
            Assert.False(transceiver.IsOpen());
            // Scanning an unopened transceiver returns an empty list instead of throwing.
            Assert.Empty(transceiver.ScanForDevices());
            // A command fails with a response exception whose code is Unknown, since no reply
            // carries a real code.
            var e = Assert.Throws<BlueGigaResponseException>(() => transceiver.GetFirmwareVersion());
            Assert.Equal(BLEError.Unknown, e.ErrorCode);
        }
    }
}
