/*
 * Builds FirmwareDefinition objects from an XmlReader or a file path, either new or appended onto
 * an existing definition, and writes a definition back into an XmlDocument. A caller can also
 * start from CreateBasePlatform, or from CreateFirmwareDefinition with an application type and
 * config entry, then initialise it. ConfigLoader is settable, so the loader behind the factory can
 * be replaced.
 */
using System.Xml;

namespace Zenrovio.Hia.Engineering.Firmware
{
   public interface IFirmwareDefinitionFactory
   {
      FirmwareConfigLoader  ConfigLoader { get; set; }

      FirmwareDefinition BuildPlatform          (XmlReader     xmlReader);
      FirmwareDefinition BuildPlatform          (XmlReader     xmlReader, FirmwareDefinition   appendToDefinition, string filePath);
      void               AppendToFirmwareDefinition( string filePath, FirmwareDefinition platformDef);
      void               AppendToFirmwareDefinition( XmlReader xmlReader, FirmwareDefinition platformDef);
      bool               BuildXmlPlatform        ( FirmwareDefinition platformDef, XmlDocument doc);
      FirmwareDefinition CreateBasePlatform      ();
      void               EnablePrivateParameters ( FirmwareDefinition fwDef ) ;
      FirmwareDefinition CreateFirmwareDefinition(ConsumerApplicationType applicationType, FirmwareConfigFileEntry firmwareConfig);
      void               InitFirmwareDefinition  (FirmwareDefinition firmwareDefinition);
   }
}
