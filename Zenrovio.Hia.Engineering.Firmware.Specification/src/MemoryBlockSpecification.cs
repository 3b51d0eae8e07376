using System;


using System.Diagnostics.CodeAnalysis;

using System.Globalization;

using System.Xml;

using Zenrovio.Hia.Engineering.Firmware.Memory;

using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;



namespace Zenrovio.Hia.Engineering.Firmware.Specification

{
    /// <summary>

    /// Defines the parameters of a memory block. 

    /// </summary>

    public class MemoryBlockSpecification : IMemoryBlockSpecification

    {

        #region Private Properties

        private readonly string _memoryName;

        private readonly bool _allocated;

        private readonly uint _baseInstrumentAddress;

        private readonly MemoryTypeID _memoryType;

        private readonly MemoryGroupID _memoryGroupId;

        private readonly string _description;

        private readonly UInt32 _length;

        private readonly MemoryTypeID _parentMemoryType;

        private readonly int _bitsPerWord;

        private readonly int _bufferLengthInWords;

        private readonly bool _isBigEndian;

        private readonly UInt32 _virtualAddress;

        private readonly UInt32 _deviceAddress;

        #endregion



        #region Construction

        /// <summary>
        /// The elements have to appear in the order read below, since each lookup moves forward
        /// only.
        /// </summary>
        private MemoryBlockSpecification(XmlReader xmlReader)

        {

            FirmwareDefinitionFileFromXML.FindStartElement(xmlReader, "MemoryBlockDefinition");



            string allocatedString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "Allocated");

            _allocated = XmlConvert.ToBoolean(allocatedString.ToLower(CultureInfo.InvariantCulture));



            allocatedString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "BaseInstrumentAddress");

            _baseInstrumentAddress = UInt32.Parse(allocatedString, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture);



            // The name is taken only when the reader already stands on MemoryType after the
            // previous read; otherwise it stays null.
            if (xmlReader.Name == "MemoryType" && xmlReader.HasAttributes)

            {

                string memTypeAttr = xmlReader.GetAttribute(0);

                _memoryName = memTypeAttr;

            }



