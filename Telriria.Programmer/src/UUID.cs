using System;
using Telriria.Programmer.Core.Log;
using Telriria.Programmer.Core.RPC.Model;

namespace Telriria.Programmer
{

    /// <summary>
    /// Uses <see cref="System.Guid"/> to represent UUIDs to identify services, characteristics
    /// or descriptors in Bluetooth LE communication.
    /// </summary>
    public class UUID : IEquatable<UUID>
    {
        #region Fields and properties
        /// <summary>
        /// Tail of the Bluetooth base UUID. A short value fills the first 8 hex digits, e.g. 0x180D
        /// becomes 0000180D-0000-1000-8000-00805F9B34FB.
        /// </summary>
        private const string GATTUUIDPostfix = "0000-1000-8000-00805F9B34FB";

        internal Guid UUIDRepresentation;
        #endregion

        #region CTOR

        /// <summary>
        /// Constructor given an existing <see cref="System.Guid"/>.
        /// <exception cref="ArgumentException">Thrown if cannot parse UUID.</exception>
        /// </summary>
        public UUID(Guid UUID)
        {
            UUIDRepresentation = UUID;
        }

        /// <summary>
        /// Constructor given a shortened UUID representation (16-bit int form) for Bluetooth LE and
        /// will construct internal representation using the assigned base UUID value.
        /// <exception cref="ArgumentException">Thrown if cannot parse UUID.</exception>
        /// </summary>
        public UUID(uint shortenedUUID)
        {
            UUIDRepresentation = ParseFromShortFormat(shortenedUUID);
        }

        /// <summary>
        /// Constructor given a shortened UUID representation (16, 32 or 128-bit form) for Bluetooth LE.
        /// <exception cref="ArgumentException">Thrown if cannot parse UUID.</exception>
        /// </summary>
        public UUID(string UUIDString)
        {
            // Strings of up to 8 characters are read as hex short forms ("180D" or "0000180D").
            // Longer strings must be full GUID text. Null throws NullReferenceException.
            if (UUIDString.Length <= 8)
                UUIDRepresentation = ParseFromShortFormat(uint.Parse(UUIDString, System.Globalization.NumberStyles.HexNumber));
            else
                UUIDRepresentation = Guid.Parse(UUIDString);
        }

        /// <summary>
        /// Constructor given a 128-bit wide UUID.
        /// <exception cref="ArgumentException">Thrown if cannot parse UUID.</exception>
        /// <exception cref="ArgumentNullException">Thrown if byteRepresentation is null.</exception>
        /// </summary>
        public UUID(byte[] byteRepresentation)
        {
            // Guid(byte[]) needs exactly 16 bytes. Its first three fields are little-endian, so
            // the byte order differs from the text order.
            UUIDRepresentation = new Guid(byteRepresentation);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Generates a new UUID.
        /// </summary>
        public static UUID NewUUID()
        {
            return new UUID(Guid.NewGuid());
        }

        /// <summary>
        /// Translates a shortened UUID into it's full version.
        /// <exception cref="FormatException">Throws if short form UUID cannot be parsed.</exception>
        /// </summary>
        internal Guid ParseFromShortFormat(uint shortFormUUID)
        {
            // X8 pads to 8 uppercase hex digits, e.g. 0x2A gives
            // "0000002A-0000-1000-8000-00805F9B34FB". The full 32-bit range fits.
            return Guid.Parse(string.Format("{0:X8}-{1}", shortFormUUID, GATTUUIDPostfix));
        }

        /// <summary>
        /// Converts to ProtoBuf serializable UUID.
        /// </summary>
        /// <returns></returns>
        internal Core.RPC.Model.UUID ToSerializableUUID()
        {
            // Sent as Guid.ToString() text, which UUID(string) parses back as a full GUID.
            return new Core.RPC.Model.UUID { Uuid = ToString() };
        }

        /// <summary>
        /// Converts to raw byte array.
        /// </summary>
        /// <returns>UUID byte array</returns>
        internal byte[] ToByteArray()
        {
            return UUIDRepresentation.ToByteArray();
        }
        #endregion

        #region IEquatable<UUID>
        public bool Equals(UUID other)
        {
            // Both sides use the same Guid formatting, so this matches Guid equality and agrees
            // with GetHashCode.
            return other.ToString().Equals(ToString(), StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (!(obj is UUID))
                return false;
            return Equals((UUID)obj);
        }

        public static bool operator ==(UUID lhs, object rhs)
        {
            // Must stay first: the lhs == null test below re-enters this operator, and this check
            // ends that call. Two nulls compare equal.
            if (ReferenceEquals(lhs, rhs))
                return true;
            if (rhs == null || lhs == null)
                return false;

            // A protobuf UUID or a string on the right is parsed and compared by value; an
            // unparsable string throws rather than returning false. With a string on the left, C#
            // uses reference equality instead.
            if (!(rhs is UUID)) // not a UUID instance
            {
                if (rhs is Telriria.Programmer.Core.RPC.Model.UUID)
                    return new UUID(((Core.RPC.Model.UUID)rhs).Uuid) == lhs;
                else if (rhs is string)
                    return new UUID((string)rhs) == lhs;

                return false;
            }

            return lhs.Equals((UUID)rhs);
        }

        public static bool operator !=(UUID lhs, object rhs)
        {
            return !(lhs == rhs);
        }

        public override int GetHashCode() => UUIDRepresentation.GetHashCode();
        public override string ToString() => UUIDRepresentation.ToString();
        #endregion

        /// <summary>
        /// Orders by bytes taken in comparisonByteOrder, not by Guid.CompareTo. Null operands
        /// throw.
        /// </summary>
        public static int Compare(UUID op1, UUID op2)
        {
            byte op1Byte, op2Byte;
            byte[] op1Array = new byte[16];
            byte[] op2Array = new byte[16];
            op1.ToByteArray().CopyTo(op1Array, 0);

            op2.ToByteArray().CopyTo(op2Array, 0);

            for (int i = 0; i < 16; i++)
            {
                op1Byte = op1Array[comparisonByteOrder[i]];
                op2Byte = op2Array[comparisonByteOrder[i]];

                if (op1Byte != op2Byte)
                    return op1Byte < op2Byte ? -1 : 1;
            }

            return 0; // Equal!
        }

        // Sorted first all of the most-significant bytes and last the less significant
        private static readonly int[] comparisonByteOrder =
            new int[] { 10, 11, 12, 13, 14, 15, 8, 9, 6, 7, 4, 5, 0, 1, 2, 3};
    }
}
