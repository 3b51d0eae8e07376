/*
 * Keeps parameter maps in a list, either built empty or read from consecutive ParamMap XML
 * elements. Each element goes to MemoryParameterSetMap for parsing. Null results are left out, and
 * the reader is then skipped forward one element. FindParameterMap scans the list for the first
 * map with the requested memory type and returns null when none matches.
 */
using System.Collections.Generic;

using Zenrovio.Hia.Engineering.Firmware.Interfaces;

using Zenrovio.Hia.Engineering.Firmware.Memory;

using System.Xml;

using System.Linq;



namespace Zenrovio.Hia.Engineering.Firmware.Specification

{

#pragma warning disable S1210 // "Equals" and the comparison operators should be overridden when implementing "IComparable"

    /// <summary>

    /// Defines a collection of parameter mappings.

    /// </summary>

    public class MemoryParameterSetMapCollection : List<IParamMap>, IMemoryParameterSetMapCollection

    {

        #region Construction



        internal MemoryParameterSetMapCollection()

            : base()

        { }



        private MemoryParameterSetMapCollection(XmlTextReader xmlReader)

            : base()

        {

            FirmwareDefinitionFileFromXML.FindStartElement(xmlReader, "ParamMap");

            while (xmlReader.IsStartElement("ParamMap"))

            {

                IParamMap paramMap = MemoryParameterSetMap.BuildMemoryParameterSetMapFromXml(xmlReader);

                if (paramMap != null)

                {

                    this.Add(paramMap);

                }



                // Skip runs whether or not a map was built, so a ParamMap that yields null is
                // still passed over and the loop does not stall on it.
                xmlReader.Skip();

            }



            // The closing tag is consumed only when the reader stops on an end element; otherwise
            // the reader is left where the loop ended.
            if (xmlReader.NodeType == XmlNodeType.EndElement)

            {

                xmlReader.ReadEndElement();

            }

        }



        internal static MemoryParameterSetMapCollection BuildMemoryParameterSetMapCollectionFromXml(XmlTextReader xmlReader)

        {

            return new MemoryParameterSetMapCollection(xmlReader);

        }

        #endregion



        #region IMemoryParameterSetMapCollection Interface

        /// <summary>

        /// Finds the parameter map for the specified MemoryTypeID.

        /// </summary>

        /// <param name="memType">The memory type id.</param>

        /// <returns>The current parameter map for the memory type or null if no map exists.</returns>

        public IParamMap FindParameterMap(MemoryTypeID memType)

        {

            // Maps are searched in insertion order, so if two maps share a memory type, the
            // earlier one is returned.
            return this.Find(delegate (IParamMap parameterMap)

                {

                    return parameterMap.MemoryType == memType;

                });

        }

        #endregion

    }

}
