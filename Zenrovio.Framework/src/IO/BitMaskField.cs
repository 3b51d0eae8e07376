using System;
using System.Diagnostics;
using System.Globalization;

namespace Zenrovio.Framework.IO
{
    /// <summary>
    /// This class represents a mask of bits of any length that starts at any given byte.
    /// It is essentially a field within a byte array.
    /// This class was created to help manage complex private type whose data is
    /// represented by a large byte array.
    /// It allows for asking questions like: startByte = X, bit offset = Y and length = Z.
    /// All coordinates are assumed to be 0 based. All `lengths` are 1 based.
    /// Although in many cases the implementation may seem as though it can
    /// be implemented using byte alignment and masks, the goal of the implementation
    /// here is to allow the user to think of the structure as a stream of bits and
    /// the expectation here is that all access in a given case is truely aligned to
    /// the byte data without any assumptions being made.
    /// </summary>
    public class BitMaskField
    {
        /// <summary>
        /// Field layout: bit 0 is the most significant bit of the start byte; bitOffset counts from
        /// there.
        /// </summary>
        private string _name;
        private int _startByte;
        private int _bitOffset;
        private int _bitLength;
        private bool _highOrderIsSignificant;
        private IByteBuffer _byteBuffer;
        private int _numberOfBytesInMask;

        /// <summary>
        /// bitLength is not range checked here; accessors enforce the lengths they support.
        /// </summary>
        public BitMaskField(string name, int startByte, int bitOffset, int bitLength, bool highOrderIsSignificant, IByteBuffer byteBuffer)
        {
            if (byteBuffer == null)
            {
                throw new ArgumentNullException("byteBuffer", "Argument 'byteBuffer' cannot be null when using this constructor.");
            }
            // The offset must fall inside the first byte; offsets past 7 are expressed by raising
            // startByte instead.
            if (bitOffset < 0 || bitOffset > 7)
            {
                throw new ArgumentOutOfRangeException("bitOffset", bitOffset, "The bitOffset specified must be >=0 or <=7.");
            }

            _name = name;
            _startByte = startByte;
            _bitOffset = bitOffset;
            _bitLength = bitLength;
            _highOrderIsSignificant = highOrderIsSignificant;
            _byteBuffer = byteBuffer;

            int byteOneCount;	// Count of the bits that are declared valid/present in the first byte.
            int nextCount;		// Count of the bits after the first byte.

            byteOneCount = 8 - bitOffset;
            nextCount = bitLength - byteOneCount;

            // Number of bytes the field spans. Example: bitOffset 3, bitLength 10 gives 5 bits in
            // byte one, 5 left, so 1 + ceil(5/8) = 2 bytes.
            _numberOfBytesInMask = 1 + (int)(Math.Ceiling((double)(nextCount) / 8.0d));
        }

        public BitMaskField(BitMaskFieldDefinition bitMaskFieldDefinition, IByteBuffer byteBuffer)
            : this(bitMaskFieldDefinition, true, byteBuffer)
        {
        }

        /// <summary>
        /// Converts an MSB index (7 = leftmost bit) into an offset from the left. Example: index 7
        /// gives offset 0, index 2 gives offset 5.
        /// </summary>
        public BitMaskField(BitMaskFieldDefinition bitMaskFieldDefinition, bool highOrderIsSignificant, IByteBuffer byteBuffer)
            : this(bitMaskFieldDefinition.Name, bitMaskFieldDefinition.StartByte, 7 - bitMaskFieldDefinition.MostSignificantBitIndex, bitMaskFieldDefinition.BitLength, highOrderIsSignificant, byteBuffer)
        {
        }
        #region properties

        /// <summary>
        /// A friendly name for the field.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        /// <summary>
        /// Starting byte of the bit mask.
        /// </summary>
        public virtual int StartByte
        {
            get
            {
                return this._startByte;
            }
            set
            {
                this._startByte = value;
            }
        }

        /// <summary>
        /// Bit offset within the byte specified by the starting byte.
        /// </summary>
        public virtual int BitOffSet
        {
            get
            {
                return this._bitOffset;
            }
            set
            {
                this._bitOffset = value;
            }
        }

