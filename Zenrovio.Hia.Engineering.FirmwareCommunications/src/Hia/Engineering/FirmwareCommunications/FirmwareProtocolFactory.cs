using System;
using System.Globalization;
using System.Reflection;
using System.IO;
using System.Xml;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    public static class IRemoteableFirmwareProtocolExtensions
    {
        /// <summary>
        /// Writes each memory type in array order, one full Write per type, with forceWrite false;
        /// an empty array writes nothing.
        /// </summary>
        public static void Write(this IRemoteableFirmwareProtocol remoteableProtocol, InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, MemoryTypeID [] memType, bool commit, bool verify)
        {
            foreach (MemoryTypeID mt in memType)
            {
                remoteableProtocol.Write(instrumentHandle, firmwareDef, mt, commit, verify, false);
            }
        }

        public static void Write(this IRemoteableFirmwareProtocol remoteableProtocol, InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, int[] memType, bool commit, bool verify)
        {
            foreach (int mt in memType)
            {
                // Integers are cast to MemoryTypeID without range checks.
                remoteableProtocol.Write(instrumentHandle, firmwareDef, (MemoryTypeID)mt, commit, verify, false);
            }
        }
    }

	/// <summary>
	/// This class provides a factory to create firmware protocol objects used 
	/// to communicate with products(hybrids and peripherals) 
	/// </summary>
    public class FirmwareProtocolFactory
    {
        private static Assembly _remoteAssembly;
        private static bool _remoteAssemblyLoaded = false;
        private static MethodInfo _createRemoteProtocolMethod;
    
		/// <summary>
		/// Create an instance of IFirmwareProtocol object for a given platform code
		/// Keep this function till Dexter.
		/// </summary>
		/// <param name="platformCode"></param>
		/// <returns></returns>
        public static IFirmwareProtocol Create(byte platformCode)
        {
            IFirmwareProtocol firmwareProtocol;
            // Only platform code 0 yields an object (NullFirmwareProtocol); any other code returns
            // null.
            if (platformCode != 0) // 1 for Aurora etc
            {
                firmwareProtocol = null;
            }
            else
            {
                firmwareProtocol = new NullFirmwareProtocol();
            }
            return firmwareProtocol;
        }
        
    
		/// <summary>
		/// Create an instance of IFirmwareProtocol object for a given firmware protocol identifier used by the instrument to create the protocol object
		/// </summary>
		/// <param name="firmwareProtocolID"></param>
		/// <returns></returns>
        public static IFirmwareProtocol Create(int firmwareProtocolID)
		{
            string nameSpace = "";		
		
			// Throws EngineeringException when the id has no entry in FirmwareProtocol.config.
			string AssemblyName = GetFirmwareProtocolAssembly(Convert.ToString(firmwareProtocolID, CultureInfo.InvariantCulture), out nameSpace);

            // Config entries hold a file name relative to the SDK config folder.
            AssemblyName = System.IO.Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), AssemblyName);

            IFirmwareProtocol firmwareProtocol = (IFirmwareProtocol) Zenrovio.Hia.LateBoundConfigLoader.CreateObject(AssemblyName, nameSpace);
            // Creation may return null; the identifier is only set on a real object.
            if( firmwareProtocol != null )
            {
                firmwareProtocol.ProtocolIdentifier = firmwareProtocolID;
			}
			return firmwareProtocol;
		}

		/// <summary>
		/// Create an instance of IFirmwareProtocol object for a given firmware protocol identifier used by the instrument & programmer to create the protocol object
		/// </summary>
		/// <param name="firmwareProtocolID"></param>
		/// <param name="ProgrammerHandle"></param>
		/// <returns></returns>
		public static IFirmwareProtocol Create(int firmwareProtocolID, IProgrammer ProgrammerHandle)
		{
            ///
            /// Parse the programmer handle for details.
            ProgrammerHandleInfo PHI = ProgrammerHandleParser.ParseHandle(ProgrammerHandle.Handle);
            string AssemblyName = string.Empty;
            string nameSpace;

            // Parsing has been extracted into a separate method, which is useful for other code, too.
            AssemblyName = GetFirmwareProtocolAssembly(firmwareProtocolID, ProgrammerHandle, out nameSpace);

            // Need to create a full path for the dll so that in case of remote, the late binding will work.
            AssemblyName = System.IO.Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), AssemblyName);

            IFirmwareProtocol firmwareProtocol = null;
            // Remote handles go through the remote factory assembly, loaded once and cached in
            // static fields; local ones are created directly.
            if (PHI.IsRemote)
            {
                if (_remoteAssemblyLoaded)
                {
                    firmwareProtocol = (IFirmwareProtocol)_createRemoteProtocolMethod.Invoke(null, new Object[2] { AssemblyName, nameSpace });
                }
                else
                {
                    // If loading fails, the cached method stays null and the Invoke below throws a
                    // NullReferenceException.
                    LoadRemoteAssembly();

                    firmwareProtocol = (IFirmwareProtocol)_createRemoteProtocolMethod.Invoke(null, new Object[2] { AssemblyName, nameSpace });
                }
            }
            else
            {
                firmwareProtocol = (IFirmwareProtocol)Zenrovio.Hia.LateBoundConfigLoader.CreateObject(AssemblyName, nameSpace);
            }

            if( firmwareProtocol != null )
            {
                firmwareProtocol.ProtocolIdentifier = firmwareProtocolID;	
                // The programmer is attached only after creation succeeds; a null protocol is
                // returned as is.
                firmwareProtocol.SetProgrammer(ProgrammerHandle);
			}

			return firmwareProtocol;
		}

        /// <summary>
        /// Loads the assembly that contains the remote firmware protocol factory. 
        /// This assembly can then late bind to remote instruments.
        /// </summary>
        private static void LoadRemoteAssembly()
        {
            try
            {
                // Assembly and type names are fixed; the Create method must be public static and
                // declared on that type.
                string remoteDllPath = SDKAppSettings.EngineeringSDKConfigPath() + "\\Zenrovio.Hia.Engineering.FirmwareCommunications.Remote.dll";
                _remoteAssembly = Assembly.LoadFrom(remoteDllPath);
                _createRemoteProtocolMethod = _remoteAssembly.GetType("Zenrovio.Hia.Engineering.FirmwareCommunications.Remote.RemoteFirmwareProtocolFactory").GetMethod("Create",
                    BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public);
            }
            catch (Exception)
            {
                // Failures are swallowed so the loaded flag stays false and a later call retries
                // loading.
                return;
            }
            _remoteAssemblyLoaded = true;
        }

        /// <summary>
        /// Obtains the firmware protocol assembly with the string/preferred integer version of the hybridId
        /// as key. The string is used generally for local instruments, and the int is used for remote
        /// instruements.
        /// </summary>
        /// <param name="hybridId">The hybrid id to look up.</param>
        /// <returns></returns>
        /// <exception cref="EngineeringException">Thrown when no assembly is configured for hybridId.</exception>
        public static string GetFirmwareProtocolAssembly(string hybridId, out string nameSpace)
        {
            string foundName = "";
            nameSpace = "";

            // The file is re-read on every lookup; the first HybridFamily whose Id matches wins.
            XmlElement xmlRootElement = GetRootXmlElement(SDKAppSettings.EngineeringSDKConfigPath() + @"\FirmwareProtocol.config");
            if (xmlRootElement.HasChildNodes)
            {
                XmlNodeList xmlNodeLst = xmlRootElement.GetElementsByTagName("HybridFamily");
                for (Int32 i = 0; i < xmlNodeLst.Count; i++)
                {
                    XmlNode xmlNode = xmlNodeLst[i];

                    //Get the attributes and lok for the required one
                    try
                    {
                        XmlAttribute ID = (XmlAttribute)xmlNode.Attributes.GetNamedItem("Id");

                        if (ID != null)
                        {
                            if (ID.Value == hybridId)
                            {
                                // A missing Assembly or Class attribute throws
                                // NullReferenceException, which is caught, so that entry is
                                // skipped.
                                foundName = xmlNode.Attributes["Assembly"].Value;
                                nameSpace = xmlNode.Attributes["Class"].Value;
                                break;
                            }
                        }
                    }
                    catch (NullReferenceException) { }
                }
            }
            if (foundName.Length < 1)
            {
                throw new EngineeringException(String.Format(CultureInfo.InvariantCulture, "Unable to locate the name of the Firmware dll name for HybridID={0}.", hybridId));
            }

            return foundName;
        }

        public static string GetFirmwareProtocolAssembly(int hybridId, IProgrammer ProgrammerHandle, out string nameSpace)
        {
            // Since we need a string version of the hybridId for some logic,
            // do the cast and store away for later use.
            string hybridIdStr = Convert.ToString(hybridId, CultureInfo.InvariantCulture);

            string foundName = ""; //hold the name of the found assembly
            nameSpace = "";

            XmlElement xmlRootElement = GetRootXmlElement(SDKAppSettings.EngineeringSDKConfigPath() + @"\FirmwareProtocol.config");
            if (xmlRootElement.HasChildNodes)
            {
                XmlNodeList xmlNodeLst = xmlRootElement.GetElementsByTagName("HybridFamily");
                for (Int32 i = 0; i < xmlNodeLst.Count; i++)
                {
                    XmlNode xmlNode = xmlNodeLst[i];

                    //Get the attributes and lok for the required one
                    try
                    {
                        XmlAttribute ID = (XmlAttribute)xmlNode.Attributes.GetNamedItem("Id");

                        if (ID != null)
                        {
                            if (ID.Value == hybridIdStr)
                            {
                                foundName = xmlNode.Attributes["Assembly"].Value;

                                // The WirelessClass attribute is preferred only when the
                                // programmer reports wireless commands; if it is absent, Class is
                                // used.
                                if (ProgrammerHandle.GetWirelessCommands() != null)
                                {
                                    try
                                    {
                                        nameSpace = xmlNode.Attributes["WirelessClass"].Value;
                                    }
                                    catch (Exception) { }
                                }

                                if (nameSpace.Length < 1)
                                {
                                    nameSpace = xmlNode.Attributes["Class"].Value;
                                }
                                break;
                            }
                        }
                    }
                    catch (NullReferenceException) { }
                }
            }

            if (foundName.Length < 1)
            {
                // Unlike the string overload, this throws HybridIdNotFoundException carrying the
                // numeric id.
                throw new HybridIdNotFoundException(
                    String.Format(CultureInfo.InvariantCulture, "Unable to locate the name of the Firmware dll name for HybridID={0}.", hybridId),
                    hybridId);
            }

            return foundName;
        }


        /// <summary>
        /// Loads the xml document for the firmware protocol map from the config folder
        /// and returns the root element.
        /// </summary>
        /// <param name="fileRef">Path to the config file containing the platform map.</param>
        /// <returns></returns>
        private static XmlElement GetRootXmlElement(String fileRef)
        {
            XmlDocument xmlDoc = new XmlDocument();

            //ignore whitespace
            xmlDoc.PreserveWhitespace = false;

            //To properly get the 'file' we need an URL reference
            XmlTextReader txtRead = new XmlTextReader(fileRef);
            // No resolver, so external DTDs and entities in the config file are not fetched.
            txtRead.XmlResolver = null;

            //Load the XML file
            xmlDoc.Load(txtRead);

            //Close the text reader
            txtRead.Close();

            // The reader is not closed if Load throws.
            return (xmlDoc.DocumentElement);
        }
    }
}
