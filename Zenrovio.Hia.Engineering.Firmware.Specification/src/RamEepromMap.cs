/*
 * A dictionary from RAM memory type to its EEPROM memory type. It is either created empty or read
 * from a RamToEepromMap XML element whose Entry children hold RamTypeNumber and EEPROMTypeNumber
 * attributes.
 */
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Zenrovio.Hia.Engineering.Firmware.Specification
{
    public class RamEepromMap : Dictionary<MemoryTypeID, MemoryTypeID>, IMemoryBlockMap
    {
        internal RamEepromMap() { }

        private RamEepromMap(XmlTextReader xmlReader)
        {
            FirmwareDefinitionFileFromXML.FindStartElement(xmlReader, "RamToEepromMap");

            // Moves past the RamToEepromMap start tag so the loop below begins at its first child.
            xmlReader.Read();

            while (xmlReader.IsStartElement("Entry"))
            {
                // ignoring the IDs, only need the numbers after looking at data files
                var tempString = xmlReader["RamTypeID"];
                // If the attribute is missing, Convert.ToInt32 receives null and returns 0.
                var ramTypeId = (MemoryTypeID)Convert.ToInt32(xmlReader["RamTypeNumber"], CultureInfo.InvariantCulture);
                tempString = xmlReader["EEPROMTypeID"];
                var eepromTypeId = (MemoryTypeID)Convert.ToInt32(xmlReader["EEPROMTypeNumber"], CultureInfo.InvariantCulture);

                // Dictionary.Add throws ArgumentException when a RAM type number appears twice.
                this.Add(ramTypeId, eepromTypeId);
                // Skip moves to the next sibling after the Entry element.
                xmlReader.Skip();
            }

            if (xmlReader.NodeType == XmlNodeType.EndElement)
                xmlReader.ReadEndElement();
        }

        internal static RamEepromMap BuildRamEepromMapFromXML(XmlTextReader xmlReader)
        {
            return new RamEepromMap(xmlReader);
        }
    }
}