        /// <summary>
        /// Length of the bits in the bit mask. If the length on bits is known based on field type, then the type of
        /// this value should be changed to the length of the appropriate type and the write and read cannot set
        /// this value.
        /// </summary>
        public virtual int BitLength
        {
            get
            {
                return this._bitLength;
            }
            set
            {
                this._bitLength = value;
            }
        }

        /// <summary>
        /// Buffer where the data in the bit mask is stored. When using most accessors, this field is required. In the
        /// case where bit masks are used for debug purposes only, however, user may wish to culture the count and
        /// location details and place that information in an incoming byte array for debug only.
        /// </summary>
        public IByteBuffer ByteBuffer
        {
            get
            {
                return this._byteBuffer;
            }
            set
            {
                this._byteBuffer = value;
            }
        }
        #endregion

        /// <summary>
        /// Interpret number of bits in the bit mask as a boolean value. Length must be 1. No other lengths are
        /// supported.
        /// </summary>
        public virtual bool ValueAsBool
        {
            get
            {
                if (this._bitLength != 1)
                {
                    throw new InvalidOperationException("The number of bits in the mask is not 1.");
                }

                // For a one-bit field the only possible values are 0 and 1.
                UInt32 value = this.ValueAsUInt;

                return value == 1;
            }
            set
            {
                if (this._bitLength != 1)
                {
                    throw new InvalidOperationException("The number of bits in the mask is not 1.");
                }

                this.ValueAsUInt = (value == true) ? (UInt32)1 : (UInt32)0;
            }
        }

        /// <summary>
        /// Intepret number of bits as a char.
        /// </summary>
        public virtual char ValueAsChar
        {
            get
            {
                if (this._highOrderIsSignificant == false)
                {
                    throw new NotImplementedException();
                }

                if (this._bitLength != 16)
                {
                    throw new InvalidOperationException("The number of bits in the mask is not 16.");
                }

                byte[] writeData = new byte[2];
                byte[] data;

                // Reads the whole span so the bits before the offset survive the copy; getters and
                // setters both work on this span.
                data = this.ReadBytesInMask();

                BitUtil.CopyBits(data, this._bitOffset, writeData, 0, 16);

                return BitUtil.ConvertBigEndianBytesToChar(writeData);
            }
            set
            {
                if (this._highOrderIsSignificant == false)
                {
                    throw new NotImplementedException();
                }

                if (this._bitLength != 16)
                {
                    throw new InvalidOperationException("The number of bits in the mask is not 16.");
                }

                // The char is written as two big-endian bytes, high byte first, to match the
                // getter.
                byte[] src = BitUtil.ConvertToBigEndianBytes(value);
                byte[] data;

                // Read-modify-write: bits of the span outside the field are copied back unchanged.
                data = this.ReadBytesInMask();

                BitUtil.CopyBits(src, 0, data, this._bitOffset, 16);

                this.WriteBytesInMask(data);
            }
        }

        public virtual Int32 ValueAsInt
        {
            get
            {
                if (this._highOrderIsSignificant == false)
                {
                    throw new NotImplementedException();
                }

                return BitUtil.GetInt32FromBigEndianBits(this.ReadBytesInMask(), this._bitOffset, this._bitLength);
            }
            set
            {
                if (this._highOrderIsSignificant == false)
                {
                    throw new NotImplementedException();
                }

                byte[] data;

                data = this.ReadBytesInMask();

                BitUtil.CopyIntegerToBigEndianBits(value, data, this._bitOffset, this._bitLength);

                this.WriteBytesInMask(data);
            }
        }

        public virtual UInt32 ValueAsUInt
        {
            get
            {
                UInt32 value;

                if (this._highOrderIsSignificant)
                {
                    value = BitUtil.GetUInt32FromBigEndianBits(this.ReadBytesInMask(), this._bitOffset, this._bitLength);
                }
                else
                {
                    // With low-order significance the bits are read through a bit array instead of
                    // big-endian order.
                    value = BitUtil.GetUIntUsingBitArray(this.ReadBytesInMask(), this._bitOffset, this._bitLength);
                }

                return value;
            }
            set
            {
                byte[] data;

                data = this.ReadBytesInMask();

                if (this._highOrderIsSignificant)
                {
                    BitUtil.CopyIntegerToBigEndianBits(value, data, this._bitOffset, this._bitLength);
                }
                else
                {
                    BitUtil.SetUIntUsingBitArray(value, data, this._bitOffset, this._bitLength);
                }

                this.WriteBytesInMask(data);
            }
        }

