/*
 * Reads a CriticalBlocks element from a shared, forward-only XML reader into a list of memory type
 * IDs, one for each CriticalBlock child that has a MemoryTypeID attribute, skipping IDs already
 * present. The reader is left past the section so the caller can keep parsing.
 */
using System.Collections.Generic;
using System.Xml;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware.Specification
{
    /// <summary>
    /// Defines list of critical memory blocks
    /// </summary>
    public class CriticalMemoryBlocks : List<MemoryTypeID>
    {
        private CriticalMemoryBlocks(XmlTextReader xmlReader)
        {
            FirmwareDefinitionFileFromXML.FindStartElement( xmlReader, "CriticalBlocks");
            // Captured before Read moves the reader off the element, because a self-closing
            // CriticalBlocks has no end tag to consume.
            bool isEmptyElement = xmlReader.IsEmptyElement;
            xmlReader.Read(); // moveToNextElement

            while ( xmlReader.IsStartElement( "CriticalBlock"))
            {
                _ = xmlReader["MemoryTypeName"];
                string memTypeIDStr = xmlReader["MemoryTypeID"];
                if ( memTypeIDStr != null)
                {
                    // XmlConvert throws FormatException on non-integer text; "7" becomes
                    // (MemoryTypeID)7.
                    var memTypeEnum = (MemoryTypeID) XmlConvert.ToInt32(memTypeIDStr);
                    if ( !this.Contains(memTypeEnum))
                    {
                        this.Add(memTypeEnum);
                    }
                }

                // Skip steps over the whole CriticalBlock, including any children, to its next
                // sibling.
                xmlReader.Skip();
            }
            if ( !isEmptyElement && xmlReader.NodeType == XmlNodeType.EndElement)
            {
                xmlReader.ReadEndElement();
            }
        }

        internal static CriticalMemoryBlocks BuildCriticalBlocksFromXml(XmlTextReader xmlReader)
        {
            return new CriticalMemoryBlocks(xmlReader);
        }
    }

}