            allocatedString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "MemoryType");

            _memoryType = (MemoryTypeID)XmlConvert.ToInt32(allocatedString);



            allocatedString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "MemoryGroup");

            _memoryGroupId = (MemoryGroupID)XmlConvert.ToInt32(allocatedString);



            // Description is optional, so we have to read to node, and if not break out and skip

            FirmwareDefinitionFileFromXML.FindNextElement(xmlReader);

            if (xmlReader.Name == "Description")

            {

                _description = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "Description");

                // we do not need to readendelement since it is a node only

            }



            allocatedString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "Length");

            _length = XmlConvert.ToUInt32(allocatedString);



            allocatedString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "ParentMemoryType");

            int parentMemTypeInt = XmlConvert.ToInt32(allocatedString);

            _parentMemoryType = (MemoryTypeID)parentMemTypeInt;



            allocatedString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "BitsPerWord");

            // BitsPerWord and BufferLengthInWords are parsed as hex, so "10" means 16, unlike
            // Length, which is decimal.
            _bitsPerWord = (int)UInt32.Parse(allocatedString, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture);



            allocatedString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "BufferLengthInWords");

            _bufferLengthInWords = (int)UInt32.Parse(allocatedString, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture);



            allocatedString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "IsBigEndian");

            _isBigEndian = XmlConvert.ToBoolean(allocatedString.ToLower(CultureInfo.InvariantCulture));



            allocatedString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "VirtualAddress");

            _virtualAddress = UInt32.Parse(allocatedString, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture);



            xmlReader.MoveToContent();

            // Device Address is optional, may be skipped if it is the final node

            // Device Address's Read operation does not set the NodeType to EndElement 

            // until the first time the XmlReader reads past the end, 

            if (xmlReader.NodeType != XmlNodeType.EndElement)

            {

                FirmwareDefinitionFileFromXML.FindNextElement(xmlReader);

                if (xmlReader.Name == "DeviceAddress")

                {

                    allocatedString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "DeviceAddress");

                    // The initial 64 is lost, because TryParse sets its out value to 0 when it
                    // fails; unparsable text gives address 0.
                    UInt32 uval = 64;

                    UInt32.TryParse(allocatedString, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uval);

                    _deviceAddress = uval;

                }

            }



            // Consumes the closing MemoryBlockDefinition tag so that the caller's loop can find
            // the next sibling.
            xmlReader.ReadEndElement();

        }



        internal MemoryBlockSpecification()

        { }



        /// <summary>

        /// internal constructor

        /// </summary>

        /// <param name="allocated"></param>

        /// <param name="baseInstrumentAddress"></param>

        /// <param name="memoryTypeName"></param>

        /// <param name="memoryTypeId"></param>

        /// <param name="memoryGroupId"></param>

        /// <param name="description"></param>

        /// <param name="length"></param>

        /// <param name="parentMemoryType"></param>

        /// <param name="bitsPerWord"></param>

        /// <param name="bufferLengthInWords"></param>

        /// <param name="isBigEndian"></param>

        /// <param name="virtualAddress"></param>

        /// <param name="deviceAddress"></param>

        internal MemoryBlockSpecification(bool allocated,

                                          uint baseInstrumentAddress,

                                          string memoryTypeName,

                                          MemoryTypeID memoryTypeId,

                                          MemoryGroupID memoryGroupId,

                                          string description,

                                          uint length,

                                          MemoryTypeID parentMemoryType,

                                          int bitsPerWord,

                                          int bufferLengthInWords,

                                          bool isBigEndian,

                                          uint virtualAddress,

                                          uint deviceAddress)

        {

            _allocated = allocated;

            _baseInstrumentAddress = baseInstrumentAddress;

            _memoryName = memoryTypeName;

            _memoryType = memoryTypeId;

            _memoryGroupId = memoryGroupId;

            _description = description;

            _length = length;

            _parentMemoryType = parentMemoryType;

            _bitsPerWord = bitsPerWord;

            _bufferLengthInWords = bufferLengthInWords;

            _isBigEndian = isBigEndian;

            _virtualAddress = virtualAddress;

            _deviceAddress = deviceAddress;

        }



        /// <summary>

        /// public constructor

        /// </summary>

        /// <param name="baseInstrumentAddress"></param>

        /// <param name="memoryType"></param>

        /// <param name="memoryGroup"></param>

        /// <param name="length"></param>

        /// <param name="parentMemoryType"></param>

        /// <param name="bitsPerWord"></param>

        /// <param name="bufferLengthInWords"></param>

        /// <param name="isBigEndian"></param>

        /// <param name="virtualAddress"></param>

        /// <param name="deviceAddress"></param>

        public MemoryBlockSpecification(uint baseInstrumentAddress,

                                        MemoryTypeID memoryType,

                                        MemoryGroupID memoryGroup,

                                        uint length,

                                        MemoryTypeID parentMemoryType,

                                        int bitsPerWord,

                                        int bufferLengthInWords,

                                        bool isBigEndian,

                                        uint virtualAddress,

                                        uint deviceAddress)

        {

            // This constructor always builds an unallocated block with empty name and description.
            _memoryName = "";

            _allocated = false;

            _baseInstrumentAddress = baseInstrumentAddress;

            _memoryType = memoryType;

            _memoryGroupId = memoryGroup;

            _description = "";

            _length = length;

            _parentMemoryType = parentMemoryType;

            _bitsPerWord = bitsPerWord;

            _bufferLengthInWords = bufferLengthInWords;

            _isBigEndian = isBigEndian;

            _virtualAddress = virtualAddress;

            _deviceAddress = deviceAddress;

        }



        internal static IMemoryBlockSpecification BuildMemorySpecificationFromXML(XmlReader xmlReader)

        {

            return new MemoryBlockSpecification(xmlReader);

        }

        #endregion



        #region IMemoryBlockDefinition Interface

        /// <summary>

        /// Gets a value indicating whether this instance is big endian.

        /// </summary>

        /// <value>

        ///   <c>true</c> if this instance is big endian; otherwise, <c>false</c>.

        /// </value>

        public bool IsBigEndian { get { return _isBigEndian; } }

        /// <summary>

        /// Gets a value indicating whether this <see cref="MemoryBlockSpecification"/> is allocated.

        /// </summary>

        /// <value>

        ///   <c>true</c> if allocated; otherwise, <c>false</c>.

        /// </value>

        public bool Allocated { get { return _allocated; } }

        /// <summary>

        /// Gets the type of the memory.

        /// </summary>

        /// <value>

        /// The type of the memory.

        /// </value>

        public MemoryTypeID MemoryType { get { return _memoryType; } }

        /// <summary>

        /// Gets the name of the memory type.

        /// </summary>

        /// <value>

        /// The name of the memory type.

        /// </value>

        public string MemoryName { get { return _memoryName; } }

        /// <summary>

        /// Gets the type of the memory group.

        /// </summary>

        /// <value>

        /// The type of the memory group.

        /// </value>

        public MemoryGroupID MemoryGroup { get { return _memoryGroupId; } }

        /// <summary>

        /// returns the length of the memory

        /// </summary>

        public UInt32 Length { get { return _length; } }

        public int BufferLengthInWords { get { return _bufferLengthInWords; } }

        /// <summary>

        /// returns the address

        /// </summary>

        public uint BaseInstrumentAddress
        { get { return _baseInstrumentAddress; } }



        public UInt32 DeviceAddress { get { return _deviceAddress; } }

        public UInt32 VirtualAddress { get { return _virtualAddress; } }

        public int BitsPerWord { get { return _bitsPerWord; } }

        public string Description { get { return _description; } }

        public MemoryTypeID ParentMemoryType { get { return _parentMemoryType; } }



        /// <summary>

        /// Gets the address of specified by the parent.

        /// Must give the parent itself.

        /// </summary>

        /// <param name="parent">The parent memory.</param>

        /// <returns>The address in the parent memory</returns>

        [SuppressMessage("Microsoft.Portability", "CA1900:ValueTypeFieldsShouldBePortable", MessageId = "1021", Justification = "Not called enough to make a difference")]

        public uint CalcParentAddress(uint address, IMemoryBlockSpecification parent)

        {

            // Used when the word sizes match: the address is offset by this block's base.
            uint mappedAddress = address + this.BaseInstrumentAddress;

            if (this.BitsPerWord != parent.BitsPerWord)

            {

                //Convert to actual byte address

                //Then to the parent's word addressing

                mappedAddress = (uint)(this.BitsPerWord * address) / (uint)parent.BitsPerWord;

                mappedAddress += this.BaseInstrumentAddress;

            }

            // The result is relative to the parent's base; unsigned arithmetic wraps when the
            // parent base is larger.
            mappedAddress -= parent.BaseInstrumentAddress;

            return mappedAddress;

        }



        /// <summary>

        /// Calculates the address unique to this memory specification based on the base ixInstrument address

        /// and the width of the words in this memory collection.

        /// </summary>

        /// <param name="dspAddress">The address.</param>

        /// <returns>

        /// The calculated address.

        /// </returns>

        [SuppressMessage("Microsoft.Portability", "CA1900:ValueTypeFieldsShouldBePortable", Justification = "Not a bottleneck being used.")]

        public UInt32 CalcByteAddress(UInt32 dspAddress)

        {

            // Converts a word address into a byte offset from the base, e.g. base 0x100, address
            // 0x104 at 24 bits gives 12. An address below the base wraps around.
            return (UInt32)(((dspAddress - this.BaseInstrumentAddress) * this.BitsPerWord) / 8);

        }

        #endregion

    }

}