        public virtual UInt64 ValueAsUInt64
        {
            get
            {
                if (this._highOrderIsSignificant == false)
                {
                    throw new NotImplementedException();
                }

                return BitUtil.GetUInt64FromBigEndianBits(this.ReadBytesInMask(), this._bitOffset, this._bitLength);
            }
            set
            {
                if (this._highOrderIsSignificant == false)
                {
                    throw new NotImplementedException();
                }

                byte[] data = this.ReadBytesInMask();

                BitUtil.CopyIntegerToBigEndianBits(value, data, this._bitOffset, this._bitLength);

                this.WriteBytesInMask(data);
            }
        }

        /// <summary>
        /// Return the value as a single byte.
        /// </summary>
        public virtual byte ValueAsByte
        {
            get
            {
                if (this._highOrderIsSignificant == false)
                {
                    throw new NotImplementedException();
                }

                if (this._bitLength != 8)
                {
                    throw new InvalidOperationException("The number of bits in the mask is not 8.");
                }

                byte[] writeData = new byte[1];
                byte[] data;

                data = this.ReadBytesInMask();

                BitUtil.CopyBits(data, this._bitOffset, writeData, 0, 8);

                return writeData[0];
            }
            set
            {
                if (this._highOrderIsSignificant == false)
                {
                    throw new NotImplementedException();
                }

                if (this._bitLength != 8)
                {
                    throw new InvalidOperationException("The number of bits in the mask is not 8.");
                }

                byte[] src = new byte[] { value };
                byte[] data;

                data = this.ReadBytesInMask();

                BitUtil.CopyBits(src, 0, data, this._bitOffset, 8);

                this.WriteBytesInMask(data);
            }
        }

        /// <summary>
        /// Gets and sets the bits as bytes. Internally, the bits will be represented as a byte array where the most
        /// significant bit will be the first element. The bit length must be evenly divisible by 8 and the array
        /// holds BitLength / 8 bytes.
        /// </summary>
        public virtual byte[] ValueAsByteArray
        {
            get
            {
                if (this._highOrderIsSignificant == false)
                {
                    throw new NotImplementedException();
                }

                if ((this._bitLength % 8) != 0)
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The bitLength must be evenly divisible by 8. bitLength was '{0}", this._bitLength));
                }

                // One output byte per 8 bits; the first byte holds the most significant bits.
                byte[] outputData = new byte[this._bitLength / 8];
                byte[] data;

                data = this.ReadBytesInMask();

                BitUtil.CopyBits(data, this._bitOffset, outputData, 0, this._bitLength);

                return outputData;
            }
            set
            {
                if (this._highOrderIsSignificant == false)
                {
                    throw new NotImplementedException();
                }

                // Integer division: a field whose length is not a multiple of 8 needs BitLength /
                // 8 bytes here.
                if (value.Length != this._bitLength / 8)
                {
                    throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, "The number of bytes of the value being set is: '{0}'. This value will not fit the number of bits in the bitmask. Bitmask bit lengh = '{1}'.", value.Length, this._bitLength));
                }

                byte[] data;

                data = this.ReadBytesInMask();

                BitUtil.CopyBits(value, 0, data, this._bitOffset, this._bitLength);

                this.WriteBytesInMask(data);
            }
        }

        /// <summary>
        /// The span size is fixed at construction; changing StartByte, BitOffSet or BitLength later
        /// does not recompute it.
        /// </summary>
        private byte[] ReadBytesInMask()
        {
            return this._byteBuffer.Read(this._startByte, this._numberOfBytesInMask);
        }

        private void WriteBytesInMask(byte[] data)
        {
            // This will perform the write to the interface the object is encapsulating.
            Trace.Assert(data.Length == this._numberOfBytesInMask);
            this._byteBuffer.Write(data, this._startByte);
        }
    }
}
