/*
 * Parses an ASCII EEPROM image text file in sections: an electrical header ending with "End of
 * Header.", block parameters ending at "Base Address:" or "End of Parameters.", and block data
 * between "Start of Block:" and "End of Block.". Every method reads from the same stream position,
 * so calls must follow the order of the sections in the file. Failures are wrapped in
 * ApplicationException, and ReadNextLine closes the reader when the stream ends or fails.
 */
using System;
using System.Text;
using System.IO;
using System.Globalization;

using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.IO
{
    public class EEPROMImageReader : StreamReader
    {
        /// <summary>
        /// Header and parameter lines split on tabs and commas, so "Bits Per Word:\t16" and "Bits
        /// Per Word:,16" read the same.
        /// </summary>
        private char[] delimiters = new char[] {'\t', ','};

        public EEPROMImageReader(string filePath)
            : base(filePath, Encoding.ASCII)
        {
        }

        public EEPROMImageReader(Stream fileStream)
            : base(fileStream, Encoding.ASCII)
        {
        }

        /// <summary>
        /// Scans lines until "Base Address:" or "End of Parameters." and returns what it collected.
        /// Keys may come in any order, other lines are skipped, and any key not seen keeps its
        /// starting value.
        /// </summary>
        public EEPROMBlockInfo ReadBlockInfo()
        {
            string[] fields;
            bool keepReading = true;

            MemoryTypeID    memType = MemoryTypeID.FORCE_ULONG;
            MemoryGroupID   groupID = MemoryGroupID.FORCE_NONE;
            UInt32          baseAddress = 0;
            int             bitsPerWord = 0;

            try
            {
                while ( keepReading )
                {
                    string line = ReadLine();
                    // At most four fields are kept, so the fourth holds the rest of the line. At
                    // the end of the stream line is null, and the resulting exception is wrapped
                    // like any other.
                    fields = line.Split(delimiters, 4);

                    if ( line.StartsWith("Memory Block:") )
                    {
                        // The type code is taken from the third field, not the second, and must be
                        // a defined MemoryTypeID value or the read fails.
                        int memTypeCode = Int32.Parse(fields[2], CultureInfo.InvariantCulture);
                        if ( Enum.IsDefined(memType.GetType(), memTypeCode) )
                        {
                            memType = (MemoryTypeID)memTypeCode;
                        }
                        else
                        {
                            throw new ApplicationException("Invalid MemoryTypeID Enumeration Value.");
                        }
                    }
                    else if ( line.StartsWith("Memory Group:") )
                    {
                        int memGroupCode = Int32.Parse(fields[2], CultureInfo.InvariantCulture);
                        if ( Enum.IsDefined(groupID.GetType(), memGroupCode) )
                        {
                            groupID = (MemoryGroupID)memGroupCode;
                        }
                        else
                        {
                            throw new ApplicationException("Invalid MemoryGroupID Enumeration Value.");
                        }
                    }
                    else if ( line.StartsWith("Bits Per Word:") )
                    {
                        // Bits per word is read as decimal, while the base address below is hex,
                        // so "Base Address:\t1000" gives 0x1000.
                        bitsPerWord = Int32.Parse(fields[1], CultureInfo.InvariantCulture);
                    }
                    else if ( line.StartsWith("Base Address:") )
                    {
                        baseAddress = UInt32.Parse(fields[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                        // "Base Address:" ends the scan, so the other keys must appear before it
                        // to be picked up.
                        keepReading = false;
                    }
                    else if ( line.StartsWith("End of Parameters.") )
                    {
                        // Replaces any type read earlier with FORCE_ULONG, the same value returned
                        // when no "Memory Block:" line was seen.
                        memType = MemoryTypeID.FORCE_ULONG;
                        keepReading = false;
                    }
                }
            }
            catch ( OutOfMemoryException ex )
            {
                // All three handlers wrap the same way, so every failure, including the
                // invalid-enumeration errors above, reaches callers as an ApplicationException
                // with the cause inside.
                throw new ApplicationException("Error Reading Image file.", ex);
            }
            catch (IOException ex)
            {
                throw new ApplicationException("Error Reading Image file.", ex);
            }
            catch ( Exception ex )
            {
                throw new ApplicationException("Error Reading Image file.", ex);
            }

            EEPROMBlockInfo rxEEPROMBlockInfo =
                new EEPROMBlockInfo(memType, groupID, baseAddress, bitsPerWord);

            return rxEEPROMBlockInfo;
        }

        /// <summary>
        /// Skips lines up to "Start of Block:", then parses each line as a hex word into
        /// memoryBlock at indexes 0, 1, 2 and so on until "End of Block."; an "End of Block."
        /// before any start also ends the call. The base address read earlier is not used here.
        /// </summary>
        public void ReadBlock(MemoryBlockDefinition memoryBlock)
        {
            bool keepReading = true;

            try
            {
                while ( keepReading )
                {
                    string line = ReadLine();
                    if ( line.StartsWith("Start of Block:") )
                    {
                        UInt32 wordAddress = 0;
                        while ( keepReading )
                        {
                            line = ReadLine();
                            if ( line.StartsWith("End of Block.") )
                            {
                                keepReading = false;
                            }
                            else
                            {
                                UInt32 wordData = UInt32.Parse(line, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                memoryBlock.Data(wordAddress, wordData);
                                wordAddress++;
                            }
                        }
                    }
                    else if ( line.StartsWith("End of Block.") )
                    {
                        keepReading = false;
                    }
                }
            }
            catch ( OutOfMemoryException ex )
            {
                throw new ApplicationException("Error Reading Image file.", ex);
            }
            catch ( IOException ex )
            {
                throw new ApplicationException("Error Reading Image file.", ex);
            }
            catch ( Exception ex )
            {
                throw new ApplicationException("Error Reading Image file.", ex);
            }
        }

        /// <summary>
        /// Reads non-comment lines through ReadNextLine until "End of Header.", filling a new
        /// FirmwareConfig. "Platform:\t3\t2" sets PlatformID 3 and PlatformVersion 2, while lines
        /// with fewer than three fields or other keys are ignored. The key must be the whole first
        /// field, so a tab or comma has to follow it.
        /// </summary>
        public FirmwareConfig ReadElectricalHeader()
        {
            string[] fields;
            bool keepReading = true;
            FirmwareConfig firmwareConfig = new FirmwareConfig();

            while ( keepReading == true )
            {
                try
                {
                    fields = ReadNextLine(delimiters);
                }
                catch ( ApplicationException ae )
                {
                    keepReading = false;
                    // Reaching the end of the stream ends up here, after ReadNextLine has already
                    // closed the reader.
                    throw new ApplicationException("EEPROMImageReader.ReadElectricalHeader: Unexpected file read error.", ae);
                }

                switch ( fields[0] )
                {
                case "Platform:":
                    if ( fields.Length > 2 )
                    {
                        firmwareConfig.PlatformID = Int32.Parse(fields[1], CultureInfo.InvariantCulture);
                        firmwareConfig.PlatformVersion = Int32.Parse(fields[2], CultureInfo.InvariantCulture);
                    }
                    break;

                case "Firmware:":
                    if ( fields.Length > 2 )
                    {
                        firmwareConfig.FirmwareID = Int32.Parse(fields[1], CultureInfo.InvariantCulture);
                        firmwareConfig.FittingBreakingVersion = Int32.Parse(fields[2], CultureInfo.InvariantCulture);
                    }
                    break;

                case "End of Header.":
                    keepReading = false;
                    break;
                }
            }

            return firmwareConfig;
        }


        /// <summary>
        /// Reads the next block's parameters and fills memoryBlock only when its type and group
        /// match them. When they differ, the data lines stay unread, and a later ReadBlockInfo
        /// passes over them because it ignores lines it does not recognise.
        /// </summary>
        public void Read(MemoryBlockDefinition memoryBlock)
        {
            EEPROMBlockInfo memInfo = null;

            memInfo = ReadBlockInfo();

            if ( memoryBlock.MemoryType == memInfo.MemoryType
              && memoryBlock.MemoryGroup == memInfo.MemoryGroup )
            {
                ReadBlock(memoryBlock);
            }
        }
        /// <summary>
        /// Reads next non comment line.
        /// </summary>
        /// <param name="delimiters"></param>
        /// <returns></returns>
        /// <remarks>
        /// This method assumes that the file stream has already been 
        /// opened by the invoking method.
        /// </remarks>
        public string[] ReadNextLine(char[] delimiters)
        {
            string[] fields = new string[] { "" };
            bool keepReading = true;

            while ( keepReading == true )
            {
                try
                {
                    string line = this.ReadLine();
                    if ( line != null )
                    {
                        fields = line.Split(delimiters);
                    }
                    else
                    {
                        keepReading = false;
                        this.Close();
                        throw new ApplicationException("SettingsFileReader.ReadNextLine: Unexpected end of file .");
                    }
                }
                catch ( IOException ex )
                {
                    this.Close();
                    throw new ApplicationException("Unexpected file read error.", ex);
                }

                if ( (fields.Length) > 0 && !fields[0].StartsWith("#") )
                {
                    keepReading = false;
                }
            }
            return fields;
        }
    }
}
