/*
 * Declares the internal contract for writing a firmware definition out as XML. Each method takes
 * one part of the definition plus the XmlDocument used to create nodes, and reports success as a
 * bool. All methods except BuildXmlPlatform also take a parent XmlElement, which is where the new
 * content belongs.
 */
using System.Collections.Generic;
using System.Xml;
using Zenrovio.Hia.Engineering.Firmware.Memory;


namespace Zenrovio.Hia.Engineering.Firmware
{
	internal interface IFirmwareDefinitionFileFactory
	{
		bool BuildXmlMemoryBlockCollection(MemoryBlockCollection memCollection, XmlDocument doc, XmlElement parent);
		bool BuildXmlMemoryBlockDefinition(MemoryBlockDefinition memDef, XmlDocument doc, XmlElement parent);
		/// <summary>
		/// Unlike the other builders it takes no parent element, so it works directly at the
		/// document level.
		/// </summary>
		bool BuildXmlPlatform(FirmwareDefinition platformDef, XmlDocument doc);
		bool BuildXmlParamMap(ParamMap paramMap, XmlDocument doc, XmlElement parent);
		bool BuildXmlParamSets(ParamSets paramSets, XmlDocument doc, XmlElement parent);
		bool BuildXmlParamCollection(ParameterCollection paramCol, XmlDocument doc, XmlElement parent);
		bool BuildXmlParamDefinition(ParamDefinition paramDef, XmlDocument doc, XmlElement parent);
		bool BuildXmlPlatformMap(PlatformMap platformMap, XmlDocument doc, XmlElement parent);
		bool BuildXmlCriticalBlockMap(List<string> CriticalBlocks, XmlDocument doc, XmlElement parent);
		bool BuildXmlRamEepromMap(Dictionary<string, string> RamEepromMap, XmlDocument doc, XmlElement parent);
	}

}
