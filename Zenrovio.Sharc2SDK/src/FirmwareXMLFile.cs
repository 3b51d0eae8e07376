/*
 * Loads an XML firmware descriptor that must sit in the same directory as the executing assembly,
 * then answers queries about its description fields and its two operational image entries. The
 * constructor sets the directory path and the loaded document, and every instance method reads
 * both. The description accessors (title, product, version, creation date) go through
 * GetDescriptionAttribute, which returns an element's text or null; each public wrapper logs and
 * turns a null or any exception into MissingEntryException. The image accessors read the Filename
 * attribute of a slot's node through GetImageAttribute, join it to the same directory and require
 * that the file exists. The static version parser needs no instance and is also used by
 * FirmwareVersion.
 */
namespace Zenrovio.Sharc2SDK
{
    using Zenrovio.Sharc2SDK.Logging;
    using System;
    using System.Reflection;
    using System.IO;
    using System.Xml;
    using System.Text;

    using System.Text.RegularExpressions;
    using System.Globalization;

    internal class FirmwareXMLFile
    {
        #region Class Fields
        private const string m_myClassName = "FirmwareXMLFile";
        #endregion

        #region Version Constants
        private const int ExpectedVersionComponents = 6;

        /// <summary>
        /// Regular Expression to capture Firmware Xml Operational Version string
        /// </summary>
        /// <remarks>Derived from SemVer Standard</remarks>
        private const string OperationalVersionRegexString = @"^(?<major>0|[1-9]\d*)\.(?<minor>0|[1-9]\d*)\.(?<patch>0|[1-9]\d*)(?:-(?<prerelease>(?:0|[1-9]\d*|\d*[a-zA-Z-][0-9a-zA-Z-]*)(?:\.(?:0|[1-9]\d*|\d*[a-zA-Z-][0-9a-zA-Z-]*))*))?(?:\+(?<buildmetadata>[0-9a-zA-Z-]+(?:\.[0-9a-zA-Z-]+)*))?$";
        #endregion

        #region Parsing Constants
        /// <summary>
        /// The name of the file
        /// </summary>
        internal const string USBWirelessProgrammerFirmwareFile =  "Sharc2Firmware.xml";

        /// <summary>
        /// Header of the firmware file
        /// </summary>
        internal const string USBWirelessProgrammerFirmwareFileTitle = @"//./Firmware/Description/Title";

        /// <summary>
        /// Identifies firmware that will be recognized by Surf & SARK
        /// </summary>
        internal const string USBWirelessProgrammerFirmwareFileProduct = @"//./Firmware/Description/Product";

        /// <summary>
        /// Version of the firmware file
        /// </summary>
        internal const string USBWirelessProgrammerFirmwareFileVersion = @"//./Firmware/Description/OperationalVersion";

        /// <summary>
        /// Creation date of the firmware file
        /// </summary>
        internal const string USBWirelessProgrammerFirmwareFileCreateDate = @"//./Firmware/Description/CreateDate";

        /// <summary>
        /// Information for operational punch zero
        /// </summary>
        internal const string USBWirelessProgrammerFirmwareFileImage0 = @"//./Firmware/OperationalImage/OperationalImage0";

        /// <summary>
        /// Information for operational punch one
        /// </summary>
        internal const string USBWirelessProgrammerFirmwareFileImage1 = @"//./Firmware/OperationalImage/OperationalImage1";

        /// <summary>
        /// File location for the image to be downloaded
        /// </summary>
        internal const string ImageEntryFileNameAttribute = "Filename";
        #endregion

        #region Class Fields
        /// <summary>
        /// Parsed descriptor. It is only assigned after the file is found, and the constructor
        /// throws otherwise, so on any constructed instance it is non-null and the XPath queries
        /// can use it without a check.
        /// </summary>
        private XmlDocument m_FileDocument;
        /// <summary>
        /// Directory of the executing assembly; it is the base both for the descriptor file and for
        /// every image Filename read from it.
        /// </summary>
        private string m_sDirectoryPath;

        #endregion

        #region Class Properties
        private static string ClassName 
        {
            get
            {
                return m_myClassName;
            }
        }
        #endregion


