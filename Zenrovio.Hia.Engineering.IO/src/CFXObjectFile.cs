/*
 * Finds a firmware object file, preferring a copy with ".enc" appended unless configuration says
 * otherwise. Load decrypts it with DataEncryptor and parses its text records into a
 * RangeCollection of ObjectFileRange entries, each holding consecutive words of one memory type.
 * MemoryBlocks then turns every range into a new MemoryBlockDefinition for IFlashMemoryImage
 * callers. The path is fixed by the constructor, and Load must run before RangeCollection,
 * SubProgramEntryPoint or MemoryBlocks are used, because the collection is null until then.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;

using Zenrovio.Framework.Encryption;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.IO
{
    public class CFXObjectFile : IFlashMemoryImage
    {
        private String m_FilePath;
        private RangeCollection m_RangeCollection;

        /// <summary>
        /// Chooses between the given path and the path with ".enc" appended, based on the
        /// PreferUnencryptedFWDEF app setting compared with "true" ignoring case; a missing setting
        /// comes back null, does not compare equal, and takes the else branch. With the setting
        /// true, "fw.cfx" is kept unless it is missing and "fw.cfx.enc" exists. Otherwise ".enc" is
        /// used whenever that file exists or the plain file is missing, so with both files present
        /// "fw.cfx.enc" is picked.
        /// </summary>
        public CFXObjectFile(String filepath)
        {
            string configValue = System.Configuration.ConfigurationManager.AppSettings["PreferUnencryptedFWDEF"];
            if (string.Compare(configValue, "true", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                if ( !File.Exists(filepath) && File.Exists(filepath + ".enc") )
                {
                    filepath = filepath + ".enc";
                }
            }
            else if ( File.Exists(filepath + ".enc") || !File.Exists(filepath) )
            {
                filepath = filepath + ".enc";
            }
            m_FilePath = filepath;
        }

        public String FilePath
        {
            get
            {
                return m_FilePath;
            }
        }

        public RangeCollection RangeCollection
        {
            get
            {
                return m_RangeCollection;
            }
        }

        /// <summary>
        /// Returns the start address of the first PRAM range in collection order, or 0 when no
        /// range is PRAM.
        /// </summary>
        public uint SubProgramEntryPoint
        {
            get
            {
                foreach ( ObjectFileRange range in RangeCollection )
                {
                    if ( range.MemoryTypeID == MemoryTypeID.PRAM )
                    {
                        return range.StartAddress;
                    }
                }
                return 0;
            }
        }

        public void Load()
        {
            FileStream streamIn = null;
            StreamReader streamReader = null;
            Stream decryptedStream = null;

            try
            {
                if ( !File.Exists(m_FilePath) )
                {
                    throw new FileNotFoundException("RCoreObjectFile not found!", m_FilePath);
                }

                // Clearing the existing collection instead of replacing it keeps any reference
                // taken earlier from RangeCollection pointing at the newly loaded ranges.
                if ( m_RangeCollection == null )
                {
                    m_RangeCollection = new RangeCollection();
                }
                else
                {
                    m_RangeCollection.Clear();
                }

                streamIn = new FileStream(m_FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);

                DataEncryptor decipher = new DataEncryptor();
                string key = "<decryption-key>";

                // Decryption is applied to whatever path the constructor chose, including one
                // without ".enc"; every record below is read from the decrypted text.
                decryptedStream = decipher.Decrypt(streamIn, key);
                streamReader = new StreamReader(decryptedStream);

                string line;
                // lineNumber holds the address of the previous record and rangeLength the number
                // of words in the open range; -1 marks that no record has been seen yet.
                int
                    lineNumber = -1,
                    rangeLength = -1;
                uint address, data;
                string[] fields;
                char currentMemType = 'A'; // Start with undefined.
                ObjectFileRange range = null;
                // dataList gathers the open range's words; it is copied into range.Data and
                // cleared each time a range is closed.
                List<ulong>
                    dataList = new List<ulong>();

                while ( (line = streamReader.ReadLine()) != null )
                {
                    // Fields are split on runs of spaces: the first character of the first field
                    // is the record code, the second field is a hex address and the third a hex
                    // data word. A line with no fields makes fields[0] throw, which the catch
                    // below wraps.
                    fields = line.Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                    // An "N" record closes the open range and stops reading, so any lines after it
                    // are ignored.
                    if ( fields[0] == "N" )	// End of file
                    {
                        if ( range == null )
                        {
                            break;
                        }
                        range.LengthInWords = (uint)rangeLength;
                        range.Data = new ulong[rangeLength];
                        dataList.CopyTo(range.Data);
                        dataList.Clear();
                        range = null; // this range is complete
                        break;
                    }
                    else
                    {			// A normal record
                        address = UInt32.Parse(fields[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                        data = UInt32.Parse(fields[2], NumberStyles.HexNumber, CultureInfo.InvariantCulture);

                        // A new range starts when the record code letter changes or the address is
                        // not one past the previous record's. Records P 0010, P 0011, P 0013, X
                        // 0014 give PRAM ranges at 0x10 (2 words) and 0x13 (1 word) and an XRAM
                        // range at 0x14 (1 word). Because currentMemType starts as 'A', the first
                        // record always opens a range.
                        if ( fields[0].Substring(0, 1) != currentMemType.ToString() || (int)address != lineNumber + 1 )
                        {
                            if ( range != null )
                            {
                                range.LengthInWords = (uint)rangeLength;
                                range.Data = new ulong[rangeLength];
                                dataList.CopyTo(range.Data);
                                dataList.Clear();
                            }
                            // New range, create a new range object
                            range = new ObjectFileRange();
                            // The range is added to the collection before its fields are set;
                            // because it is a reference, the later assignments are visible through
                            // the collection.
                            m_RangeCollection.Add(range);
                            range.StartAddress = address;
                            currentMemType = fields[0].Substring(0, 1)[0];
                            // Only P, X and Y are accepted; any other letter throws after the new
                            // range has already been added.
                            switch ( currentMemType )
                            {
                                case 'P':
                                    range.MemoryTypeID = MemoryTypeID.PRAM;
                                    break;
                                case 'X':
                                    range.MemoryTypeID = MemoryTypeID.XRAM;
                                    break;
                                case 'Y':
                                    range.MemoryTypeID = MemoryTypeID.YRAM;
                                    break;
                                default:
                                        throw new ApplicationException("Invalid memory type code in " + m_FilePath);
                            }
                            lineNumber = (int)address;
                            rangeLength = 0;
                        }
                        // Every record, whether or not it opened a range, adds its data word;
                        // after P 0010 and P 0011, rangeLength is 2.
                        dataList.Add(data);
                        rangeLength++;
                        lineNumber = (int)address;
                    }
                }
                // Flushes the last range when the file ends without an "N" record.
                if ( range != null )
                {
                    range.LengthInWords = (uint)rangeLength;
                    range.Data = new ulong[rangeLength];
                    dataList.CopyTo(range.Data);
                    dataList.Clear();
                }
            }
            catch ( Exception ex )
            {
                // Every failure, including the FileNotFoundException and the invalid-code error
                // thrown above, reaches callers as an ApplicationException with the original as
                // InnerException.
                throw new ApplicationException("Error reading object file: " + m_FilePath, ex);
            }
            finally
            {
                // Each stream is checked for null because an earlier step may have failed before
                // it was created; closing a stream that is already closed has no effect.
                if ( decryptedStream != null )
                {
                    decryptedStream.Close();
                }
                if ( streamReader != null )
                {
                    streamReader.Close();
                }
                if ( streamIn != null )
                {
                    streamIn.Close();
                }
            }
        }

        /// <summary>
        /// Not Editable.
        /// </summary>
        public MemoryBlockDefinition[] MemoryBlocks
        {
            get
            {
                // Builds a new array on every call, one definition per range in collection order;
                // the words are copied in by value, so edits to the returned blocks leave the
                // ranges unchanged.
                MemoryBlockDefinition[] memoryBlocks = new MemoryBlockDefinition[m_RangeCollection.Count];

                int index = 0;
                foreach ( ObjectFileRange range in m_RangeCollection )
                {
                    MemoryBlockDefinition memoryBlockDefinition;
                    // The first argument is twice the range's word count, so a range of 100 words
                    // gives 200.
                    memoryBlockDefinition = new MemoryBlockDefinition( range.LengthInWords * 2, 16, false );
                    memoryBlockDefinition.BaseInstrumentAddress = range.StartAddress;
                    memoryBlockDefinition.MemoryType = range.MemoryTypeID;
                    memoryBlockDefinition.ParentMemoryType = MemoryTypeID.DEFAULT;
                    memoryBlockDefinition.VirtualAddress = 0;

                    // Each memory type maps to the group of the same kind; Load only creates PRAM,
                    // XRAM and YRAM ranges, so the default case can only be reached by a range
                    // changed or added after loading.
                    switch ( range.MemoryTypeID )
                    {
                        case MemoryTypeID.PRAM:
                            memoryBlockDefinition.MemoryGroup = MemoryGroupID.PROGRAM;
                            break;
                        case MemoryTypeID.XRAM:
                            memoryBlockDefinition.MemoryGroup = MemoryGroupID.XRAM;
                            break;
                        case MemoryTypeID.YRAM:
                            memoryBlockDefinition.MemoryGroup = MemoryGroupID.YRAM;
                            break;
                        default:
                            throw new ApplicationException("MemoryTypeID must be = { PRAM, XRAM, YRAM }");
                    }

                    for ( uint dataIndex = 0; dataIndex < range.LengthInWords; dataIndex++ )
                    {
                        memoryBlockDefinition.Data(dataIndex, (ulong)range.Data[dataIndex]);
                    }

                    memoryBlocks[index++] = memoryBlockDefinition;
                }
                return memoryBlocks;
            }
            set
            {
                // Assignment is always rejected, so the blocks can only come from Load.
                throw new ArgumentException("The object does not support setting of MemoryBlocks.");
            }
        }
    }
}
