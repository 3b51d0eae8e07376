/*
 * Keeps the list of active programmers between runs in an XML file in the engineering SDK config
 * folder. SetActiveProgrammers turns each ProgrammerHandle into a ProgrammerIdentificationData
 * record, and WriteToSettingsFile replaces the file's Programmer elements with those records.
 * GetActiveProgrammers reads the records back through ReadSettingsFile and rebuilds the handles
 * with ProgrammerHandleFactory. The two sides share only the file, which has a Programmers root
 * holding Programmer elements with Type, TypeID and TypeValue attributes and optional Property
 * children. An unknown programmer type, in either direction, throws an EngineeringException.
 */
using Zenrovio.Hia.Engineering;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Xml;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// A class to manage getting and setting the communication settings
    /// </summary>
    public class CommunicationSettings
    {
        /// <summary>
        /// FileName of the Xml file comprising of settings.
        /// </summary>
        private const string SETTINGS_XML_FILENAME = "CommunicationSettings.xml";

        /// <summary>
        /// Holds one saved programmer: its type name, the name of the property that identifies it
        /// (programmerTypeID, e.g. "SerialNumber"), that property's value, and all its other
        /// properties.
        /// </summary>
        public struct ProgrammerIdentificationData
        {
            public string programmerType;
            public string programmerTypeID; // here ID means property comport/serialno etc. 
            public string programmerTypeValue;
            public StringDictionary programmerProperties;
        }


        #region Methods

        /// <summary>
        /// Returns the active programmers attached.
        /// </summary>
        ///  
        public static ProgrammerHandle[] GetActiveProgrammers()
        {
            // When the settings file is absent this list is empty, so the method returns an empty
            // array.
            List<ProgrammerIdentificationData> programmersData = ReadSettingsFile();

            List<ProgrammerHandle> programmerHandles = new List<ProgrammerHandle>();

            if (programmersData.Count > 0)
            {
                foreach (ProgrammerIdentificationData pid in programmersData)
                {
                    ProgrammerHandle PH = null;
                    bool bExists = false;
                    string programmerTypeValue = "";

                    // The type string must match a case label exactly. Each known type creates a
                    // handle from the record and then stores the saved identifying value under a
                    // key chosen by the case: "ComPort" for HIPRO, otherwise the type name itself.
                    switch (pid.programmerType)
                    {
                        case "HIPRO":
                            PH = ProgrammerHandleFactory.Create(pid);

                            if (PH.Properties.ContainsKey("ComPort"))
                            {
                                bExists = true;
                                programmerTypeValue = "ComPort";
                            }
                            break;

                        case "Noahlink":
                            PH = ProgrammerHandleFactory.Create(pid);

                            if (PH.Properties.ContainsKey("Noahlink"))
                            {
                                bExists = true;
                                programmerTypeValue = "Noahlink";
                            }
                            break;

                        case "CompactFlash2":
                            PH = ProgrammerHandleFactory.Create(pid);

                            if (PH.Properties.ContainsKey("CompactFlash2"))
                            {
                                bExists = true;
                                programmerTypeValue = "CompactFlash2";
                            }
                            break;

                        case "USBWirelessProgrammer":
                            PH = ProgrammerHandleFactory.Create(pid);

                            if (PH.Properties.ContainsKey("USBWirelessProgrammer"))
                            {
                                bExists = true;
                                programmerTypeValue = "USBWirelessProgrammer";
                            }
                            break;

                        case "Sharc2Programmer":
                            PH = ProgrammerHandleFactory.Create(pid);

                            if (PH.Properties.ContainsKey("Sharc2Programmer"))
                            {
                                bExists = true;
                                programmerTypeValue = "Sharc2Programmer";
                            }
                            break;

                        case "SpeedPortProgrammer":
                            PH = ProgrammerHandleFactory.Create(pid);

                            if (PH.Properties.ContainsKey("SpeedPortProgrammer"))
                            {
                                bExists = true;
                                programmerTypeValue = "SpeedPortProgrammer";
                            }
                            break;

                        case "BLEProgrammer":
                            PH = ProgrammerHandleFactory.Create(pid);

                            if (PH.Properties.ContainsKey("BLEProgrammer"))
                            {
                                bExists = true;
                                programmerTypeValue = "BLEProgrammer";
                            }
                            break;

                        case "BLEDualProgrammer":
                            PH = ProgrammerHandleFactory.Create(pid);

                            if (PH.Properties.ContainsKey("BLEDualProgrammer"))
                            {
                                bExists = true;
                                programmerTypeValue = "BLEDualProgrammer";
                            }
                            break;

                        default:
                            // An unknown type stops the whole load, not just this entry, and the
                            // exception carries the record's three values for diagnosis.
                            EngineeringException ex = new EngineeringException("Unknown programmer type found");
                            ((NameValueCollection)ex.AdditionalInformation).Add("Programmer type: ", pid.programmerType);
                            ((NameValueCollection)ex.AdditionalInformation).Add("Programmer typeID: ", pid.programmerTypeID);
                            ((NameValueCollection)ex.AdditionalInformation).Add("Programmer typeValue: ", pid.programmerTypeValue);
                            throw ex;
                    }

                    // The indexer overwrites a key that is already present. Add is used only when
                    // ContainsKey found no such key, because Add throws on a duplicate.
                    if (bExists)
                    {
                        PH.Properties[programmerTypeValue] = pid.programmerTypeValue;
                    }
                    else
                    {
                        PH.Properties.Add(programmerTypeValue, pid.programmerTypeValue);
                    }

                    // Saved properties are applied after the identifying value, so a saved
                    // property with the same key replaces it.
                    if (pid.programmerProperties.Count > 0)
                    {
                        foreach (DictionaryEntry prop in pid.programmerProperties)
                        {
                            PH.Properties[prop.Key.ToString()] = prop.Value.ToString();
                        }
                    }

                    if ((ProgrammerHandle)null != PH)
                    {
                        programmerHandles.Add(PH);
                    }
                }
            }

            return programmerHandles.ToArray();
        }


        /// <summary>
        ///  Used to set the active programmers attached
        /// </summary>
        public static void SetActiveProgrammers(ProgrammerHandle[] programmerHandles)
        {
            // Null or empty input writes nothing, so any previously saved file is left unchanged.
            if (programmerHandles == null || programmerHandles.Length == 0)
            {
                return;
            }

            List<ProgrammerIdentificationData> programmersInfo = new List<ProgrammerIdentificationData>();

            // Get the programmers.
            for (int i = 0; i < programmerHandles.Length; i++)
            {
                ProgrammerIdentificationData pid;
                // The handle's Properties collection is stored as it is, so every property,
                // including the identifying one, is later written out as a Property child.
                pid = new ProgrammerIdentificationData
                {
                    programmerType = programmerHandles[i].ProgrammerType.ToString(),
                    programmerProperties = programmerHandles[i].Properties
                };

                // Chooses the property that identifies each type when saving. On reading back,
                // GetActiveProgrammers puts TypeValue under its own per-type key rather than under
                // TypeID. Example: BLEDualProgrammer saves TypeID "ComPortLeft"; on load its
                // TypeValue goes under "BLEDualProgrammer", and the saved Property children
                // restore "ComPortLeft" itself.
                switch (programmerHandles[i].ProgrammerType)
                {
                    case ProgrammerType.HIPRO:
                    case ProgrammerType.CompactFlash2:
                    case ProgrammerType.BLEProgrammer:
                        pid.programmerTypeID = "Comport";
                        break;

                    case ProgrammerType.BLEDualProgrammer:
                        pid.programmerTypeID = "ComPortLeft";
                        break;

                    case ProgrammerType.Noahlink:
                    case ProgrammerType.USBWirelessProgrammer:
                    case ProgrammerType.Sharc2Programmer:
                        pid.programmerTypeID = "SerialNumber";
                        break;

                    case ProgrammerType.SpeedPortProgrammer:
                        pid.programmerTypeID = "DevicePath";
                        break;

                    default:
                        EngineeringException EE = new EngineeringException("Unknown programmer type found");
                        ((NameValueCollection)EE.AdditionalInformation).Add("Programmer type: ", programmerHandles[i].ProgrammerType.ToString());
                        throw EE;
                }

                // Each handle must already hold a property under its TypeID key, because ToString
                // is called on the value looked up here.
                pid.programmerTypeValue = programmerHandles[i].Properties[pid.programmerTypeID].ToString();

                programmersInfo.Add(pid); // add this to the collection.
            }

            // Now write the Xml file.
            WriteToSettingsFile(programmersInfo);
        }

        /// <summary>
        /// Read the Xml file useful to get programmers that are active from the last time   
        /// </summary>
        /// <returns></returns>
        private static List<ProgrammerIdentificationData> ReadSettingsFile()
        {
            List<ProgrammerIdentificationData> programmersData = new List<ProgrammerIdentificationData>();

            // The path joins the SDK config folder and the fixed file name with a backslash, which
            // assumes a Windows-style path.
            string FileName = SDKAppSettings.EngineeringSDKConfigPath() + "\\" + SETTINGS_XML_FILENAME;

            XmlDocument DOM = new XmlDocument();

            bool rc = File.Exists(FileName);
            if (rc)
            {
                // Load throws on malformed XML, so a corrupt file makes GetActiveProgrammers fail
                // instead of returning an empty list.
                DOM.Load(FileName);

                XmlNodeList programmers = DOM.SelectNodes("/Programmers/Programmer");

                foreach (XmlNode programmer in programmers)
                {
                    ProgrammerIdentificationData pid;
                    // Each Programmer element needs Type, TypeID and TypeValue attributes. If one
                    // is missing, the Attributes lookup gives null and reading Value throws.
                    pid = new ProgrammerIdentificationData
                    {
                        programmerType = programmer.Attributes["Type"].Value,
                        programmerTypeID = programmer.Attributes["TypeID"].Value,
                        programmerTypeValue = programmer.Attributes["TypeValue"].Value,
                        programmerProperties = new StringDictionary()
                    };

                    //Check for child nodes, i.e properties
                    if (programmer.ChildNodes.Count > 0)
                    {
                        // Only direct Property children are read, and each needs Name and Value
                        // attributes. A repeated Name makes StringDictionary.Add throw, and since
                        // its keys ignore case, names that differ only in case also count as
                        // repeats.
                        XmlNodeList properties = programmer.SelectNodes("./Property");

                        foreach (XmlNode property in properties)
                        {
                            pid.programmerProperties.Add(property.Attributes["Name"].Value, property.Attributes["Value"].Value);
                        }
                    }

                    programmersData.Add(pid);
                }
            }

            return programmersData;
        }


        /// <summary>
        /// Write into the XML file useful to store programmers that are active 
        /// during this run.
        /// </summary>
        /// <param name="programmersData"></param>
        private static void WriteToSettingsFile(List<ProgrammerIdentificationData> programmersData)
        {
            // An empty list writes nothing, so this method never empties the file.
            if (programmersData.Count > 0)
            {
                string FileName = SDKAppSettings.EngineeringSDKConfigPath() + "\\" + SETTINGS_XML_FILENAME;

                XmlDocument DOM = new XmlDocument();

                bool rc = File.Exists(FileName);

                // An existing file is loaded so its declaration and root are reused; otherwise a
                // fresh document with an empty Programmers root is built.
                if (rc)
                {
                    // Load the current file, so we can modify it.
                    DOM.Load(FileName);
                }
                else
                {
                    // File does not exist, create it.
                    DOM.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                        "<Programmers>" +
                        "</Programmers>");
                }

                // The absolute path "/Programmers" matches only the root element, so this is the
                // same node as DocumentElement below. RemoveAll then drops all its children and
                // attributes, so earlier entries are replaced, not merged. An existing file with a
                // different root gives null here, and RemoveAll throws.
                XmlNode nodePrograms = DOM.SelectSingleNode("/Programmers");

                // Clear all the children.
                nodePrograms.RemoveAll();

                // Add the nodes.
                XmlElement elementPrograms = DOM.DocumentElement;

                for (int i = 0; i < programmersData.Count; i++)
                {
                    XmlNode nodeProgram;
                    // Elements are created with no namespace, which matches the unqualified XPath
                    // that ReadSettingsFile uses.
                    nodeProgram = DOM.CreateNode(XmlNodeType.Element, "Programmer", "");

                    // Create the required attributes/properties.
                    XmlAttribute XmlProgAttrib;
                    XmlProgAttrib = nodeProgram.Attributes.Append(DOM.CreateAttribute("Type"));
                    XmlProgAttrib.Value = programmersData[i].programmerType;

                    XmlProgAttrib = nodeProgram.Attributes.Append(DOM.CreateAttribute("TypeID"));
                    XmlProgAttrib.Value = programmersData[i].programmerTypeID;

                    XmlProgAttrib = nodeProgram.Attributes.Append(DOM.CreateAttribute("TypeValue"));
                    XmlProgAttrib.Value = programmersData[i].programmerTypeValue;

                    // Check for optional properties and add them.
                    if (programmersData[i].programmerProperties.Count > 0)
                    {
                        // Add the properties as child nodes.
                        foreach (DictionaryEntry prop in programmersData[i].programmerProperties)
                        {
                            // StringDictionary returns its keys in lower case, so property names
                            // are saved lower-cased; "ComPortLeft" is written as "comportleft".
                            // Reading them back still works because its lookups ignore case.
                            XmlNode nodeProperty;
                            nodeProperty = DOM.CreateNode(XmlNodeType.Element, "Property", "");

                            XmlAttribute XmlChildAttrib;
                            XmlChildAttrib = nodeProperty.Attributes.Append(DOM.CreateAttribute("Name"));
                            XmlChildAttrib.Value = prop.Key.ToString();

                            XmlChildAttrib = nodeProperty.Attributes.Append(DOM.CreateAttribute("Value"));
                            XmlChildAttrib.Value = prop.Value.ToString();

                            nodeProgram.AppendChild(nodeProperty);
                        }
                    }

                    // Append the node to the list of programmers.
                    elementPrograms.AppendChild(nodeProgram);
                }

                // Save overwrites the whole file with the rebuilt document.
                DOM.Save(FileName);
            }
        }

        #endregion Methods
    }
}