        #region Constructor
        /// <summary>
        /// Default constructor, initialized tring to open the filename of </see>USBWirelessProgrammerFirmwareFile</see>
        /// </summary>
        public FirmwareXMLFile()
        {
            // Get path where this Program resides.
            string nameOfDLL = Assembly.GetExecutingAssembly().CodeBase;

            // remove the "file:///" portion;
            nameOfDLL = nameOfDLL.Substring(8);

            m_sDirectoryPath = Path.GetDirectoryName(nameOfDLL);

            string path = Path.Combine(m_sDirectoryPath, USBWirelessProgrammerFirmwareFile);

            // When the file is missing, no document is created: the path is logged and
            // MissingFileException is thrown. Errors raised by Load itself, such as malformed XML,
            // are not caught here and reach the caller unchanged.
            if (File.Exists(path) == true)
            {
                 m_FileDocument = new XmlDocument();
                m_FileDocument.Load(path);
            }
            else
            {
                Logger.Instance.Log(ClassName, m_myClassName, "Missing firmware file -> " + path);
                MissingFileException ex = new MissingFileException("Missing firmware file: " + path);
                Logger.Instance.Log(ClassName, m_myClassName, ex);
                throw ex;
            }

            return;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// String that must match the firmware description string ("WS33X1 FIRMWARE" in SHARC2). 
        /// </summary>
        /// <returns>Title attribute as a </see>string</see> if found, otherwise throws an exception.</returns>
        /// <remarks>Programmer must check this before download.
        /// </remarks>
        public string Title()
        {
            string title = null;
            Logger.Instance.Log(ClassName, "Title", "ENTER");
            
            // Every exception raised inside this block is caught below and rewrapped, including
            // the one thrown for a null result. An absent Title therefore reaches the caller as a
            // MissingEntryException whose inner exception is another MissingEntryException, and it
            // is logged twice.
            try
            {
                title = GetDescriptionAttribute(USBWirelessProgrammerFirmwareFileTitle);

                // Null only means the XPath node was not found. An element that exists but is
                // empty yields an empty string and is accepted and returned.
                if (title != null)
                {
                    Logger.Instance.Log(ClassName, "Title", "Title Entry -> " + title.ToString());
                }
                else
                {
                    Logger.Instance.Log(ClassName, "Title", "Title entry missing");
                    MissingEntryException e = new MissingEntryException("Title entry missing");
                    Logger.Instance.Log(ClassName, "Title", e);
                    throw e;
                }
            }
            catch (Exception InnerException)
            {
                Logger.Instance.Log(ClassName, "Title", "Title entry missing");
                MissingEntryException e = new MissingEntryException("Title entry missing", InnerException);
                Logger.Instance.Log(ClassName, "Title", e);
                throw e;
            }
            // Reached only when a non-null title was found.
            Logger.Instance.Log(ClassName, "Title", "EXIT");
            return title;
        }

        /// <summary>
        /// Returns the Product element text. It follows the same pattern as Title, so an absent
        /// element surfaces as a MissingEntryException that wraps the first one.
        /// </summary>
        public string Product()
        {
            string product = null;
            Logger.Instance.Log(ClassName, "Product", "ENTER");

            try
            {
                product = GetDescriptionAttribute(USBWirelessProgrammerFirmwareFileProduct);

                if (product != null)
                {
                    Logger.Instance.Log(ClassName, "Product", "Product Entry -> " + product.ToString());
                }
                else
                {
                    Logger.Instance.Log(ClassName, "Product", "Product entry missing");
                    MissingEntryException e = new MissingEntryException("Product entry missing");
                    Logger.Instance.Log(ClassName, "Product", e);
                    throw e;
                }
            }
            catch (Exception InnerException)
            {
                Logger.Instance.Log(ClassName, "Product", "Product entry missing");
                MissingEntryException e = new MissingEntryException("Product entry missing", InnerException);
                Logger.Instance.Log(ClassName, "Product", e);
                throw e;
            }
            Logger.Instance.Log(ClassName, "Product", "EXIT");
            return product;
        }

        /// <summary>
        /// Semantic version of Firmware, used for firmware comparisons
        /// </summary>
        /// <param name="versionString">Firmware string in semantic format</param>
        /// <returns></see>Version</see> object containing the semantic version fields and attributes</returns>
        public static Version ParseStringAsSemanticFirmwareVersion(string versionString)
        {
            try
            {
                Regex ParseVersion = new Regex(OperationalVersionRegexString);
                // The pattern's only capturing groups are named; the others are all non-capturing.
                // The names are therefore "0", major, minor, patch, prerelease and buildmetadata,
                // in that order, which is what the indexes 1, 2, 3 and 5 below depend on.
                string[] groupNames = ParseVersion.GetGroupNames();
                // When the string does not match, every group reports Success false. A null
                // argument throws instead, and the catch below rewraps that exception too.
                GroupCollection Groups = ParseVersion.Match(versionString).Groups;

                var firstGroup = Groups[groupNames[1]];
                var secondGroup = Groups[groupNames[2]];
                var thirdGroup = Groups[groupNames[3]];

                // A string that fails the overall pattern, such as "1.2" or "01.2.3", fails all
                // three groups. The exception thrown here is caught at the end of this method and
                // wrapped again as "Version entry missing".
                if (!firstGroup.Success || !secondGroup.Success || !thirdGroup.Success)
                {
                    Logger.Instance.Log(ClassName, "FirmwareVersion", "Failed to match Major, Minor, or Patch");
                    throw new MissingEntryException("Missing Major, Minor, or Patch");
                }

                // Index 5 is the build metadata. The prerelease group at index 4 is never read, so
                // "1.2.3-beta" and "1.2.3" both parse to 1.2.3.0.
                var buildGroup = Groups[groupNames[5]];

                int parsedMajor = 0;
                int parsedMinor = 0;
                int parsedPatch = 0;
                int parsedBuild = 0;

                // The pattern guarantees these are plain digit strings, but a value beyond int
                // range still throws OverflowException, which is rewrapped below.
                parsedMajor = int.Parse(firstGroup.Value, CultureInfo.InvariantCulture);
                parsedMinor = int.Parse(secondGroup.Value, CultureInfo.InvariantCulture);
                parsedPatch = int.Parse(thirdGroup.Value, CultureInfo.InvariantCulture);

                if(buildGroup.Success)
                {
                    // Build metadata is used only if it is a whole integer. For example,
                    // "1.2.3-rc.1+17" gives Version(1,2,3,17), while "1.2.3+exp.sha" fails
                    // TryParse, which leaves parsedBuild at 0 and gives 1.2.3.0.
                    int.TryParse(buildGroup.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsedBuild);
                }

                return new Version(parsedMajor, parsedMinor, parsedPatch, parsedBuild);

            }
            catch(Exception InnerException)
            {
                Logger.Instance.Log(ClassName, "FirmwareVersion", "Version entry missing");
                MissingEntryException e = new MissingEntryException("Version entry missing", InnerException);
                Logger.Instance.Log(ClassName, "FirmwareVersion", e);
                throw e;
            }
        }

        /// <summary>
        /// Used to make sure the images match so the programmer won't download a duplicate.
        /// </summary>
        /// <returns>Semantic version of the firmware that the programmer will download to the SURF.</returns>
        public Version FirmwareVersion()
        {
            string firmwareversion = null;
            Version firmwareSemanticVersion = null;

            // Unlike the other accessors, this one logs no ENTER or EXIT lines. A parse failure
            // arrives here as a MissingEntryException and is wrapped once more by the catch below.
            try
            {
                firmwareversion = GetDescriptionAttribute(USBWirelessProgrammerFirmwareFileVersion);

                if (firmwareversion != null)
                {
                    Logger.Instance.Log(ClassName, "FirmwareVersion", "Version -> " + firmwareversion.ToString());
                    // Only the parsed form is returned; the raw descriptor text is logged just
                    // above and then discarded.
                    firmwareSemanticVersion = ParseStringAsSemanticFirmwareVersion(firmwareversion);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "FirmwareVersion", "Version entry missing");
                    MissingEntryException ex = new MissingEntryException("Version entry missing");
                    Logger.Instance.Log(ClassName, "FirmwareVersion", ex);
                    throw ex;
                }
            }
            catch (Exception InnerException)
            {
                Logger.Instance.Log(ClassName, "FirmwareVersion", "Version entry missing");
                MissingEntryException ex = new MissingEntryException("Version entry missing", InnerException);
                Logger.Instance.Log(ClassName, "FirmwareVersion", ex);
                throw ex;
            }

            return firmwareSemanticVersion;
        }

