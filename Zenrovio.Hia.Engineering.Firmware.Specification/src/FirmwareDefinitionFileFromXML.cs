/*
 * Builds a firmware definition from an XML file that is read through a decrypting stream. Create
 * opens the file, moves to FirmwareDefinition, and then passes one forward-only reader to four
 * section builders in a fixed order: memory blocks, parameters, RAM/EEPROM map, then
 * memory/parameter-set maps. Each builder consumes its section, so this order must match the
 * element order in the file. The Find helpers scan forward from the current node and throw
 * XmlException when the input ends first.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Xml;
using Zenrovio.Framework.Encryption;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification
{
    public static class FirmwareDefinitionFileFromXML
    {
        /// <summary>
        /// Builds a firmware definition file
        /// </summary>
        /// <param name="path">The path to the directory that holds the firmware definition.</param>
        /// <param name="fwDefFileName">The name of the firmware definition file.</param>
        /// <returns>The firmware definition file, or null if the file could not be built.</returns>
        public static IFirmwareDefinitionFile Create( string path, string fwDefFileName)
        {
            IFirmwareDefinitionFile fwDefFile = null;
            // OpenFirmwareDefinitionFile returns a reader or rethrows its exception, so open
            // failures reach the caller as exceptions.
            XmlTextReader xmlReader = OpenFirmwareDefinitionFile(Path.Combine(path, fwDefFileName));
            if ( xmlReader != null)
            {
                // Insignificant whitespace nodes are dropped, so element tests in the builders
                // land directly on elements.
                xmlReader.WhitespaceHandling = WhitespaceHandling.Significant;
                // Skips the declaration, comments and similar nodes to reach the root element.
                xmlReader.MoveToContent();
            
                FindStartElement( xmlReader, "FirmwareDefinition");

                IMemoryBlockSpecifications memSpecs = MemoryBlockSpecifications.BuildMemorySpecificationsFromXML( xmlReader);

                IParameterSpecifications parameterSpecifications = ParameterSpecifications.BuildParameterSpecificationsFromXML( xmlReader);

                IMemoryBlockMap ramEepromMap = RamEepromMap.BuildRamEepromMapFromXML( xmlReader); // optionally rarely there is this element

                IMemoryParameterSetMapCollection memoryParameterSetMapCollection = MemoryParameterSetMapCollection.BuildMemoryParameterSetMapCollectionFromXml( xmlReader);

                // The stored name is the key form from FileNameToUseForKey, not the raw file name.
                fwDefFile = new FirmwareDefinitionFile( FirmwareSpecification.FileNameToUseForKey(fwDefFileName), memSpecs, parameterSpecifications, memoryParameterSetMapCollection, ramEepromMap);

                xmlReader.Close();
            }
            return fwDefFile;
        }
			

        internal static XmlTextReader OpenFirmwareDefinitionFile(string filePath)
        {
            FileStream fileStream = null;
            Stream stream = null;
            // The setting is compared without regard to case; a missing value or any value other
            // than "true" takes the else branch.
            if (string.Compare(ConfigurationManager.AppSettings["PreferUnencryptedFWDEF"], "true", true, CultureInfo.InvariantCulture) == 0)
            {
                // unit tests need to be able to modify the fwdef in a convenient fashion
                // so we allow builds to specify that unencrypted files are preferred, 
                // but we still default to the encrypted ones, if they exist, for releases.
                if (!File.Exists(filePath) && File.Exists(filePath + ".enc"))
                {
                    // For A.fwdef with the setting on, A.fwdef.enc is used only when A.fwdef is
                    // missing and A.fwdef.enc exists.
                    filePath += ".enc";
                }
            }
            else
            {
                // With the setting off, A.fwdef.enc is chosen whenever it exists or A.fwdef is
                // missing, so if both are absent the open fails on the .enc name.
                if (File.Exists(filePath + ".enc") || !File.Exists(filePath))
                {
                    filePath += ".enc";
                }
            }

            try
            {
                fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, 8, true);
                DataEncryptor dataEncryptor = new DataEncryptor();
                // Both the plain and the .enc file are passed through Decrypt here.
                stream = dataEncryptor.Decrypt(fileStream, "<FWDEF_DECRYPTION_KEY>");

                // With a null XmlResolver, external resources such as DTDs are not fetched.
                return new XmlTextReader(stream) { XmlResolver = null };
            }
            catch (Exception e)
            {
                BasicLogManager.GetLogger(typeof(FirmwareDefinitionFactory)).Info("Unable to create XmlTextReader from fwdef: " + filePath, e);
                try
                {
                    if (stream != null)
                    {
                        // Logs the decrypted content to help diagnose the failure; errors while
                        // doing this are swallowed so the original exception is what gets
                        // rethrown.
                        using (StreamReader sr = new StreamReader(stream))
                        {
                            BasicLogManager.GetLogger(typeof(FirmwareDefinitionFactory)).Info(sr.ReadToEnd());
                        }
                    }
                }
                catch
                {
                    // ignore - implies there's an issue with the stream
                }
                // No reader owns the streams on this path, so both are closed here.
                if (stream != null)
                {
                    stream.Close();
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                // A bare throw keeps the original stack trace.
                throw;
            }
        }

        internal static void FindStartElement(XmlReader reader, string node)
        {
            // The current node is tested before any Read, so a reader already on the target
            // element does not move.
            do
            {
                XmlNodeType elementType = reader.NodeType;
                if (elementType == XmlNodeType.Element && reader.Name == node)
                {
                    return;
                }
            } while (reader.Read());
            throw new XmlException();
        }
		
        internal static string FindElementString(XmlReader reader, string str)
        {
            do
            {
                XmlNodeType elementType = reader.NodeType;
                if (elementType == XmlNodeType.Element && reader.Name == str)
                {
                    // ReadString collects the element's text, and the following Read advances past
                    // where ReadString stops, so the caller resumes after the element.
                    string text = reader.ReadString();
                    reader.Read();
                    return (text);
                }
            } while (reader.Read());
            throw new XmlException(); // called should expect this and abort
        }

        internal static void FindNextElement(XmlReader reader)
        {
            do
            {
                XmlNodeType elementType = reader.NodeType;
                // Stops on any element, including the current node.
                if (elementType == XmlNodeType.Element)
                {
                    return;
                }
            } while (reader.Read());
            throw new XmlException();
        }
    }
}
