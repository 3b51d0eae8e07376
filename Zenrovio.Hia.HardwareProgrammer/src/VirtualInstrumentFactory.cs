/*
 * Answers per-application configuration queries against VirtualInstruments.xml, which the static
 * constructor loads once from the engineering SDK config path. A VirtualInstrument element,
 * matched on its AppID attribute, holds the IDs of a message command list, a slave command list, a
 * status register and an SSI control structure. The ID getters return those IDs, and the other
 * methods look up the element with that ID and turn its attributes or child elements into values
 * and dictionaries, creating command objects by class name through late binding. Every query runs
 * under one shared lock, and lookups use Single, so a missing or duplicated entry throws
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using Zenrovio.Hia.Engineering;


namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// The <c>VirtualInstrumentFactory</c> class contains methods for acquiring various configurations used in creating
    /// virtual instruments residing in the <c>HardwareProgrammer</c> tool. Configurations for the different virtual
    /// instruments are contained within the <c>VirtualInstruments.xml</c> file. This helper class extract configuration
    /// data stored as string elements within the <c>VirtualInstruments.xml</c> file. Conversion to the necessary data type 
    /// required for virtual instrument creation is achieved with the use of the <c>Convert</c> class.
    /// It is assumed that the Virtual Instruments.xml schema will be valid and not extensively validated within this class.
    /// </summary>
    public class VirtualInstrumentFactory
    {
        /// <summary>
        /// Private so the class is used only through its static members.
        /// </summary>
        private VirtualInstrumentFactory()
        {
        }

        private const string VirtualInstrumentsFile = "VirtualInstruments.xml"; 
        private const string VirtualInstrumentData = "VirtualInstrumentData";
        private const string VirtualInstrumentsNode = "VirtualInstruments";
        private const string VirtualInstrumentNode = "VirtualInstrument";
        private const string SSIControlStructuresNode = "SSIControlStructures";
        private const string SSIControlStructureNode = "SSIControlStructure";
        private const string SSIControlStructureFieldNode = "Field";
        private const string StatusRegistersNode = "StatusRegisters";
        private const string StatusRegisterNode = "StatusRegister";
        private const string StatusRegisterBitNode = "StatusRegisterBit";
        /// <summary>
        /// Some names serve as both element and attribute names. MessageCommandList,
        /// SlaveCommandList, StatusRegister and SSIControlStructure are attributes on a
        /// VirtualInstrument element that hold IDs, and they are also element names under their
        /// list sections.
        /// </summary>
        private const string MessageCommandListsNode = "MessageCommandLists";
        private const string MessageCommandListNode = "MessageCommandList";
        private const string MessageCommandNode = "MessageCommand";
        private const string SlaveCommandListsNode = "SlaveCommandLists";
        private const string SlaveCommandListNode = "SlaveCommandList";
        private const string SlaveCommandNode = "SlaveCommand";
        private const string GenPurposeBufLengthNode = "GenPurposeBufLength";
        private const string RTDOffsetNode = "RTDOffset";
        private const string RTDLengthNode = "RTDLength";
        private const string FieldNode = "Field";
        /// <summary>
        /// AppID matches a VirtualInstrument element, while ID matches the list, register or
        /// structure element that one of its reference attributes points to.
        /// </summary>
        private const string AppID = "AppID";
        private const string ID = "ID";
        private const string CommandNode = "Command";
        private const string CommandIDNode = "CommandID";
        private const string CapabilitiesByteNode = "CapabilitiesByte";
        private const string BitWithinTheByteNode = "BitWithinTheByte";
        private const string StorageManagerNode = "StorageManager";
        private const string AssemblyAttribute = "Assembly";
        private const string ClassAttribute = "Class";
        private const string DescriptionNode = "Description";
        private const string OffsetNode = "Offset";
        private const string StatusByteNode = "StatusByte";
        private const string DefaultValueNode = "DefaultValue";

        /// <summary>
        /// Command class names read from the XML get this namespace prefix and are created from
        /// this assembly, so a Command attribute must be a bare class name in that namespace.
        /// </summary>
        private const string HardwareProgrammerAssembly = "Zenrovio.Hia.HardwareProgrammer.dll";
        private const string HardwareProgrammerNameSpace = "Zenrovio.Hia.HardwareProgrammer.";

        /// <summary>
        /// Loaded once per application domain and shared by every query. All reads take lockObject,
        /// since XmlDocument is not guaranteed safe for concurrent use.
        /// </summary>
        private static readonly XmlDocument currentDocument;
        private static object lockObject = new object();
        
        /// <summary>
        /// An exception here is wrapped in EngineeringException. Because it is thrown from a static
        /// constructor, callers see it as a TypeInitializationException on first use, and the type
        /// stays unusable for the rest of the application domain.
        /// </summary>
        static VirtualInstrumentFactory()
        {
            try
            {
                string vIPath = System.IO.Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), VirtualInstrumentsFile);
                currentDocument = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched while loading.
                currentDocument.XmlResolver = null;
                currentDocument.Load(vIPath); 
            }
            catch (Exception ex)
            {
                throw new EngineeringException(
                    String.Format(CultureInfo.InvariantCulture, "Could not load {0}", VirtualInstrumentsFile), ex);
            }
        }
        
        /// <summary>
        /// Selects VirtualInstrumentData/VirtualInstruments/VirtualInstrument elements and compares
        /// their AppID attribute as text with the invariant-culture form of appID, so 42 matches
        /// AppID="42" but not "042". An element missing the AppID or MessageCommandList attribute
        /// throws NullReferenceException, and the list ID must parse as an integer.
        /// </summary>
        public static int GetMessageCommandListID(int appID)
        {
            int messageCommandListID = 0;
            lock (lockObject)
            {
                var foundMsgCmdListID =
                    from XmlNode node in currentDocument.SelectNodes(String.Format(CultureInfo.InvariantCulture, @"{0}/{1}/{2}", VirtualInstrumentData, VirtualInstrumentsNode, VirtualInstrumentNode))
                    where node.Attributes[AppID].Value == appID.ToString(CultureInfo.InvariantCulture)
                    select new { msgCmdListID = node.Attributes[MessageCommandListNode].Value };
                messageCommandListID = Convert.ToInt32(foundMsgCmdListID.Single().msgCmdListID, CultureInfo.InvariantCulture);
            }
            return messageCommandListID;
        }
        
        /// <summary>
        /// Same lookup as the message command list ID, reading the SlaveCommandList attribute of
        /// the single matching VirtualInstrument element.
        /// </summary>
        public static int GetSlaveCommandListID(int appID)
        {
            int slaveCommandListID = 0;
            lock (lockObject)
            {
                var foundSlaveCmdListID =
                    from XmlNode node in currentDocument.SelectNodes(String.Format(CultureInfo.InvariantCulture, @"{0}/{1}/{2}", VirtualInstrumentData, VirtualInstrumentsNode, VirtualInstrumentNode))
                    where node.Attributes[AppID].Value == appID.ToString(CultureInfo.InvariantCulture)
                    select new { slaveCmdListID = node.Attributes[SlaveCommandListNode].Value };
            	slaveCommandListID = Convert.ToInt32(foundSlaveCmdListID.Single().slaveCmdListID, CultureInfo.InvariantCulture);
            }
            return slaveCommandListID;
        }
        
        /// <summary>
        /// Same lookup, reading the StatusRegister attribute. GetStatusRegister uses the result to
        /// pick the register whose ID attribute matches.
        /// </summary>
        public static int GetStatusRegisterID(int appID)
        {
            int statusRegisterID = 0;
            lock (lockObject)
            {
                var foundStatusRegisterID =
                    from XmlNode node in currentDocument.SelectNodes(String.Format(CultureInfo.InvariantCulture, @"{0}/{1}/{2}", VirtualInstrumentData, VirtualInstrumentsNode, VirtualInstrumentNode))
                    where node.Attributes[AppID].Value == appID.ToString(CultureInfo.InvariantCulture)
                    select new { statusRegID = node.Attributes[StatusRegisterNode].Value };
                statusRegisterID = Convert.ToInt32(foundStatusRegisterID.Single().statusRegID, CultureInfo.InvariantCulture);
            }
            return statusRegisterID;
        }
        
        /// <summary>
        /// Same lookup, reading the SSIControlStructure attribute. The three SSI control structure
        /// attribute getters and GetSSIControlStructure all start from this ID.
        /// </summary>
        public static int GetSSIControlStructureID(int appID)
        {
            int ssiControlStructureID = 0;
            lock (lockObject)
            {
                var foundSSIControlStructureID =
                    from XmlNode node in currentDocument.SelectNodes(String.Format(CultureInfo.InvariantCulture, @"{0}/{1}/{2}", VirtualInstrumentData, VirtualInstrumentsNode, VirtualInstrumentNode))
                    where node.Attributes[AppID].Value == appID.ToString(CultureInfo.InvariantCulture)
                    select new { ssiCtrlStructureID = node.Attributes[SSIControlStructureNode].Value };
                ssiControlStructureID = Convert.ToInt32(foundSSIControlStructureID.Single().ssiCtrlStructureID, CultureInfo.InvariantCulture);
            }
            return ssiControlStructureID;
        }
        
        /// <summary>
        /// Two-step lookup: the app ID gives the SSI control structure ID, and the
        /// SSIControlStructures/SSIControlStructure element whose ID attribute equals it supplies
        /// GenPurposeBufLength. Calling GetSSIControlStructureID takes lockObject again on the same
        /// thread, which C# locks allow.
        /// </summary>
        public static int GetSSIControlStructureIDLength(int appID)
        {
            int GenPurposeBuferLength = 0;
            int SSIControlStructureID = 0;
            lock (lockObject)
            {
                SSIControlStructureID = GetSSIControlStructureID(appID);
                var foundSSIControlStructureIDLength =
                    from XmlNode node in currentDocument.SelectNodes(String.Format(CultureInfo.InvariantCulture, @"{0}/{1}/{2}", VirtualInstrumentData, SSIControlStructuresNode, SSIControlStructureNode))
                    where node.Attributes[ID].Value == SSIControlStructureID.ToString(CultureInfo.InvariantCulture)
                    select new { sIDLength = node.Attributes[GenPurposeBufLengthNode].Value };
                GenPurposeBuferLength = Convert.ToInt32(foundSSIControlStructureIDLength.Single().sIDLength, CultureInfo.InvariantCulture);
            }
            return GenPurposeBuferLength;
        }
        
        /// <summary>
        /// Same two-step lookup, returning the RTDOffset attribute of the matching SSI control
        /// structure element.
        /// </summary>
        public static int GetSSIControlStructureRTDOffset(int appID)
        {
            int RTDOffset = 0;
            int SSIControlStructureID = 0;
            lock (lockObject)
            {
                SSIControlStructureID = GetSSIControlStructureID(appID);
                var foundSSIControlStructureRTDOffset =
                    from XmlNode node in currentDocument.SelectNodes(String.Format(CultureInfo.InvariantCulture, @"{0}/{1}/{2}", VirtualInstrumentData, SSIControlStructuresNode, SSIControlStructureNode))
                    where node.Attributes[ID].Value == SSIControlStructureID.ToString(CultureInfo.InvariantCulture)
                    select new { offset = node.Attributes[RTDOffsetNode].Value };
                RTDOffset = Convert.ToInt32(foundSSIControlStructureRTDOffset.Single().offset, CultureInfo.InvariantCulture);
            }
            return RTDOffset;
        }
        
        /// <summary>
        /// Same two-step lookup, returning the RTDLength attribute.
        /// </summary>
        public static int GetSSIControlStructureRTDLength(int appID)
        {
            int RTDLength = 0;
            int SSIControlStructureID = 0;
            lock (lockObject)
            {
                SSIControlStructureID = GetSSIControlStructureID(appID);
                var foundSSIControlStructureRTDlength =
                    from XmlNode node in currentDocument.SelectNodes(String.Format(CultureInfo.InvariantCulture, @"{0}/{1}/{2}", VirtualInstrumentData, SSIControlStructuresNode, SSIControlStructureNode))
                    where node.Attributes[ID].Value == SSIControlStructureID.ToString(CultureInfo.InvariantCulture)
                    select new { rLength = node.Attributes[RTDLengthNode].Value };
                RTDLength = Convert.ToInt32(foundSSIControlStructureRTDlength.Single().rLength, CultureInfo.InvariantCulture);
            }
            return RTDLength;
        }

        /// <summary>
        /// Builds fresh command objects on each call, so every instrument gets its own instances.
        /// For a MessageCommand element with Command="X" and CommandID="5" under the list whose ID
        /// matches, an object of Zenrovio.Hia.HardwareProgrammer.X is created, given ID 5 and
        /// stored under key 5. A repeated CommandID in one list makes Dictionary.Add throw
        /// ArgumentException, and a type that does not implement IMsgCommand fails the cast.
        /// </summary>
        public static Dictionary<int, IMsgCommand> GetMessageCommandList(int appID)
        {
            int MessageCommandListID = 0;
            Dictionary<int, IMsgCommand> messageCommandList = new Dictionary<int, IMsgCommand>();
            lock (lockObject)
            {
                MessageCommandListID = GetMessageCommandListID(appID);
                // The query is lazy, so the XML is read only as the foreach below runs, which
                // stays inside the lock.
                var foundMsgCommands =
                    from XmlNode node in currentDocument.SelectNodes(String.Format(CultureInfo.InvariantCulture, @"{0}/{1}/{2}/{3}", VirtualInstrumentData, MessageCommandListsNode, MessageCommandListNode, MessageCommandNode))
                    where node.ParentNode.Attributes[ID].Value == MessageCommandListID.ToString(CultureInfo.InvariantCulture)
                    select new { Command = node.Attributes[CommandNode].Value, CommandID = node.Attributes[CommandIDNode].Value };
                foreach (var foundMsgCommand in foundMsgCommands)
                {
                    IMsgCommand msgCommand = (IMsgCommand)LateBoundConfigLoader.CreateObject(HardwareProgrammerAssembly, HardwareProgrammerNameSpace + foundMsgCommand.Command);
                    msgCommand.SetCommandID(Convert.ToInt32(foundMsgCommand.CommandID, CultureInfo.InvariantCulture));
                    messageCommandList.Add(Convert.ToInt32(foundMsgCommand.CommandID, CultureInfo.InvariantCulture), msgCommand);
                }
                return messageCommandList;
            }
        }

        /// <summary>
        /// Works like GetMessageCommandList but for SlaveCommand elements. It also sets the
        /// capabilities byte and the bit within that byte from each element, so those attributes
        /// must be present and numeric alongside CommandID.
        /// </summary>
        public static Dictionary<int, ISlaveCommand> GetSlaveCommandList(int appID)
        {
            int SlaveCommandListID = 0;
            Dictionary<int, ISlaveCommand> slaveCommandList = new Dictionary<int, ISlaveCommand>();
            lock (lockObject)
            {
                SlaveCommandListID = GetSlaveCommandListID(appID);
                var foundSlaveCommands =
                    from XmlNode node in currentDocument.SelectNodes(String.Format(CultureInfo.InvariantCulture, @"{0}/{1}/{2}/{3}", VirtualInstrumentData, SlaveCommandListsNode, SlaveCommandListNode, SlaveCommandNode))
                    where node.ParentNode.Attributes[ID].Value == SlaveCommandListID.ToString(CultureInfo.InvariantCulture)
                    select new { Command = node.Attributes[CommandNode].Value, CommandID = node.Attributes[CommandIDNode].Value, CapabilitiesByte = node.Attributes[CapabilitiesByteNode].Value, BitWithinTheByte = node.Attributes[BitWithinTheByteNode].Value };
                foreach (var foundSlaveCommand in foundSlaveCommands)
                {
                    ISlaveCommand slvCommand = (ISlaveCommand)LateBoundConfigLoader.CreateObject(HardwareProgrammerAssembly, HardwareProgrammerNameSpace + foundSlaveCommand.Command);
                    slvCommand.SetCommandID(Convert.ToInt32(foundSlaveCommand.CommandID, CultureInfo.InvariantCulture));
                    slvCommand.SetCapabilitiesByte(Convert.ToInt32(foundSlaveCommand.CapabilitiesByte, CultureInfo.InvariantCulture));
                    slvCommand.SetBitWithinTheByte(Convert.ToInt32(foundSlaveCommand.BitWithinTheByte, CultureInfo.InvariantCulture));
                    slaveCommandList.Add(Convert.ToInt32(foundSlaveCommand.CommandID, CultureInfo.InvariantCulture), slvCommand);
                }
                return slaveCommandList;
            }
        }
        
        /// <summary>
        /// Maps each Field element's Description to its integer Offset for the SSI control
        /// structure whose ID matches. Two fields with the same Description make Dictionary.Add
        /// throw ArgumentException, while a structure with no fields yields an empty dictionary.
        /// </summary>
        public static Dictionary<string, int> GetSSIControlStructure(int appID)
        {
            int SSIControlStructureID = 0;
            Dictionary<string, int> ssiControlStructure = new Dictionary<string, int>();
            lock (lockObject)
            {
                SSIControlStructureID = GetSSIControlStructureID(appID);
                var foundSSIControlStructures =
                    from XmlNode node in currentDocument.SelectNodes(String.Format(CultureInfo.InvariantCulture, @"{0}/{1}/{2}/{3}", VirtualInstrumentData, SSIControlStructuresNode, SSIControlStructureNode, SSIControlStructureFieldNode))
                    where node.ParentNode.Attributes[ID].Value == SSIControlStructureID.ToString(CultureInfo.InvariantCulture)
                    select new { Descript = node.Attributes[DescriptionNode].Value, Off = node.Attributes[OffsetNode].Value };
                foreach (var foundSSIControlStructure in foundSSIControlStructures)
                {
                    ssiControlStructure.Add(foundSSIControlStructure.Descript, Convert.ToInt32(foundSSIControlStructure.Off, CultureInfo.InvariantCulture));
                }
                return ssiControlStructure;
            }
        }
        
        /// <summary>
        /// Builds one new StatusRegisterBit per StatusRegisterBit element of the matching register,
        /// keyed by its Description and holding the StatusByte, BitWithinTheByte and DefaultValue
        /// attributes as integers. Duplicate descriptions throw ArgumentException, and a register
        /// with no bits gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, StatusRegisterBit> GetStatusRegister(int appID)
        {
            int statusRegisterID = 0;
            Dictionary<string, StatusRegisterBit> statusRegister = new Dictionary<string, StatusRegisterBit>();
            lock (lockObject)
            {
                statusRegisterID = GetStatusRegisterID(appID);
                var foundStatusRegisters =
                    from XmlNode node in currentDocument.SelectNodes(String.Format(CultureInfo.InvariantCulture, @"{0}/{1}/{2}/{3}", VirtualInstrumentData, StatusRegistersNode, StatusRegisterNode, StatusRegisterBitNode))
                    where node.ParentNode.Attributes[ID].Value == statusRegisterID.ToString(CultureInfo.InvariantCulture)
                    select new { Name = node.Attributes[DescriptionNode].Value, ContainingByte = node.Attributes[StatusByteNode].Value, BitWithinTheByte = node.Attributes[BitWithinTheByteNode].Value, Default = node.Attributes[DefaultValueNode].Value };
                foreach (var foundStatusRegister in foundStatusRegisters)
                {
                    StatusRegisterBit statusRegisterBit = new StatusRegisterBit();
                    statusRegisterBit.StatusByte = Convert.ToInt32(foundStatusRegister.ContainingByte, CultureInfo.InvariantCulture);
                    statusRegisterBit.BitWithinTheByte = Convert.ToInt32(foundStatusRegister.BitWithinTheByte, CultureInfo.InvariantCulture);
                    statusRegisterBit.DefaultValue = Convert.ToInt32(foundStatusRegister.Default, CultureInfo.InvariantCulture);
                    statusRegister.Add(foundStatusRegister.Name, statusRegisterBit);
                }
                return statusRegister;
            }
        }


    }
}
