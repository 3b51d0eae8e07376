using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.IO
{
    /// <summary>
    /// Object file of a module for the RCore DSP (verify, decrypter, REM or FBC-init code). It has
    /// the record format that CFXObjectFile reads (and the same ".enc" choice), so it is loaded
    /// through that reader and each range is handed out as an RCoreObjectRange.
    /// </summary>
    public class RCoreObjectFile
    {
        private CFXObjectFile m_ObjectFile;
        private List<RCoreObjectRange> m_RangeCollection;

        public RCoreObjectFile(String filepath)
        {
            m_ObjectFile = new CFXObjectFile(filepath);
        }

        public String FilePath
        {
            get { return m_ObjectFile.FilePath; }
        }

        /// <summary>
        /// Null until Load has run.
        /// </summary>
        public List<RCoreObjectRange> RangeCollection
        {
            get { return m_RangeCollection; }
        }

        /// <summary>
        /// Start of the first PRAM range, or 0 when there is none.
        /// </summary>
        public uint SubProgramEntryPoint
        {
            get { return m_ObjectFile.SubProgramEntryPoint; }
        }

        public void Load()
        {
            m_ObjectFile.Load();
            m_RangeCollection = new List<RCoreObjectRange>();
            foreach ( ObjectFileRange range in m_ObjectFile.RangeCollection )
            {
                RCoreObjectRange rcoreRange = new RCoreObjectRange();
                rcoreRange.StartAddress = range.StartAddress;
                rcoreRange.LengthInWords = range.LengthInWords;
                rcoreRange.MemoryTypeID = range.MemoryTypeID;
                rcoreRange.Data = range.Data;
                m_RangeCollection.Add(rcoreRange);
            }
        }
    }

    /// <summary>
    /// One range of an RCore object file.
    /// </summary>
    public class RCoreObjectRange : ObjectFileRange
    {
    }
}
