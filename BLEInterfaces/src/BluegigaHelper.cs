using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace BLEInterfaces
{
    /// <summary>
    /// The table of the dongle's responses and events that this transceiver sends or receives, and
    /// the conversions its messages need.
    /// </summary>
    public static class BluegigaHelper
    {
        /// <summary>
        /// Written only by the static constructor and only read after that.
        /// </summary>
        private static readonly Dictionary<int, BlueGigaMessageInfo> _messageInfos = new Dictionary<int, BlueGigaMessageInfo>();

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so a second entry with the same type, class and
        /// id would make type initialization fail and every later use of BluegigaHelper throw
        /// TypeInitializationException.
        /// </summary>
        static BluegigaHelper()
        {
            // Responses. The offsets count from the first header byte, so the first payload byte is
            // at 4.
            AddResponse(ClassEnum.System, 0x00, "system_reset", 0, false, 0);
            // This reply holds only the slot count and no result code, so the offset is 0.
            AddResponse(ClassEnum.System, 0x06, "system_get_connections", 0, false, 0);
            AddResponse(ClassEnum.System, 0x08, "system_get_info", 0, false, 0);
            AddResponse(ClassEnum.Flash, 0x03, "flash_ps_save", 4, false, 0);
            AddResponse(ClassEnum.Flash, 0x04, "flash_ps_load", 4, false, 0);
            // handle, offset, then the result.
            AddResponse(ClassEnum.Attributes, 0x01, "attributes_read", 8, false, 0);
            // For connection commands the handle is the first payload byte, at 4, and the two-byte
            // result follows at 5.
            AddResponse(ClassEnum.Connection, 0x00, "connection_disconnect", 5, true, 4);
            // This reply holds the connection byte and a signed strength, with no result code.
            AddResponse(ClassEnum.Connection, 0x01, "connection_get_rssi", 0, true, 4);
            AddResponse(ClassEnum.Connection, 0x02, "connection_update", 5, true, 4);
            // This reply holds the connection byte and a length-prefixed map, with no result code.
            AddResponse(ClassEnum.Connection, 0x04, "connection_channel_map_get", 0, true, 4);
            AddResponse(ClassEnum.Connection, 0x05, "connection_channel_map_set", 5, true, 4);
            AddResponse(ClassEnum.AttClient, 0x01, "attclient_read_by_group_type", 5, true, 4);
            AddResponse(ClassEnum.AttClient, 0x02, "attclient_read_by_type", 5, true, 4);
            AddResponse(ClassEnum.AttClient, 0x03, "attclient_find_information", 5, true, 4);
            AddResponse(ClassEnum.AttClient, 0x04, "attclient_read_by_handle", 5, true, 4);
            AddResponse(ClassEnum.AttClient, 0x06, "attclient_write_command", 5, true, 4);
            AddResponse(ClassEnum.SM, 0x00, "sm_encrypt_start", 5, true, 4);
            AddResponse(ClassEnum.SM, 0x01, "sm_set_bondable_mode", 0, false, 0);
            AddResponse(ClassEnum.SM, 0x02, "sm_delete_bonding", 4, false, 0);
            AddResponse(ClassEnum.SM, 0x05, "sm_get_bonds", 0, false, 0);
            // GAP procedures name no connection, so the result is the first payload bytes at 4 and
            // the handle offset stays 0.
            AddResponse(ClassEnum.GAP, 0x02, "gap_discover", 4, false, 0);
            // The result comes first and the new connection's handle after it; the link does not
            // exist yet when the command is sent.
            AddResponse(ClassEnum.GAP, 0x03, "gap_connect_direct", 4, false, 6);
            AddResponse(ClassEnum.GAP, 0x04, "gap_end_procedure", 4, false, 0);
            AddResponse(ClassEnum.GAP, 0x06, "gap_set_filtering", 4, false, 0);
            AddResponse(ClassEnum.GAP, 0x07, "gap_set_scan_parameters", 4, false, 0);
            // This reply has no payload, so there is no result code to read.
            AddResponse(ClassEnum.Hardware, 0x0C, "hardware_set_txpower", 0, false, 0);
            AddResponse(ClassEnum.Test, 0x00, "test_phy_tx", 0, false, 0);
            AddResponse(ClassEnum.Test, 0x01, "test_phy_rx", 0, false, 0);
            AddResponse(ClassEnum.Test, 0x02, "test_phy_end", 0, false, 0);
            AddResponse(ClassEnum.Test, 0x03, "test_phy_reset", 0, false, 0);
            AddResponse(ClassEnum.Test, 0x04, "test_get_channel_map", 0, false, 0);
            // The debug reply is raw bytes, with no result code to read.
            AddResponse(ClassEnum.Test, 0x05, "test_debug", 0, false, 0);
            AddResponse(ClassEnum.Test, 0x06, "test_channel_mode", 0, false, 0);

            // Events.
            AddEvent(ClassEnum.System, 0x00, "system_boot", 0, false, 0);
            AddEvent(ClassEnum.System, 0x06, "system_protocol_error", 4, false, 0);
            AddEvent(ClassEnum.Connection, 0x00, "connection_status", 0, true, 4);
            // The handle is at 4 and the two-byte disconnect reason at 5 is read as the result
            // code.
            AddEvent(ClassEnum.Connection, 0x04, "connection_disconnected", 5, true, 4);
            AddEvent(ClassEnum.AttClient, 0x01, "attclient_procedure_completed", 5, true, 4);
            AddEvent(ClassEnum.AttClient, 0x02, "attclient_group_found", 0, true, 4);
            AddEvent(ClassEnum.AttClient, 0x04, "attclient_find_information_found", 0, true, 4);
            AddEvent(ClassEnum.AttClient, 0x05, "attclient_attribute_value", 0, true, 4);
            AddEvent(ClassEnum.SM, 0x01, "sm_bonding_fail", 5, true, 4);
            AddEvent(ClassEnum.SM, 0x04, "sm_bond_status", 0, false, 0);
            // A scan report belongs to no connection.
            AddEvent(ClassEnum.GAP, 0x00, "gap_scan_response", 0, false, 0);
        }

        /// <summary>
        /// Puts the type in bits 16 to 23, the class in bits 8 to 15 and the id in bits 0 to 7; a
        /// type byte of 1, class 4 and id 5 give 0x010405.
        /// </summary>
        private static int Key(MessageTypeEnum messageType, ClassEnum messageClass, byte messageId)
        {
            return ((byte)messageType << 16) | ((int)messageClass << 8) | messageId;
        }

        /// <summary>
        /// Only the type part of the key differs from AddEvent, so a response and an event that
        /// share class and id, such as connection 0x00 (connection_disconnect and
        /// connection_status), have separate entries.
        /// </summary>
        private static void AddResponse(ClassEnum messageClass, byte messageId, string name, int errorCodeOffset, bool requiresConnection, int connectionHandleOffset)
        {
            _messageInfos.Add(Key(MessageTypeEnum.Response, messageClass, messageId), new BlueGigaMessageInfo(name, errorCodeOffset, requiresConnection, connectionHandleOffset));
        }

        private static void AddEvent(ClassEnum messageClass, byte messageId, string name, int errorCodeOffset, bool requiresConnection, int connectionHandleOffset)
        {
            _messageInfos.Add(Key(MessageTypeEnum.Event, messageClass, messageId), new BlueGigaMessageInfo(name, errorCodeOffset, requiresConnection, connectionHandleOffset));
        }

        /// <summary>
        /// A message missing from the table is named as unknown and read as carrying no result
        /// and no connection.
        /// </summary>
        public static BlueGigaMessageInfo GetBlueGigaMessageInfo(MessageTypeEnum messageType, ClassEnum messageClass, byte messageId)
        {
            BlueGigaMessageInfo info;
            if (_messageInfos.TryGetValue(Key(messageType, messageClass, messageId), out info))
            {
                return info;
            }

            // The id prints as two lower-case hex digits, so event id 0x1F is named "Unknown Event
            // 0x1f"; every type other than Event is named as a response.
            var name = string.Format(CultureInfo.InvariantCulture, "{0} 0x{1:x2}",
                messageType == MessageTypeEnum.Event ? "Unknown Event" : "Unknown Response", messageId);
            // A new object on each call, not kept in the table; the zero offsets tell the caller
            // there is no result code and no connection handle to read.
            return new BlueGigaMessageInfo(name, 0, false, 0);
        }

        public static string GetErrorString(BLEError error)
        {
            string text;
            // Any code not listed still gets its number printed after "Unknown error".
            switch (error)
            {
                case BLEError.Success: text = "Success"; break;
                case BLEError.WrongState: text = "Device in wrong state"; break;
                case BLEError.OutOfMemory: text = "Out of memory"; break;
                case BLEError.Timeout: text = "Command timed out"; break;
                case BLEError.NotConnected: text = "Not connected"; break;
                case BLEError.ConnectionTimeout: text = "Connection timeout"; break;
                case BLEError.ConnectionLimitExceeded: text = "Connection limit exceeded"; break;
                case BLEError.RemoteUserTerminated: text = "Remote user terminated connection"; break;
                case BLEError.ConnectionTerminatedByLocalHost: text = "Connection terminated by local host"; break;
                case BLEError.LLResponseTimeout: text = "Link layer response timeout"; break;
                case BLEError.ControllerBusy: text = "Controller busy"; break;
                case BLEError.ConnectionFailedToBeEstablished: text = "Connection failed to be established"; break;
                default: text = "Unknown error"; break;
            }

            // x4 pads to four lower-case hex digits, so a code of 0x5 prints as "(0x0005)".
            return string.Format(CultureInfo.InvariantCulture, "{0} (0x{1:x4})", text, (int)error);
        }

        /// <summary>
        /// Upper-case hex digits separated by spaces, e.g. "00 0F 06 03".
        /// </summary>
        public static string ByteArrayToHexString(byte[] data)
        {
            // Three characters per byte covers two digits and one separator; an empty array gives
            // an empty string.
            var text = new StringBuilder(data.Length * 3);
            foreach (var b in data)
            {
                // The separator goes before every byte except the first, so there is no trailing
                // space.
                if (text.Length > 0)
                {
                    text.Append(' ');
                }

                text.Append(b.ToString("X2", CultureInfo.InvariantCulture));
            }

            return text.ToString();
        }

        /// <summary>
        /// Reads a length-prefixed byte array: one length byte, then that many bytes.
        /// </summary>
        public static byte[] GetData(IntPtr pLength)
        {
            // The length byte limits the block to 0 to 255 bytes; 03 AA BB CC at pLength gives {
            // AA, BB, CC }, and a length of 0 gives an empty array.
            var data = new byte[Marshal.ReadByte(pLength)];
            // Marshal.Copy does no bounds check on unmanaged memory, so the caller must point at a
            // message holding that many bytes past the length byte.
            Marshal.Copy(pLength + 1, data, 0, data.Length);
            return data;
        }

        /// <summary>
        /// Turns a characteristic value into the given type: text is read as UTF-8, anything else
        /// as the bytes of a value laid out as in memory.
        /// </summary>
        public static object FromByteArray(byte[] data, Type type)
        {
            // Only the exact string type takes this path, and every byte is decoded with no length
            // check.
            if (type == typeof(string))
            {
                return Encoding.UTF8.GetString(data);
            }

            // Too few bytes throw, and bytes past the type's size are ignored: for an int, 2 bytes
            // throw and 6 bytes read only the first 4, in the machine's byte order.
            if (data.Length < Marshal.SizeOf(type))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "{0} bytes are too few for a {1}.", data.Length, type.Name), nameof(data));
            }

            // Pinning keeps the array from moving while PtrToStructure reads through its address;
            // freeing it in finally releases the pin even when the read throws.
            var handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure(handle.AddrOfPinnedObject(), type);
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// The reverse of FromByteArray.
        /// </summary>
        public static byte[] ToByteArray(object value)
        {
            var text = value as string;
            if (text != null)
            {
                // The text goes out with no length prefix or terminator.
                return Encoding.UTF8.GetBytes(text);
            }

            // The buffer is exactly the marshalled size of the value.
            var data = new byte[Marshal.SizeOf(value)];
            var handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                // fDeleteOld is false because the new buffer holds no earlier structure whose
                // memory would need freeing.
                Marshal.StructureToPtr(value, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }

            // The array is returned only after it has been unpinned.
            return data;
        }
    }
}
