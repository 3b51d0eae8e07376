using System;

namespace Zenrovio.SpeedPortProgrammerSDK
{
    /// <summary>
    /// This class represents the Speed Port Programmer firmware file.  It provides a way to 
    /// retrieve important peices of information like the release firmware, the title, the 
    /// version, etc...
    /// </summary>
    internal class FirmwareXMLFile
    {
        /// <summary>
        /// Also passed as the method name in the constructor's log calls, so those entries carry
        /// the class name twice.
        /// </summary>
        private const string m_myClassName = "FirmwareXMLFile";     

        // Firmware File XPATHS

        /// <summary>
        /// The filename of the firmware file
        /// </summary>
        internal const string SpeedPortProgrammerFirmwareFile = "SpeedPortFirmware.xml";

        /// <summary>
        /// Used to find the title of the firmware in the xml file
        /// </summary>
        internal const string SpeedPortProgrammerFirmwareFileTitle = "//./Firmware/Description/Title";

        /// <summary>
        /// Used to find the product name of the firmware in the xml file
        /// </summary>
        internal const string SpeedPortProgrammerFirmwareFileProduct = "//./Firmware/Description/Product";

        /// <summary>
        /// Used to find the version of the firmware in the xml file
        /// </summary>
        internal const string SpeedPortProgrammerFirmwareFileVersion = "//./Firmware/Description/Version";

        /// <summary>
        /// Used to find the creation date of the firmware in the xml file
        /// </summary>
        internal const string SpeedPortProgrammerFirmwareFileCreateDate = "//./Firmware/Description/CreateDate";

        /// <summary>
        /// Used to find the node with the release binary filename
        /// </summary>
        internal const string SpeedPortProgrammerFirmwareFileReleaseBinary = "//./Firmware/ReleaseBinary";

        /// <summary>
        /// Used to find the filename attribute in the xml file
        /// </summary>
        internal const string FileNameAttribute = "Filename";

        #region Private Member Variables

        private System.Xml.XmlDocument m_FileDocument;

