using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification
{
    /// <summary>
    /// Chooses between generated-code loaders listed in the config file and the XML definition file
    /// on disk.
    /// </summary>
    public static class FirmwareDefinitionFileFactory
    {
        private const string CONFIG_FILENAME = "FirmwareSpecificationGeneratedCode.config";

        /// <summary>
        /// Builds a firmware definition file. This method first tries to find the class that gets generated from a 
        /// FWDef and load it from the CodeAssemblies configured in the config file. This is the preferred method
        /// because for large numbers of fwdef files (e.g. the A-sim ones) it is more efficient. If that fails to find
        /// a generated code class it then loads the FWDef file from the given path.
        /// </summary>
        /// <param name="path">The path to the Firmware Definition directory.</param>
        /// <param name="fwDefFileName">The name of the firmware definition file.</param>
        /// <returns>The firmware definition file, or null if one could not be built.</returns>
        public static IFirmwareDefinitionFile Create(string path, string fwDefFileName)
        {
            IFirmwareDefinitionLoader factory;

            // we can only search generated code if the config file for it exists			
            string generatedCodeConfigFilePath = Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), CONFIG_FILENAME);
            // Without the config file no generated assemblies are tried and the XML path is used
            // directly.
            if (File.Exists(generatedCodeConfigFilePath))
            {
                // look through each of the code assemblies the config file tells us about looking for a class whose name
                // match the fwdef whose path was passed to us
                XmlDocument2 configDoc = new XmlDocument2();
                configDoc.Load(generatedCodeConfigFilePath);
                // the list of files specified in the FirmwareSpecificationCodeAssemblies section
                foreach (XmlNode codeAssemblyNode in configDoc.SelectNodes(string.Format(CultureInfo.InvariantCulture, "{0}/{1}", "FirmwareSpecificationCodeAssemblies", "FirmwareSpecificationCodeAssembly")))
                {
                    // Every FirmwareSpecificationCodeAssembly node must carry a File attribute,
                    // otherwise this throws out of Create.
                    string codeFile = codeAssemblyNode.Attributes["File"].Value;
                    string codeFilePath = Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), codeFile);
                    if (File.Exists(codeFilePath))
                    {
                        // LoadFrom keeps the assembly loaded for the life of the AppDomain, and
                        // GetTypes below can throw for it; neither is caught here.
                        Assembly codeAssembly = Assembly.LoadFrom(codeFilePath);    
                        // get the full name of the code class this fwdef file would have generated
                        // expected format for passed fwDefFileName: fwdef_<product>\<ProductVersion>\<FileVersion>\<filename>.fwdef
                        // expected format for codeFile: fwdef_<product>\<ProductVersion>\<FileVersion>\<product>.<assemblyID>.dll
                        string fwDefFileClass = GetClassNameFromFWDefFileName(codeFile, fwDefFileName);
                        // see if our fwclass exists in this assembly
                         var types = from type in codeAssembly.GetTypes()
                                       where type.FullName == fwDefFileClass
                                       select type;
                        // in the build up of the assembly adding a new class, we could end up loading two assemblies one with the OLD fw def class and one with the new fw def class
                        // we will only load again the new one
                        if (types.Count<Type>() > 0)
                        {
                            // Any failure while instantiating or running the generated loader
                            // falls through to the next assembly and finally to the XML file.
                            try
                            {
                                 factory = LateBoundConfigLoader.CreateObject(codeFile, fwDefFileClass) as IFirmwareDefinitionLoader;
                                 // A class that exists but does not implement
                                 // IFirmwareDefinitionLoader is ignored in the same way.
                                 if (factory != null)
                                 {
                                    // don't change the source of the data (i.e. static vs. generated) because if caller wants to save it out, we just take what was loaded in
                                    return factory.Create(new FirmwareDefinitionFileFromCodeBuilder());
                                 }
                            }
                            catch (Exception)
                            {
                                // Current code dones not support saving out old firmware definitions.  Until we
                                // forget about old fw defs we need to deal with both old and new types of files.
                            }
                        }
                    }
                }
            }
            // the firmware definition file was not loaded from generated code (either we didn't find a generated code version
            // or we could not load the generated code) so load from the files themselves which were installed with the product
            return FirmwareDefinitionFileFromXML.Create(path, fwDefFileName);
        }

        /// <summary>
        /// Gets the name of the class that would have been generated from the fwdef.
        /// </summary>
        /// <param name="fwDefFileAssembly">Full file name of the file holding the class.</param>
        /// <param name="fwDefFileName">Expected format: fwdef_schooner\SchoonerImageA\SchoonerA.0x00000000.fwdef.</param>
        /// <returns>Format: ifx1010_StereoClass.ifx1010.StereoClass.0x00000234</returns>
        private static string GetClassNameFromFWDefFileName(string fwDefFileAssembly, string fwDefFileName)
        {
            // get path directories into an array
            string[] splitPath = fwDefFileName.Split('\\');
            // strip extension, split into array elements
            string[] fwDefParts = splitPath[splitPath.Length - 1].TrimEnd(".fwdef".ToCharArray()).Split('.');
            // firmware def file name without extension
            // build product name
            string fwDefFileClass = fwDefParts[0];
            // Remaining dot-separated parts are joined with underscores, e.g. SchoonerA.0x00000000
            // becomes SchoonerA_0x00000000.
            for (int i = 1; i < fwDefParts.Length; i++)
            {
                fwDefFileClass += "_" + fwDefParts[i];
            }
            // and assemblies have namespace + class names
            string[] assemblyParts = fwDefFileAssembly.Split('\\');
            // TrimEnd removes any trailing characters from the set {d, l}, not the literal suffix,
            // so the dot before the extension stays and separates namespace from class; e.g.
            // Product.Asm.dll gives Product.Asm. plus the class part. The same character-set
            // trimming applies to the .fwdef strip above.
            string assemblyClass = assemblyParts[assemblyParts.Length - 1].TrimEnd("dll".ToCharArray()) + fwDefFileClass;
            return assemblyClass;
        }
    }
}
