/*
 * Reads DE files, which are ASCII text with one hexadecimal word per line, either into a
 * MemoryBlockDefinition at consecutive addresses or into a list of values. Both Read methods use
 * the same loop. Each line is trimmed and parsed, and reading stops at the first blank line or at
 * the end of the stream. A line that is not valid hex, or an IOException, ends reading and raises
 * FileLoadException once the loop is done.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.IO
{
    public class DEFileReader : StreamReader
    {
        public DEFileReader(string filePath)
            : base(filePath, Encoding.ASCII)
        {
        }

        public DEFileReader(Stream fileStream)
            : base(fileStream, Encoding.ASCII)
        {
        }

        /// <summary>
        /// Stores words at startAddress, startAddress+1 and so on. Lines "1A2B", "00FF", "" with
        /// startAddress 0x100 set words 0x100 and 0x101, then stop at the blank line. The int start
        /// is cast to uint, so a negative value wraps to a large address.
        /// </summary>
        public void Read(MemoryBlockDefinition memoryBlock, int startAddress)
        {
            if (memoryBlock == null)
            {
                throw new ArgumentNullException("memoryBlock", "Target memoryBlock is null.");
            }

            string lineData;
            bool keepReading = true;
            bool errorFlag = false;

            uint address = (uint)startAddress;

            try
            {
                while (keepReading)
                {
                    lineData = ReadLine();
                    if (lineData != null)
                    {
                        lineData = lineData.Trim();
                        if (lineData.Length == 0)
                        {
                            keepReading = false;
                            break;
                        }
                        try
                        {
                            // HexNumber parsing does not accept a "0x" prefix, so such a line
                            // counts as a format error. A value above 0xFFFFFFFF throws
                            // OverflowException, which is not caught here and passes to the
                            // caller.
                            uint wordData = UInt32.Parse(lineData, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                            memoryBlock.Data(address++, (ulong)wordData);
                            continue;
                        }
                        catch (FormatException)
                        {
                            // Words parsed before the bad line stay in the block; the exception is
                            // raised only after the loop exits.
                            keepReading = false;
                            errorFlag = true;
                            continue;
                        }
                    }
                    else
                    {
                        keepReading = false;
                    }
                }
            }
            catch (IOException)
            {
                errorFlag = true;
            }

            if (errorFlag)
            {
                throw new FileLoadException("Unable to load image.", ToString());
            }
        }

        /// <summary>
        /// Follows the same rules as the other Read but appends each value to memoryBlockList, so
        /// the list grows by one entry per line read before the first blank line or the end of the
        /// stream.
        /// </summary>
        public void Read(List<uint> memoryBlockList)
        {
            if (memoryBlockList == null)
            {
                throw new ArgumentNullException("memoryBlockList", "Target memoryBlockList is null.");
            }

            string lineData;
            bool keepReading = true;
            bool errorFlag = false;

            try
            {
                while ( keepReading )
                {
                    lineData = ReadLine();
                    if ( lineData != null )
                    {
                        lineData = lineData.Trim();
                        if ( lineData.Length == 0 )
                        {
                            keepReading = false;
                            break;
                        }
                        try
                        {
                            uint byteData = UInt32.Parse(lineData, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                            memoryBlockList.Add(byteData);
                            continue;
                        }
                        catch ( FormatException )
                        {
                            keepReading = false;
                            errorFlag = true;
                            continue;
                        }
                    }
                    else
                    {
                        keepReading = false;
                    }
                }
            }
            catch ( IOException )
            {
                errorFlag = true;
            }

            if ( errorFlag )
            {
                throw new FileLoadException("Unable to load image.", ToString());
            }
        }
    }
}
