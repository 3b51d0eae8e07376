using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Zenrovio.Framework.Serialization;
using Zenrovio.Rpc;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Remote
{
    /// <summary>
    /// Packs values into one buffer of length-prefixed byte blocks and reads them back, and splits
    /// large requests into parts.
    /// </summary>
    public static class SerializationExtensions
    {
        /// <summary>
        /// Lookup is by IsAssignableFrom in insertion order, so a type matching several entries
        /// uses the earliest.
        /// </summary>
        private static readonly Dictionary<Type, Func<object, byte[]>> _serializers =
            new Dictionary<Type, Func<object, byte[]>>
            {
                { typeof(byte[]), obj => obj as byte[] },
                { typeof(IGpbSerializable), obj => GpbSerializer.Serialize(obj as IGpbSerializable) },
                { typeof(int), obj => BitConverter.GetBytes((int)obj) },
                { typeof(bool), obj => BitConverter.GetBytes((bool)obj) },
                { typeof(string), obj => Encoding.UTF8.GetBytes((string)obj) },
                { typeof(Array), obj => Serialize(((Array)obj).Cast<object>().ToArray()) }
            };
        private static readonly byte[] _emptyArray = new byte[] {};

        private static byte[] DoSerialize(object obj)
        {
            foreach (KeyValuePair<Type, Func<object, byte[]>> kvp in _serializers)
            {
                // Use the first matching serializer
                if (kvp.Key.IsAssignableFrom(obj.GetType()))
                {
                    // A null element throws at obj.GetType() before any serializer is chosen.
                    return kvp.Value.Invoke(obj);
                }
            }

            // Types with no entry here, such as long or double, cannot be sent.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Each value becomes one length-prefixed block; Deserialize must read them back in the
        /// same order.
        /// </summary>
        public static byte[] Serialize(params object[] objects)
        {
            // Turn everything into a byte array
            byte[][] byteObjects = objects.Select(obj => DoSerialize(obj)).ToArray();

            // Compute the byte array buffer size given the byte arrays above and the length we'll add to store it
            int size = byteObjects.Select(d => CodedOutputStream.ComputeBytesSizeWithoutTag(d)).Sum();

            // Create the actual output stream
            byte[] buffer = new byte[size];
            CodedOutputStream outStream = CodedOutputStream.CreateInstance(buffer);

            // Now write the byte arrays (length-prepended) to the output stream
            foreach (byte[] bytes in byteObjects)
            {
                outStream.WriteBytesWithoutTag(bytes);
            }

            // Return the serialized data
            return buffer;
        }

        /// <summary>
        /// Values come back through the array elements, so the caller must pass an int or bool of
        /// the right type to pick the decoder. Strings and byte arrays are not read back here.
        /// </summary>
        public static void Deserialize(byte[] data, params object[] objects)
        {
            // Create the actual input stream
            CodedInputStream inStream = CodedInputStream.CreateInstance(data);

            // Deserializes each object
            for ( int i = 0; i < objects.Length; ++i )
            {
                // The checks are not exclusive; each one that matches consumes a further block
                // from the stream.
                if (objects[i] is IGpbSerializable)
                {
                    GpbSerializer.Deserialize( inStream.ReadBytes(), objects[i] as IGpbSerializable );
                }

                if (objects[i] is int)
                {
                    objects[i] = BitConverter.ToInt32( inStream.ReadBytes(), 0 );
                }

                if (objects[i] is bool)
                {
                    objects[i] = BitConverter.ToBoolean( inStream.ReadBytes(), 0 );
                }

                if (objects[i] is Array)
                {
                    object[] elements = ((Array)objects[i]).Cast<object>().ToArray();
                    Deserialize( inStream.ReadBytes(), elements );
                    Array.Copy( elements, (Array)objects[i], elements.Length );
                }
            }
        }


        public static byte[] Serialize(this ClientChannel channel, params object[] objects)
        {
            return Serialize( objects );
        }

        /// <summary>
        /// Sends one ordinary call when data fits in maxPacketSize, otherwise runs the multipart
        /// exchange.
        /// </summary>
        public static byte []SendToHost(this ClientChannel clientChannel, string operation, byte[] data, int maxPacketSize)
        {
            // Just use the standard SendToHost if it's small enough
            if ( data.Length <= maxPacketSize )
            {
                return clientChannel.SendToHost(operation, data);
            }

            // Compute the number of packets to send
            int nPackets = data.Length / maxPacketSize;
            // Rounds up, e.g. 2500 bytes with 1000-byte packets gives 2 plus 1, so 3 packets.
            nPackets += (((float)data.Length / (float)maxPacketSize) - nPackets > 0) ? 1 : 0;

            // Let the server know we're beginning a multipart request
            clientChannel.SendToHost("MultipartDispatcher_Begin", Serialize(clientChannel, new object[]{operation, data.Length, maxPacketSize, nPackets}));

            // Send the packets
            for (int i = 0; i < data.Length; i += Math.Min(maxPacketSize, (data.Length - i)))
            {
                // Copy the packet out of the array to be sent
                int packetSize = Math.Min(maxPacketSize, data.Length - i);
                byte[] packet = new byte[packetSize];
                Buffer.BlockCopy(data, i, packet, 0, packetSize);

                // Send the packet
                clientChannel.SendToHost("MultipartDispatcher", packet);
            }

            // Begin the response
            clientChannel.SendToHost("MultipartDispatcher_BeginResponse", _emptyArray);

            // Wait for the response
            byte[] responseSize;
            // Polls with no timeout; this blocks until the host returns a non-empty size header.
            do
            {
                responseSize = clientChannel.SendToHost("MultipartDispatcher_ResponseAvailable", _emptyArray);
                Thread.Sleep(10);
            }
            while (responseSize.Length == 0);

            // Deserialize the size
            CodedInputStream stream = CodedInputStream.CreateInstance(responseSize);
            // The header is three blocks in order: total bytes, packet size and packet count. The
            // packet size is read only to advance the stream.
            int numBytes = BitConverter.ToInt32(stream.ReadBytes(), 0);
            int pktSize = BitConverter.ToInt32(stream.ReadBytes(), 0);
            int numPackets = BitConverter.ToInt32(stream.ReadBytes(), 0);

            // A negative size would make the array allocation throw, so it is reported as a bad
            // header.
            if (numBytes < 0 || numPackets < 0)
            {
                throw new InvalidOperationException("The multipart response header is invalid.");
            }

            // Receive the response in parts
            byte[] response = new byte[numBytes];
            int offset = 0;
            for ( int i = 0; i < numPackets; ++i )
            {
                // Receive the next piece of the response
                byte[] packetData = clientChannel.SendToHost("MultipartDispatcher_GetResponse", _emptyArray);
                // Prevents writing past the buffer announced in the header. If fewer bytes arrive
                // than announced, the tail stays zero.
                if (packetData == null || packetData.Length > response.Length - offset)
                {
                    throw new InvalidOperationException("The multipart response exceeds its announced size.");
                }
                Buffer.BlockCopy(packetData, 0, response, offset, packetData.Length);
                offset += packetData.Length;
            }

            // Return the response
            return response;
        }


    }
}