        /// <summary>
        /// Creation date of the firmware image
        /// </summary>
        /// <returns>Date and time of firmware image in UTC.</returns>
        public string CreationDate()
        {
            string creationDate = null;
            Logger.Instance.Log(ClassName, "CreationDate", "ENTER");

            try
            {
                // The text is returned as stored in the file; it is not parsed or converted to a
                // DateTime here.
                creationDate = GetDescriptionAttribute(USBWirelessProgrammerFirmwareFileCreateDate);
                if (creationDate != null)
                {
                    Logger.Instance.Log(ClassName, "CreationDate", "CreationDate -> " + creationDate.ToString());
                }
                else
                {
                    Logger.Instance.Log(ClassName, "CreationDate", "CreateData entry missing");
                    MissingEntryException e = new MissingEntryException("CreateData entry missing");
                    Logger.Instance.Log(ClassName, "CreationDate", e);
                    throw e;
                }
            }
            catch (Exception InnerException)
            {
                Logger.Instance.Log(ClassName, "CreationDate", "CreateData entry missing");
                MissingEntryException e = new MissingEntryException("CreateData entry missing", InnerException);
                Logger.Instance.Log(ClassName, "CreationDate", e);
                throw e;
            }
            Logger.Instance.Log(ClassName, "CreationDate", "EXIT");
            return creationDate;
        }

