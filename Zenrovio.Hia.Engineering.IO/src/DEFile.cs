/*
 * Pairs a DE file name with a MemoryBlockDefinition and a start address, then loads or saves that
 * block through DEFileReader and DEFileWriter. FileName and MemoryBlock must both be set before
 * calling Load or Save.
 */
using System;

using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Framework.Encryption;

namespace Zenrovio.Hia.Engineering.IO
{
    public class DEFile
    {
        private string m_FileName;
        private MemoryBlockDefinition m_MemoryBlock;
        private uint m_StartAddress;

        public DEFile()
        {

        }

        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }

        public MemoryBlockDefinition MemoryBlock
        {
            get { return m_MemoryBlock; }
            set { m_MemoryBlock = value; }
        }

        public uint StartAddress
        {
            get { return m_StartAddress; }
            set { m_StartAddress = value; }
        }

        /// <summary>
        /// Reads hex words into MemoryBlock, starting at word StartAddress and counting up; a null
        /// or empty name, or a null block, raises NullReferenceException.
        /// </summary>
        public void Load()
        {
            if ( FileName != null && FileName.Length > 0 && MemoryBlock != null )
            {
                DEFileReader rdr = new DEFileReader(FileName);
                rdr.Read(MemoryBlock, (int)StartAddress);
                rdr.Close();
            }
            else
            {
                throw new System.NullReferenceException("A vital parameter is null.");
            }
        }

        /// <summary>
        /// Writes every word of MemoryBlock, starting from index 0, and replaces any existing file;
        /// StartAddress is not used when saving.
        /// </summary>
        public void Save()
        {
            if ( FileName != null && FileName.Length > 0 && MemoryBlock != null )
            {
                DEFileWriter wtr = new DEFileWriter(FileName);
                wtr.Write(MemoryBlock);
                wtr.Close();
            }
            else
            {
                throw new System.NullReferenceException("A vital parameter is null.");
            }
        }
    }
}
