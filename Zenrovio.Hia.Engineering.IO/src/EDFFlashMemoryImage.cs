/*
 * Reads and writes an EDF file, a text index that names DE files and the EEPROM address each one
 * is loaded at. Load parses the index, resolves each named file against the EDF's folder, reads
 * its hex words through DEFileReader into a new MemoryBlockDefinition, and collects the blocks and
 * names. Save writes the index back, then writes each matching block to its DE file through
 * DEFileWriter. MemoryBlocks and FileNames stay null until Load runs or they are set, and Save
 * needs both.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.IO;

using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.IO
{
    public class EDFFlashMemoryImage : IFlashMemoryImage
    {
        /// <summary>
        /// Save writes header and comment first. Load skips every line starting with comment, so
        /// these lines are ignored when the file is read back. filenamekey and addresskey end in a
        /// tab, which Load's split on tabs and spaces separates from the value.
        /// </summary>
        private const string header = "#\tEEPROM Definition File Created by Zenrovio Labs.";
        private const string comment = "#";
        private const string commentbreak = "#----------------------------------------";
        private const string filenamekey = "filename:\t";
        private const string addresskey = "eeprom_address:\t";

        private string m_Filepath;
        private List<MemoryBlockDefinition> m_MemoryBlocks;
        private List<string> m_FileNames;

        /// <summary>
        /// Gets or sets the Filepath on disk of the EDF file.
        /// </summary>
        public string Filepath
        {
            get
            {
                return m_Filepath;
            }
            set
            {
                m_Filepath = value;
            }
        }

        /// <summary>
        /// Gets or sets the array of MemoryBlockDefinition objects inside the EDF file.
        /// </summary>
        public MemoryBlockDefinition[] MemoryBlocks
        {
            get
            {
                // Returns a new array on every call; throws NullReferenceException if no list has
                // been loaded or set yet.
                return m_MemoryBlocks.ToArray();
            }
            set
            {
                // Copies the given blocks into a new list, so later changes to the caller's array
                // are not seen; the three-argument constructor instead keeps the caller's list
                // itself.
                m_MemoryBlocks = new List<MemoryBlockDefinition>(value);
            }
        }

        /// <summary>
        /// Gets or sets the filenames assocated with MemoryBlockDefinitions.
        /// </summary>
        public List<string> FileNames
        {
            get
            {
                return m_FileNames;
            }
            set
            {
                m_FileNames = value;
            }
        }


        /// <summary>
        /// Default constructor.
        /// </summary>
        public EDFFlashMemoryImage()
        {
        }

        /// <summary>
        /// Overloaded constructor which sets <see cref="Filepath"/>.
        /// </summary>
        /// <param name="filepath"></param>
        public EDFFlashMemoryImage(string filepath)
        {
            this.Filepath = filepath;
        }

        /// <summary>
        /// Overloaded constructor which sets <see cref="Filepath"/>, <see cref="MemoryBlocks"/>, and <see cref="FileNames"/>.
        /// </summary>
        /// <param name="filepath">The filepath on disk point to the EDF</param>
        /// <param name="memoryBlocks">A list of MemoryBlockDefinitions.</param>
        /// <param name="filenames">A list of filenames.</param>
        public EDFFlashMemoryImage(string filepath, List<MemoryBlockDefinition> memoryBlocks, List<string> filenames)
        {
            Filepath = filepath;
            m_MemoryBlocks = memoryBlocks;
            FileNames = filenames;
        }

        /// <summary>
        /// Loads data from the file located at <see cref="Filepath"/>.
        /// </summary>
        public void Load()
        {
            // A null or empty Filepath makes Load do nothing, leaving any earlier blocks and names
            // in place.
            if (Filepath != null && Filepath.Length > 0)
            {
                StreamReader reader = null;

                try
                {
                    reader = new StreamReader(Filepath, Encoding.ASCII);
                }
                catch (IOException ex)
                {
                    throw new ApplicationException("Unable to open the file: " + Filepath, ex);
                }

                // Blocks and names are replaced on each load, not merged with earlier ones.
                this.m_MemoryBlocks = new List<MemoryBlockDefinition>();

                // Flags
                bool readNextLine = true;

                // Params
                string fileName = null;
                // fileName carries the most recent filename entry forward to the eeprom_address
                // lines after it; lineNumber counts lines for error messages.
                int lineNumber = 0;

                m_FileNames = new List<string>();

                do
                {
                    string line;

                    try
                    {
                        line = reader.ReadLine();
                    }
                    catch (IOException ex)
                    {
                        reader.Close();
                        throw new ApplicationException("Unable to read the file: " + Filepath, ex);
                    }

                    if (line != null)
                    {
                        lineNumber++;
                        // TrimStart(null) removes all leading white space, so indented keys still
                        // match.
                        line = line.TrimStart(null);

                        // Every single tab or space splits, so neighbouring separators produce
                        // empty tokens; the filename and address branches rejoin and trim the rest
                        // to handle that.
                        string[] tokens = line.Split(new char[] { '\t', ' ' });

                        if (tokens.Length > 0 && !tokens[0].StartsWith(comment))
                        {
                            switch (tokens[0])
                            {
                                // The name is everything after the key, rejoined with spaces,
                                // resolved against the EDF's folder and made absolute, so
                                // "data\a.de" next to "C:\fw\x.edf" becomes "C:\fw\data\a.de". A
                                // key with nothing after it, or a file that does not exist,
                                // throws.
                                case "filename:":
                                    if (tokens.Length > 1)
                                    {
                                        string[] texts = new string[tokens.Length - 1];
                                        Array.Copy(tokens, 1, texts, 0, tokens.Length - 1);
                                        fileName = String.Join(" ", texts);
                                        fileName = fileName.TrimStart(null);
                                        fileName = fileName.TrimEnd(null);
                                        fileName = Path.Combine(Path.GetDirectoryName(Filepath), fileName);
                                        fileName = Path.GetFullPath(fileName);

                                        if (!File.Exists(fileName))
                                        {
                                            throw new ApplicationException(String.Format(CultureInfo.InvariantCulture, "Unable to find the {0} file.", fileName));
                                        }
                                    }
                                    else
                                    {
                                        throw new ApplicationException(String.Format(CultureInfo.InvariantCulture, "Invalid Filename Format on Line {0} of {1}.", lineNumber, Filepath));
                                    }

                                    m_FileNames.Add(fileName);
                                    break;

                                // Applies only when the most recent filename has a .de extension,
                                // compared ignoring case. Before any filename,
                                // Path.GetExtension(null) returns null and the line is ignored.
                                case "eeprom_address:":
                                    if (String.Compare(Path.GetExtension(fileName), ".de", true, CultureInfo.InvariantCulture) == 0)
                                    {
                                        // Takes the first word after the key and strips every
                                        // leading 0, x and X, so "0x1000" gives "1000" and "0x0"
                                        // gives an empty string, which the next branch treats as
                                        // address 0.
                                        string addressToken = String.Join(" ", tokens, 1, tokens.Length - 1).Trim().Split(new char[] { ' ' })[0];
                                        string strAddress = addressToken.TrimStart(new char[] { '0', 'x', 'X' });
                                        MemoryBlockDefinition memoryBlock = new MemoryBlockDefinition();
                                        // The word width comes from the digit count of the DE
                                        // file's first line, so "00FF" gives 16 bits; -1 means
                                        // that line could not be read.
                                        memoryBlock.BitsPerWord = GetWordSize(fileName);
                                        if (memoryBlock.BitsPerWord == -1)
                                        {
                                            throw new FileLoadException(String.Format(CultureInfo.InvariantCulture, "Word size is invalid for {0}", fileName));
                                        }
                                        memoryBlock.IsBigEndian = true;

                                        if (addressToken.Length > 0 && strAddress.Length == 0)
                                        {
                                            memoryBlock.BaseInstrumentAddress = 0;
                                        }
                                        else if (strAddress.Length > 0)
                                        {
                                            try
                                            {
                                                memoryBlock.BaseInstrumentAddress = UInt32.Parse(strAddress, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                            }
                                            catch (FormatException ex)
                                            {
                                                throw new FileLoadException("Error Reading EDF file.", Filepath, ex);
                                            }
                                        }

                                        memoryBlock.MemoryGroup = MemoryGroupID.FORCE_NONE;

                                        // Addresses below 0x10000 use EEPROM_PAGE_0 and all others
                                        // EEPROM_ADDRESSIBLE, so 0x8000 is page 0 and 0x10000 is
                                        // addressable.
                                        if (memoryBlock.BaseInstrumentAddress < 0x10000)
                                        {
                                            memoryBlock.MemoryType = MemoryTypeID.EEPROM_PAGE_0;
                                        }
                                        else
                                        {
                                            memoryBlock.MemoryType = MemoryTypeID.EEPROM_ADDRESSIBLE;
                                        }

                                        // The DE file is read into a list first because its number
                                        // of values sets the block length.
                                        List<UInt32> uint32s = new List<UInt32>();

                                        try
                                        {
                                            DEFileReader rdr = new DEFileReader(fileName);
                                            rdr.Read(uint32s);
                                            rdr.Close();
                                        }
                                        catch (IOException ex)
                                        {
                                            throw new FileLoadException("Error Reading DE file.", fileName, ex);
                                        }

                                        // Length is the value count times bytes per word: 256
                                        // lines of 4 digits give 16 bits, 2 bytes and a Length of
                                        // 512. It is set before the copy loop writes word indexes
                                        // 0 to count-1.
                                        int wordBytes = memoryBlock.BitsPerWord / 8;
                                        memoryBlock.Length = (uint)(uint32s.Count * wordBytes);
                                        memoryBlock.ParentMemoryType = MemoryTypeID.DEFAULT;

                                        for (int index = 0; index < uint32s.Count; index++)
                                        {
                                            try
                                            {
                                                memoryBlock.Data((uint)index, Convert.ToUInt64(uint32s[index]));
                                            }
                                            catch (IndexOutOfRangeException ex)
                                            {
                                                throw new ApplicationException("Unable to load the file: " + Filepath, ex);
                                            }
                                        }

                                        // A second eeprom_address line under the same filename
                                        // reads the same file again and adds another block.
                                        m_MemoryBlocks.Add(memoryBlock);

                                    }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // End of stream closes the reader and ends the loop; keys other than
                        // filename and eeprom_address are skipped.
                        readNextLine = false;
                        reader.Close();
                    }
                } while (readNextLine == true);
            }
        }

        /// <summary>
        /// Saves data to the file located at <see cref="Filepath"/>.
        /// </summary>
        public void Save()
        {
            // Does nothing for an empty path. Otherwise it overwrites the EDF, writes the header
            // lines, and then writes one entry for each block that has a .de name and the
            // FORCE_NONE group, which is the group Load assigns to every block.
            if (Filepath != null && Filepath.Length > 0)
            {
                StreamWriter writer = null;

                try
                {
                    writer = new StreamWriter(Filepath, false, Encoding.ASCII);
                }
                catch (IOException ex)
                {
                    throw new ApplicationException("Unable to open the file: " + Filepath, ex);
                }

                // MemoryBlock iterator.
                int memoryBlockCounter = 0;

                writer.WriteLine(header);
                writer.WriteLine(comment);

                foreach (MemoryBlockDefinition memoryBlock in MemoryBlocks)
                {
                    // The counter advances only for blocks that are written and past names that
                    // are not ".de" files. A skipped block therefore does not use up a name, and
                    // names are paired with the written blocks in order.
                    while (memoryBlockCounter < FileNames.Count && !String.IsNullOrEmpty(FileNames[memoryBlockCounter]) && String.Compare(Path.GetExtension(FileNames[memoryBlockCounter]), ".de", true, CultureInfo.InvariantCulture) != 0)
                    {
                        memoryBlockCounter++;
                    }
                    // Blocks left over once the names run out are not written.
                    if ((memoryBlockCounter < FileNames.Count) && FileNames[memoryBlockCounter] != null && FileNames[memoryBlockCounter].Length > 0)
                    {
                        // Only FORCE_NONE blocks produce an entry and a DE file.
                        switch (memoryBlock.MemoryGroup)
                        {
                            case MemoryGroupID.FORCE_NONE:
                                try
                                {
                                    writer.Write(filenamekey);
                                    writer.WriteLine(FileNames[memoryBlockCounter]);
                                    writer.Write(addresskey);
                                    // The address is written as 0x followed by uppercase hex and
                                    // an explicit CRLF, such as 0x1000, which Load strips and
                                    // parses back.
                                    writer.Write("0x{0:X}\r\n", memoryBlock.BaseInstrumentAddress);

                                    writer.WriteLine(commentbreak);
                                }
                                catch (IOException ex)
                                {
                                    throw new ApplicationException("Unable to write to file " + Filepath, ex);
                                }

                                try
                                {

                                    // The DE file is opened at the stored name as it is. Names
                                    // from Load are already absolute, while relative names resolve
                                    // against the process's current directory, not the EDF's
                                    // folder.
                                    DEFileWriter writer2 = new DEFileWriter(FileNames[memoryBlockCounter]);
                                    writer2.Write(memoryBlock);
                                    writer2.Close();
                                }
                                catch (IOException ex)
                                {
                                    throw new ApplicationException("Unable to write to file " + FileNames[memoryBlockCounter], ex);
                                }
                                memoryBlockCounter++;
                                break;
                        }
                    }
                }
                writer.Close();
            }
        }

        /// <summary>
        /// Counts the hex digits on the first line after trimming and multiplies by four, so "00FF"
        /// gives 16 and "ABCDEF" gives 24; a blank first line gives 0. Any failure, including an
        /// empty file where ReadLine returns null and Trim throws, returns -1.
        /// </summary>
        private int GetWordSize(string filepath)
        {
            // Default of 8 bits, or 2 hex digits.
            int bits = 8;

            try
            {
                using (StreamReader rx = new StreamReader(filepath, Encoding.ASCII))
                {
                    string line = rx.ReadLine();
                    line = line.Trim();
                    bits = line.Length * 4; // Number of hex digits * number of bits in a nybble
                    rx.Close();
                }
            }
            catch (Exception)
            {
                return -1;
            }

            return bits;
        }
    }
}