        /// <summary>
        /// Fully qualified file name of the firmware image stored in the selected slot id.
        /// </summary>
        /// <param name="ImageId">Firmware slot id</param>
        /// <returns>Fully qualified firmware image file name.</returns>
        public string ImageFilename(IMAGE_SLOT_IDENTIFIER ImageId)
        {
            string Image = null;
            Logger.Instance.Log(ClassName, "ImageFilename", "ENTER");

            // Exceptions from GetImageAttribute are not caught in this method, so callers see
            // InvalidSlotIDException for an unknown slot and MissingEntryException for a missing
            // node or attribute.
            Image = GetImageAttribute(ImageId, ImageEntryFileNameAttribute);

            // The Filename attribute is taken as relative to the assembly directory. If it is an
            // absolute path, Path.Combine returns it unchanged and the directory is ignored.
            string fullName = Path.Combine(m_sDirectoryPath, Image);

            // The descriptor entry alone is not enough: the image file itself must exist, or
            // MissingFileException is thrown before any path is returned.
            if (!File.Exists(fullName))
            {
                Logger.Instance.Log(ClassName, "ImageFilename", "Missing firmware file -> " + fullName);
                MissingFileException ex = new MissingFileException("Missing firmware file: " + fullName);
                Logger.Instance.Log(ClassName, "ImageFilename", ex);
                throw ex;
            }
            Logger.Instance.Log(ClassName, "ImageFilename", "EXIT");
            return fullName;
        }

        /// <summary>
        /// Fully qualified file name of the firmware image stored in firmware slot 0.
        /// </summary>
        /// <returns>Fully qualified firmware image file name.</returns>

        public string Image0Filename()
        {
            // Same steps as ImageFilename with the slot fixed at ZERO; only the log labels differ.
            string Image = null;
            Logger.Instance.Log(ClassName, "Image0Filename", "ENTER");

            Image = GetImageAttribute(IMAGE_SLOT_IDENTIFIER.ZERO, ImageEntryFileNameAttribute);

            string fullName = Path.Combine(m_sDirectoryPath, Image);

            if (!File.Exists(fullName))
            {
                Logger.Instance.Log(ClassName, "Image0Filename", "Missing firmware file -> " + fullName);
                MissingFileException ex = new MissingFileException("Missing firmware file: " + fullName);
                Logger.Instance.Log(ClassName, "Image0Filename", ex);
                throw ex;
            }
            Logger.Instance.Log(ClassName, "Image0Filename", "EXIT");
            return fullName;
        }

