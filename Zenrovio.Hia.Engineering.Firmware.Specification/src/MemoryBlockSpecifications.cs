/*
 * Holds memory block specifications keyed by memory type. They come either from an empty instance
 * filled through Add, or from an XML collection that starts with a Version element followed by
 * MemoryBlockDefinition elements. Each definition is parsed by MemoryBlockSpecification, whose
 * reader constructor consumes the element through its end tag, so the reading loop moves forward
 * one block per pass. GetMemoryBlockSpecification returns null for a type that was never loaded.
 */
using System;

using System.Collections.Generic;


using System.Linq;


using System.Xml;

using Zenrovio.Hia.Engineering.Firmware.Memory;

using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;



namespace Zenrovio.Hia.Engineering.Firmware.Specification

{
#pragma warning disable S1210 // "Equals" and the comparison operators should be overridden when implementing "IComparable"

    /// <summary>

    /// Defines a collection of memory block definitions. 

    /// </summary>

    public class MemoryBlockSpecifications : IMemoryBlockSpecifications

    {

        #region Private Properties

        /// <summary>

        /// functional dictionary

        /// </summary>

        protected readonly Dictionary<MemoryTypeID, IMemoryBlockSpecification> _memBlocks;

        private readonly Int32 _version;

        #endregion



        #region Construction

        /// <summary>
        /// Leaves _version at 0, because only the XML constructor reads a version.
        /// </summary>
        internal MemoryBlockSpecifications()

        {

            _memBlocks = new Dictionary<MemoryTypeID, IMemoryBlockSpecification>();

        }



        private MemoryBlockSpecifications(XmlTextReader xmlReader)

        {

            _memBlocks = new Dictionary<MemoryTypeID, IMemoryBlockSpecification>();



            FirmwareDefinitionFileFromXML.FindStartElement(xmlReader, "MemoryBlockCollection");

            string versionString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "Version");

            _version = XmlConvert.ToInt32(versionString);



            // read MemoryBlockDefinition's into the dictionary

            FirmwareDefinitionFileFromXML.FindStartElement(xmlReader, "MemoryBlockDefinition");

            // The loop stops at the first element that is not a MemoryBlockDefinition start
            // element. It relies on each build call ending with ReadEndElement to move the reader
            // onto the next sibling.
            while (xmlReader.IsStartElement("MemoryBlockDefinition"))

            {

                IMemoryBlockSpecification memBlock = MemoryBlockSpecification.BuildMemorySpecificationFromXML(xmlReader);

                // Dictionary.Add throws if the MemoryType is already present, so a file that
                // repeats a memory type fails the whole load.
                _memBlocks.Add(memBlock.MemoryType, memBlock);

            }

        }



        internal static IMemoryBlockSpecifications BuildMemorySpecificationsFromXML(XmlTextReader xmlReader)

        {

            return new MemoryBlockSpecifications(xmlReader);

        }

        #endregion



        #region IMemoryBlockDefinitions Interface

        /// <summary>

        /// Gets the IDs of all memory types defined.

        /// </summary>

        /// <value>

        /// The IDs of the memory types.

        /// </value>

        public List<MemoryTypeID> MemoryTypes { get { return _memBlocks.Keys.ToList<MemoryTypeID>(); } }



        /// <summary>

        /// Gets the memory block specification with the given type or null.

        /// </summary>

        /// <param name="memType">The memory type.</param>

        /// <returns>The block definition or null</returns>

        public IMemoryBlockSpecification GetMemoryBlockSpecification(MemoryTypeID memType)

        {

            // An unknown type yields null rather than an exception, so callers must check the
            // result.
            if (_memBlocks.ContainsKey(memType))

            {

                return _memBlocks[memType];

            }

            return null;

        }



        #endregion



        #region Internal Methods

        internal void Add(MemoryTypeID memType, MemoryBlockSpecification memBlock)

        {

            // Unlike the XML path, a duplicate type is ignored here: the first block added for a
            // type is kept and later ones are dropped.
            if (!_memBlocks.ContainsKey(memType))

            {

                _memBlocks.Add(memType, memBlock);

            }

        }

        #endregion

    }

}