        #endregion // Private Member Variables

        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        /// <summary>
        /// Constructor for the Firmware File Class.  It checks for the presence of the firmware
        /// in the same directory as the loaded assembly.
        /// </summary>
        public FirmwareXMLFile()
        {
            // Obtain the directory where the assembly was loaded from and remove 
            // the file:/ from the begining of the string,
            string loadedPath = System.IO.Path.GetDirectoryName
                (System.Reflection.Assembly.GetExecutingAssembly().CodeBase.Substring(8));

            // Check for firmware file 
            if (System.IO.File.Exists(loadedPath.ToString() + @"\" + SpeedPortProgrammerFirmwareFile.ToString()))
            {
                // Open the Speed Port Firmware file
                m_FileDocument = new System.Xml.XmlDocument();
                // Load parses the whole file here, so a malformed XML file fails the constructor
                // with the parser's own exception rather than MissingFileException.
                m_FileDocument.Load(loadedPath.ToString() + @"\" + SpeedPortProgrammerFirmwareFile.ToString());
            }
            else
            {
                // The file is missing.  Throw an exception
                Logging.Logger.Instance.Log(ClassName, m_myClassName, "Missing firmware file -> " + loadedPath.ToString() + @"\" + SpeedPortProgrammerFirmwareFile.ToString());
                // Only a missing file reaches this branch; the exception is logged and then thrown
                // so callers cannot build an instance without a loaded document.
                MissingFileException ex = new MissingFileException("Missing firmware file: " + loadedPath.ToString() + @"\" + SpeedPortProgrammerFirmwareFile.ToString());
                Logging.Logger.Instance.Log(ClassName, m_myClassName, ex);
                throw ex;
            }
        }

        /// <summary>
        /// This function returns the title of the firmware. 
        /// It parses the title entry from the speed port firmware xml file
        /// </summary>
        /// <returns>If the firmware exists, it returns the firmware title entry</returns>
        public string Title()
        {
            string title = null;
            Logging.Logger.Instance.Log(ClassName, "Title", "ENTER");

            // Every failure inside the try, including the MissingEntryException thrown below, is
            // caught and wrapped again, so callers see a MissingEntryException whose inner
            // exception may itself be one.
            try
            {
                // find the title entry
                title = GetDescriptionAttribute(SpeedPortProgrammerFirmwareFileTitle);
                // A null here means the XPath matched no node; an empty element gives an empty
                // string and is returned as a valid title.
                if (title != null)
                {
                    Logging.Logger.Instance.Log(ClassName, "Title", "Title Entry -> " + title.ToString());
                }
                else
                {
                    Logging.Logger.Instance.Log(ClassName, "Title", "Title entry missing");
                    MissingEntryException ex = new MissingEntryException("Title entry missing");
                    Logging.Logger.Instance.Log(ClassName, "Title", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                Logging.Logger.Instance.Log(ClassName, "Title", "Title entry missing");
                MissingEntryException newEx = new MissingEntryException("Title entry missing", ex);
                Logging.Logger.Instance.Log(ClassName, "Title", newEx);
                throw newEx;
            }
            // Reached only on success, since both failure paths throw.
            Logging.Logger.Instance.Log(ClassName, "Title", "EXIT");
            return title;
        }

        /// <summary>
        /// This function returns the product name specified in this firmware. 
        /// It parses the speed port firmware XML document for the product
        /// </summary>
        /// <returns>If the firmware exists, it returns the firmware product entry</returns>
        public string Product()
        {
            string product = null;
            Logging.Logger.Instance.Log(ClassName, "Product", "ENTER");

            // Same wrap-and-rethrow pattern as Title: any failure, including a missing node, ends
            // as a MissingEntryException.
            try
            {
                // find the product name
                product = GetDescriptionAttribute(SpeedPortProgrammerFirmwareFileProduct);
                if (product != null)
                {
                    Logging.Logger.Instance.Log(ClassName, "Product", "Product Entry -> " + product.ToString());
                }
                else
                {
                    Logging.Logger.Instance.Log(ClassName, "Product", "Product entry missing");
                    MissingEntryException ex = new MissingEntryException("Product entry missing");
                    Logging.Logger.Instance.Log(ClassName, "Product", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                Logging.Logger.Instance.Log(ClassName, "Product", "Product entry missing");
                MissingEntryException newEx = new MissingEntryException("Product entry missing", ex);
                Logging.Logger.Instance.Log(ClassName, "Product", newEx);
                throw newEx;
            }
            Logging.Logger.Instance.Log(ClassName, "Product", "EXIT");
            return product;
        }

        /// <summary>
        /// This function returns the version of this firmware. 
        /// </summary>
        public string FirmwareVersion()
        {
            // local variables
            string retVal = null;
            // Unlike the other getters this one writes no ENTER or EXIT log entries; failures are
            // still wrapped in MissingEntryException.
            try
            {
                // look for the version entry
                retVal = GetDescriptionAttribute(SpeedPortProgrammerFirmwareFileVersion);
                if (retVal != null)
                {
                    Logging.Logger.Instance.Log(ClassName, "FirmwareVersion", "Version -> " + retVal.ToString());
                }
                else
                {
                    Logging.Logger.Instance.Log(ClassName, "FirmwareVersion", "Version entry missing");
                    MissingEntryException ex = new MissingEntryException("Version entry missing");
                    Logging.Logger.Instance.Log(ClassName, "FirmwareVersion", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                Logging.Logger.Instance.Log(ClassName, "FirmwareVersion", "Version entry missing");
                MissingEntryException newEx = new MissingEntryException("Version entry missing", ex);
                Logging.Logger.Instance.Log(ClassName, "FirmwareVersion", newEx);
                throw newEx;
            }
            return retVal;
        }

        /// <summary>
        /// This function returns the date the firmware file was created
        /// </summary>
        public string CreationDate()
        {
            // local variables
            String retVal = null;
            
            Logging.Logger.Instance.Log(ClassName, "CreationDate", "ENTER");
            // The date is returned as the raw element text with no parsing, so its format is
            // whatever the XML file holds.
            try
            {
                // look for the creation date entry
                retVal = GetDescriptionAttribute(SpeedPortProgrammerFirmwareFileCreateDate);
                if (retVal != null)
                {
                    Logging.Logger.Instance.Log(ClassName, "CreationDate", "CreationDate -> " + retVal.ToString());
                }
                else
                {
                    Logging.Logger.Instance.Log(ClassName, "CreationDate", "CreateData entry missing");
                    MissingEntryException ex = new MissingEntryException("CreateData entry missing");
                    Logging.Logger.Instance.Log(ClassName, "CreationDate", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                Logging.Logger.Instance.Log(ClassName, "CreationDate", "CreateData entry missing");
                MissingEntryException newEx = new MissingEntryException("CreateData entry missing", ex);
                Logging.Logger.Instance.Log(ClassName, "CreationDate", newEx);
                throw newEx;
            }
            Logging.Logger.Instance.Log(ClassName, "CreationDate", "EXIT");
            return retVal;
        }

        /// <summary>
        /// This function returns the name of the assocaited release binary file.
        /// </summary>
        public String ReleaseBinaryFilename()
        {
            // local variables
            String retVal = null;
            
            Logging.Logger.Instance.Log(ClassName, "ReleaseBinaryFilename", "ENTER");

            // Rebuilds the assembly directory the same way as the constructor, so the release
            // binary must sit next to the assembly and the XML file.
            retVal = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().CodeBase.Substring(8)) 
                + @"\" + GetFilenameAttribute(SpeedPortProgrammerFirmwareFileReleaseBinary, FileNameAttribute);

            // Check for firmware file 
            if (!System.IO.File.Exists(retVal))
            {
                // The file is missing.  Throw an exception
                Logging.Logger.Instance.Log(ClassName, "ReleaseBinaryFilename", "Missing firmware file -> " + retVal.ToString());
                MissingFileException ex = new MissingFileException("Missing firmware file: " + retVal.ToString());
                Logging.Logger.Instance.Log(ClassName, "ReleaseBinaryFilename", ex);
                throw ex;
            }

            Logging.Logger.Instance.Log(ClassName, "ReleaseBinaryFilename", "EXIT");
            return retVal;
        }

        #region Private Functions

        /// <summary>
        /// This function returns the attribute value for the attribute relative to the specified node.  Looks for the .InnerText value of the node
        /// </summary>
        private String GetDescriptionAttribute(String nodeName)
        {
            // local variables
            String retVal = null;

            // find the requested node
            Logging.Logger.Instance.Log(ClassName, "GetDescriptionAttribute", "ENTER");
            // Returns null rather than throwing when the node is absent; each public caller turns
            // that null into MissingEntryException.
            System.Xml.XmlNode node = m_FileDocument.SelectSingleNode(nodeName.ToString());

            // if we found the node then return the attribute value, otherwise
            // return nothing.
            if (node != null)
            {
                // InnerText joins the text of all child nodes, so an element with nested markup
                // returns their combined text.
                retVal = node.InnerText;
                Logging.Logger.Instance.Log(ClassName, "GetDescriptionAttribute", "Attribute Value -> " + retVal.ToString());
            }
            Logging.Logger.Instance.Log(ClassName, "GetDescriptionAttribute", "EXIT");
            return retVal;
        }

        /// <summary>
        /// This function returns the attribute value for the attribute relative to the specified node.
        /// </summary>
        private String GetFilenameAttribute(String nodeName, String attribute)
        {
            // local variables
            String retVal = null;

            // find the requested node
            Logging.Logger.Instance.Log(ClassName, "GetFilenameAttribute", "ENTER");
            // The try also covers a missing attribute: the indexer then gives null and reading
            // Value throws, which is wrapped as "ReleaseBinary entry missing".
            try
            {
                System.Xml.XmlNode node = m_FileDocument.SelectSingleNode(nodeName.ToString());

                // if we found the node then return the attribute value, otherwise
                // return nothing.
                if (node != null)
                {
                    // The attribute name match is case-sensitive, so "Filename" must be spelled
                    // exactly so in the XML.
                    retVal = node.Attributes[attribute.ToString()].Value;
                    Logging.Logger.Instance.Log(ClassName, "GetFilenameAttribute", "Attribute Value -> " + retVal.ToString());
                }
                else
                {
                    Logging.Logger.Instance.Log(ClassName, "GetFilenameAttribute", "ReleaseBinary entry missing");
                    MissingEntryException ex = new MissingEntryException("ReleaseBinary entry missing");
                    Logging.Logger.Instance.Log(ClassName, "GetFilenameAttribute", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                Logging.Logger.Instance.Log(ClassName, "GetFilenameAttribute", "ReleaseBinary entry missing");
                MissingEntryException newEx = new MissingEntryException("ReleaseBinary entry missing", ex);
                Logging.Logger.Instance.Log(ClassName, "GetFilenameAttribute", newEx);
                throw newEx;
            }
            Logging.Logger.Instance.Log(ClassName, "GetFilenameAttribute", "EXIT");
            return retVal;
        }
        #endregion // Private Functions
    }
}
