/*
 * Writes memory block contents as DE text in ASCII, one uppercase hex word per line; the path
 * constructor overwrites any existing file. The number of digits follows the block's BitsPerWord,
 * and DEFileReader parses the resulting lines back one word per line.
 */
using System;
using System.Text;
using System.IO;
using System.Globalization;

using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.IO
{
    public class DEFileWriter : StreamWriter
    {
        public DEFileWriter(string filePath)
            : base(filePath, false, Encoding.ASCII)
        {
        }

        public DEFileWriter(Stream fileStream)
            : base(fileStream, Encoding.ASCII)
        {
        }

        /// <summary>
        /// Writes out entire MemoryBlock of data.
        /// </summary>
        /// <param name="memoryBlock"></param>
        public void Write(MemoryBlockDefinition memoryBlock)
        {
            if (memoryBlock == null)
            {
                throw new ArgumentNullException("memoryBlock", "Target memoryBlock is null.");
            }

            uint index = 0;
            uint stop = (uint)memoryBlock.BufferLengthInWords;
            string wordFormat = "X4";

            // Widths of 8, 16, 24 and 32 bits map to 2, 4, 6 and 8 digits, so 0x1234 at 24 bits is
            // written as 001234. Any other width keeps the 4-digit default. A value wider than its
            // format is never cut, because X formats only pad.
            switch (memoryBlock.BitsPerWord)
            {
                case 8:
                    wordFormat = "X2";
                    break;
                case 16:
                    wordFormat = "X4";
                    break;
                case 24:
                    wordFormat = "X6";
                    break;
                case 32:
                    wordFormat = "X8";
                    break;
            }

            index = 0;
            for (; index < stop; index++)
            {
                // The cast keeps the low 32 bits of each stored value.
                uint wordData = (uint)memoryBlock.Data(index);
                string wordString = wordData.ToString(wordFormat, CultureInfo.InvariantCulture);
                WriteLine(wordString);
            }
        }

        /// <summary>
        /// Method intended for writing only a subset of a memory block to a file.
        /// </summary>
        /// <param name="memoryBlock"></param>
        /// <param name="startOffset"></param>
        /// <param name="rangeLength"></param>
        /// <remarks>
        /// This method is primarily for writing portions of data and should only be used when absolutely necessary.
        /// </remarks>
        public void Write(MemoryBlockDefinition memoryBlock, int startOffset, int rangeLength)
        {
            if (memoryBlock == null)
            {
                throw new ArgumentNullException("memoryBlock", "Target memoryBlock is null.");
            }

            uint start = 0;
            // limit equals BufferLengthInWords, because start is still 0 here; length is the
            // exclusive end index.
            uint
                stop = (uint)memoryBlock.BufferLengthInWords,
                limit = start + stop,
                length = (uint)(startOffset + rangeLength);
            string wordFormat = "X4";

            switch (memoryBlock.BitsPerWord)
            {
                case 8:
                    wordFormat = "X2";
                    break;
                case 16:
                    wordFormat = "X4";
                    break;
                case 24:
                    wordFormat = "X6";
                    break;
                case 32:
                    wordFormat = "X8";
                    break;
            }

            // The offset must lie between 0 and BufferLengthInWords, and offset plus length must
            // not pass it. With 10 words, offset 4 and length 3 writes words 4 to 6, while length
            // 7 gives an end of 11 and throws. A negative sum wraps to a huge uint and also
            // throws.
            if ((startOffset < (int)start) || (startOffset > (int)limit))
            {
                throw new ArgumentOutOfRangeException("startOffset", startOffset, "Invalid starting offset for block");
            }

            if (length > limit)
            {
                throw new ArgumentOutOfRangeException("rangeLength", rangeLength, "Invalid range length specification for block");
            }

            start = (uint)startOffset;
            for (; start < length; start++)
            {
                uint wordData = (uint)memoryBlock.Data(start);
                string wordString = wordData.ToString(wordFormat, CultureInfo.InvariantCulture);
                WriteLine(wordString);
            }
        }
    }
}
