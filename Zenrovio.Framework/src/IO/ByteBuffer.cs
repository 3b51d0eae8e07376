using System;

namespace Zenrovio.Framework.IO
{
    /// <summary>
    /// This class is a container class for an arbitrary amount of data held in one contiguous buffer.
    /// Bytes can be read from and written to any position within the buffer.
    /// </summary>
    public class ByteBuffer : IByteBuffer
    {
        /// <summary>
        /// Wraps the caller's array without copying, so writes through this buffer change that
        /// array.
        /// </summary>
        private byte[] _buffer;

        public ByteBuffer(byte[] buffer)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer", "Argument 'buffer' cannot be null when using this constructor.");
            }

            this._buffer = buffer;
        }

        public int Length
        {
            get
            {
                return this._buffer.Length;
            }
        }
        /// <summary>
        /// Read a range of bytes from the buffer.
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public byte[] Read(int startByte, int length)
        {
            // Rejects negative positions and any range that runs past the end; a length of 0
            // returns an empty array.
            if (startByte < 0)
            {
                throw new ArgumentOutOfRangeException("startByte", "param startByte cannot be a negative integer");
            }

            if (length < 0)
            {
                throw new ArgumentOutOfRangeException("length", "param length cannot be a negative integer");
            }

            if (this._buffer == null)
            {
                throw new ArgumentNullException("ByteBuffer._buffer", "The private instance variable '_buffer' cannot be null while attempting to execute a read.");
            }
            // Written as a subtraction so startByte + length cannot overflow int.
            if (this._buffer.Length - startByte < length)
            {
                throw new ArgumentException("Unable to read at specified position in the buffer.", "ByteBuffer._buffer");
            }

            byte[] data = new byte[length];

            Buffer.BlockCopy(this._buffer, startByte, data, 0, length);

            return data;
        }

        /// <summary>
        /// Write the specified data into the buffer.
        /// </summary>
        /// <param name="sourceData"></param>
        public void Write(byte[] sourceData, int destinationStartByte)
        {
            if (sourceData == null)
            {
                throw new ArgumentNullException("sourceData", "param 'sourceData' cannot be null for the method ByteBuffer.Write() to function.");
            }

            if (destinationStartByte < 0)
            {
                throw new ArgumentOutOfRangeException("destinationStartByte", destinationStartByte, "param 'destinationStartByte' cannot be a negative integer.");
            }

            // Only the start is checked here; a write that runs past the end is left to
            // Buffer.BlockCopy, which throws.
            if (this._buffer.Length < destinationStartByte)
            {
                throw new ArgumentOutOfRangeException("destinationStartByte", "Unable to write at requested start byte - out of range.");
            }

            // Copy the bytes into this buffer
            Buffer.BlockCopy(sourceData, 0, this._buffer, destinationStartByte, sourceData.Length);
        }
    }
}