        /// <summary>
        /// Fully qualified file name of the firmware image stored in firmware slot 1.
        /// </summary>
        /// <returns>Fully qualified firmware image file name.</returns>
        public string Image1Filename()
        {
            // Same steps as ImageFilename with the slot fixed at ONE; only the log labels differ.
            string Image = null;
            Logger.Instance.Log(ClassName, "Image1Filename", "ENTER");

            Image = GetImageAttribute(IMAGE_SLOT_IDENTIFIER.ONE, ImageEntryFileNameAttribute);

            string fullName = Path.Combine(m_sDirectoryPath, Image);

            if (!File.Exists(fullName))
            {
                Logger.Instance.Log(ClassName, "Image1Filename", "Missing firmware file -> " + fullName);
                MissingFileException ex = new MissingFileException("Missing firmware file: " + fullName);
                Logger.Instance.Log(ClassName, "Image1Filename", ex);
                throw ex;
            }
            Logger.Instance.Log(ClassName, "Image1Filename", "EXIT");
            return fullName;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs an XPath query against the loaded descriptor and returns the matched node's text.
        /// It returns null when nothing matches; deciding what null means is left to the public
        /// callers.
        /// </summary>
        private string GetDescriptionAttribute(string nodeName)
        {
            String results = null;
            Logger.Instance.Log(ClassName, "GetDescriptionAttribute", "ENTER");

            XmlNode node;

            // SelectSingleNode returns only the first match, so if an element occurs more than
            // once in the descriptor, later copies are ignored.
            node = m_FileDocument.SelectSingleNode(nodeName.ToString());
            if (node != null)
            {
                // InnerText joins the text of all descendant nodes. For an element that only holds
                // text, that is just its value.
                results = node.InnerText;
                Logger.Instance.Log(ClassName, "GetDescriptionAttribute", "Attribute Value -> " + results.ToString());
            }

            Logger.Instance.Log(ClassName, "GetDescriptionAttribute", "EXIT");
            return results;
        }

        private string GetImageAttribute(IMAGE_SLOT_IDENTIFIER ImageId, string Attribute)
        {
            String results = null;
            Logger.Instance.Log(ClassName, "GetImageAttribute", "ENTER");

            StringBuilder s = new StringBuilder();

            // Maps the slot id to its XPath. Any other value is logged and thrown as
            // InvalidSlotIDException, carrying the id cast to byte. That throw comes before the
            // try block, so it is not rewrapped as MissingEntryException.
            switch (ImageId)
            {
                case IMAGE_SLOT_IDENTIFIER.ZERO:
                    {
                        s.Append(USBWirelessProgrammerFirmwareFileImage0);
                        break;
                    }
                case IMAGE_SLOT_IDENTIFIER.ONE:
                    {
                        s.Append(USBWirelessProgrammerFirmwareFileImage1);
                        break;
                    }
                default:
                    {
                        Logger.Instance.Log(ClassName, "GetImageAttribute", "Invalid Image ID -> " + ImageId.ToString());
                        InvalidSlotIDException ex = new InvalidSlotIDException("Invalid Image ID -> " + ImageId.ToString(), (byte)ImageId);
                        Logger.Instance.Log(ClassName, "GetImageAttribute", ex);
                        throw ex;
                    }
            }

            try
            {
                 XmlNode node = m_FileDocument.SelectSingleNode(s.ToString());
                if (node != null)
                {
                    // If the node lacks the requested attribute, the indexer yields null and
                    // reading Value throws NullReferenceException; the catch below turns this into
                    // MissingEntryException. An empty Filename is accepted here, but the caller
                    // then combines the directory with an empty string, which names the directory
                    // itself, so File.Exists fails and MissingFileException follows.
                    results = node.Attributes[Attribute.ToString()].Value;
                    Logger.Instance.Log(ClassName, "GetImageAttribute", "Attribute Value -> " + results.ToString());
                }
                else
                {
                    // This exception is thrown inside the try, so the catch below wraps it again
                    // in a second MissingEntryException with the same message.
                    Logger.Instance.Log(ClassName, "GetImageAttribute", "Image" + ImageId.ToString() + " entry missing");
                    MissingEntryException ex = new MissingEntryException("Image" + ImageId.ToString() + " entry missing");
                    Logger.Instance.Log(ClassName, "GetImageAttribute", ex);
                    throw ex;
                }
            }
            catch (Exception InnerException)
            {
                Logger.Instance.Log(ClassName, "GetImageAttribute", "Image" + ImageId.ToString() + " entry missing");
                MissingEntryException ex = new MissingEntryException("Image" + ImageId.ToString() + " entry missing", InnerException);
                Logger.Instance.Log(ClassName, "GetImageAttribute", ex);
                throw ex;
            }
            Logger.Instance.Log(ClassName, "GetImageAttribute", "EXIT");
            return results;
        }
        #endregion
    }
}
