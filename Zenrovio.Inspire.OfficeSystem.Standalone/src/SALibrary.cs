/*
 * Stores office system items for standalone use as separate ".saos" files in one directory, and
 * keeps user preferences in a Preferences.xml file in the same directory. SetDirectory must run
 * first, because every file path here is built from the DirectoryInfo it sets. Items are found by
 * scanning that directory in file-name order and reading each matching file through ActionWrapper.
 * Lookups by token depend on the token text appearing in the name that GetFilenameForItem builds.
 * Audiograms can be seeded from rows of a 152Audiograms.csv file beside the application, chosen by
 * an app setting. Birth date and gender also come from app settings.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.OfficeSystem;

using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;


namespace Zenrovio.Inspire.OfficeSystem.Standalone


{
    public class SALibrary : Noah3CompatibilityLibrary
    {
        #region Variables
        /// <summary>
        /// GetSAOSFiles compares this against the lower-cased extension, so it must stay lower case
        /// or no file will match.
        /// </summary>
        internal const string FileExtension = ".saos";
        private string _directoryName;
        private DirectoryInfo _directoryInfo;

        /// <summary>
        /// FindAction returns null at once for any token in this list, without scanning the
        /// directory.
        /// </summary>
        private static Guid[] TokensWeKnowAreMissing = new Guid[]
            {
                new Guid("87f245c2-bc46-4b57-8b4a-1d5b9f8108ba"),
                new Guid("1fc6ad53-431e-4f86-a224-2bed7316090a"),  
		        new Guid("6f6c7890-4458-4226-8305-12799e9fefcc"),
		        new Guid("7cda3a95-efab-42ac-beb4-ca142050dc21"),  
		        new Guid("37b5270d-3def-467a-98b8-f06924399e94"),  
		        new Guid("250b5ffd-5930-4077-9089-1bd17d05deb5"),  
		        new Guid("515f7b00-12da-4677-a641-ae5892bc2f0e"),  
		        new Guid("000796a3-df62-465a-aba2-ea8beb8e2c4d"),  
		        new Guid("880c5b16-b0ea-4342-a406-37d544eb735f"),  
		        new Guid("80891110-8341-4694-9060-98cdcf474963"),  
		        new Guid("a3741506-ca52-4843-868b-b57043a2fe43"),  
		        new Guid("c0d52aa0-abb6-41f4-8bfa-41ad240cbdce"),  
		        new Guid("c6d271ff-2b99-4f95-b9ed-3e2f91b0eb47"),  
		        new Guid("c42c4a50-f575-4643-af2a-895ef24e42c3"),  
		        new Guid("f1997f52-0707-4bdd-978d-ab4f8b03c90f"),
                new Guid("93a0ea11-fee4-4d60-abb7-3824b57bd751"),  
                new Guid("e0bf2149-de13-4488-9e72-68b4b625ce4e") 
            };
        #endregion

        #region Constructors
        /// <summary>
        /// Private, so creation goes through CreateInstance.
        /// </summary>
        private SALibrary()
        {
        }

        public static void CreateInstance()
        {
            // A second call does nothing once a library instance exists. The new object is not
            // stored here, so Instance can only reach it through the base
            // OfficeSystemLibrary.Instance.
            if (Instance == null)
            {
                new SALibrary();
            }
        }
        #endregion

        #region Properties
        public static SALibrary Instance
        {
            // Throws InvalidCastException if the base library instance is some other type, and
            // gives null while no library instance exists.
            get { return (SALibrary)OfficeSystemLibrary.Instance; }
        }        
        #endregion
        #region Methods

        /// <summary>
        /// Creates the directory, including any missing parents, when it does not exist yet. All
        /// later file operations in this class assume _directoryInfo has been set here.
        /// </summary>
        internal void SetDirectory( string directoryName)
        {
            _directoryName = directoryName;
            _directoryInfo = new DirectoryInfo(_directoryName);
            if( !_directoryInfo.Exists)
            {
                _directoryInfo = Directory.CreateDirectory(_directoryName);
            }
        }

        internal string GetFilenameForItem( OfficeSystemItem item)
        {
            // Example: description "Order A/B" with token text "123" gives "Order A/B (123).saos".
            // The next step removes the slash, giving "Order AB (123).saos".
            string fileName = String.Format(CultureInfo.InvariantCulture, "{0} ({1}){2}", item.FullDescription, item.Token, FileExtension);
            // Splitting on invalid characters and joining with an empty string deletes those
            // characters rather than replacing them, so a description cannot add path separators
            // before the Combine.
            fileName = String.Join("", fileName.Split(Path.GetInvalidFileNameChars()));
            return Path.Combine(_directoryName, fileName);
        }

        public override void SetUserInfo( XmlDocument preferencesXml)
        {
            // File.Create truncates any existing preferences file, so the whole file is replaced
            // on each call.
            string filepath = _directoryInfo.FullName + @"\Preferences.xml";
            FileStream writeFileStream = null;
            try
            {
                writeFileStream = File.Create(filepath);
                // Only the encoded XML text is written; GetBytes adds no byte-order mark.
                byte[] buffer = Encoding.UTF8.GetBytes(preferencesXml.OuterXml);
                writeFileStream.Write(buffer, 0, buffer.Length);
            }
            finally
            {
                if (writeFileStream != null)
                {
                    writeFileStream.Close();
                }
            }
        }
        
        /// <summary>
        /// The name argument is never changed. A missing preferences file is logged and leaves
        /// preferencesXml exactly as the caller passed it.
        /// </summary>
        public override void GetUserInfo( ref string name, ref XmlDocument preferencesXml)
        {
            string filepath = _directoryInfo.FullName + @"\Preferences.xml";
            FileStream fs = null;
            try
            {
                fs = File.OpenRead(filepath);
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                // Decodes the whole file as UTF-8 text and replaces the document's content with
                // it.
                preferencesXml.LoadXml(Encoding.UTF8.GetString(buffer));
            }
            catch (FileNotFoundException ex)
            {
                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(1, string.Empty, ex);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        public void ResetOfficeSystemAudiogramFromNOAHPublicData(int audiogramBlobNoahVersion, byte[] publicData, OfficeSystemAudiogram audiogram)
        {
            // Passes the Noah version and public data on to the three-argument GetLatestAudiogram
            // overload, which fills the given audiogram.
            GetLatestAudiogram(audiogramBlobNoahVersion, publicData, audiogram);
        }

        public override void GetLatestAudiogram(OfficeSystemAudiogram audiogram)
        {
            // The setting's value is used as the first-column key of a row in 152Audiograms.csv.
            // When the setting is missing or empty, the audiogram is left untouched.
            string relativePath = System.Configuration.ConfigurationManager.AppSettings["UseDefaultAudiogram"];
            if(!(relativePath == null || relativePath == ""))
            {
                // A key that is not in the file makes the dictionary lookup throw
                // KeyNotFoundException.
                Audiogram chosenAudiogram = LoadAudiogramFrom152AudiogramsCSV(relativePath);
                XmlDocument audiogramXml = GetAudiogramXml(chosenAudiogram);
                audiogram.SetAudiogramXml(audiogramXml);
            }

        }

        public static XmlDocument GetAudiogramXml(Audiogram chosenAudiogram)
        {
            Stream audiogramSerialization = new MemoryStream();
            chosenAudiogram.SerializeState(audiogramSerialization, true);
            XmlDocument audiogramXml = new XmlDocument();
            // Rewinds the stream so Load reads from the first byte written, rather than from where
            // writing stopped.
            audiogramSerialization.Seek(0, SeekOrigin.Begin);
            audiogramXml.Load(audiogramSerialization);
            return audiogramXml;
        }

        public static Audiogram LoadAudiogramFrom152AudiogramsCSV(string audiogramNumber)
        {
            // The whole CSV is parsed on every call. The file is looked up in the application base
            // directory, whatever the current working directory is.
            IDictionary<string, AudiogramCurve> audiogramCurves = LoadAudiogramCurvesFromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "152Audiograms.csv"));
            Audiogram audiogram = new Audiogram();
            // The same row is passed for both the right and the left curve, so both sides get
            // identical values.
            audiogram.SetATLCurve(Side.Right, audiogramCurves[audiogramNumber]);
            audiogram.SetATLCurve(Side.Left, audiogramCurves[audiogramNumber]);
            return audiogram;
        }

        private static IDictionary<string, AudiogramCurve> LoadAudiogramCurvesFromFile(string fullPathAndFileName)
        {
            // -1 means no limit; a positive value would cap how many rows are kept.
            int MaxAudiogramsToRead = -1;
            StreamReader reader = new StreamReader(fullPathAndFileName);
            IDictionary<string, AudiogramCurve> audiogramCurves = new Dictionary<string, AudiogramCurve>();
            // Because the header row is discarded, data rows start on the second line.
            reader.ReadLine(); // Skip the Header Line
            while (audiogramCurves.Count < MaxAudiogramsToRead || MaxAudiogramsToRead == -1)
            {
                string line = reader.ReadLine();
                // Reading stops at the end of the file or at the first blank line, so any rows
                // after a blank line are ignored.
                if (line == null || line == string.Empty)
                {
                    break;
                }
                // Example: the row "12,10,15,20,30,40,50" gives key "12" with points 10 at 500, 15
                // at 1000, 20 at 1500, 30 at 2000, 40 at 3000 and 50 at 4000. A row with fewer
                // than seven fields throws IndexOutOfRangeException. Numbers need a period as the
                // decimal separator, because parsing uses the invariant culture.
                string[] Tenthtens = System.Text.RegularExpressions.Regex.Split(line, ",");
                AudiogramCurve audiogram = new AudiogramCurve();
                audiogram.Add(500, new AudiogramPoint(Convert.ToDouble(Tenthtens[1], CultureInfo.InvariantCulture)));
                audiogram.Add(1000, new AudiogramPoint(Convert.ToDouble(Tenthtens[2], CultureInfo.InvariantCulture)));
                audiogram.Add(1500, new AudiogramPoint(Convert.ToDouble(Tenthtens[3], CultureInfo.InvariantCulture)));
                audiogram.Add(2000, new AudiogramPoint(Convert.ToDouble(Tenthtens[4], CultureInfo.InvariantCulture)));
                audiogram.Add(3000, new AudiogramPoint(Convert.ToDouble(Tenthtens[5], CultureInfo.InvariantCulture)));
                audiogram.Add(4000, new AudiogramPoint(Convert.ToDouble(Tenthtens[6], CultureInfo.InvariantCulture)));
                // Dictionary.Add throws ArgumentException when two rows share the same key.
                audiogramCurves.Add(Tenthtens[0].ToString(), audiogram);
            }

            reader.Close();
            return audiogramCurves;
        }

        /// <summary>
        /// Set by SARoot.SetBirthDate. When it has a value, it takes priority over the BirthDate
        /// app setting.
        /// </summary>
        internal DateTime? BirthdateOverride { get; set; }

        public DateTime GetBirthDate()
        {
            if(BirthdateOverride.HasValue)
            {
                return BirthdateOverride.Value;
            }
            var dateOfBirthString = System.Configuration.ConfigurationManager.AppSettings["BirthDate"];
            DateTime dateOfBirth = DateTime.MinValue;
            // A missing or unparseable setting leaves dateOfBirth at DateTime.MinValue, because
            // TryParse assigns that value on failure. Parsing uses the current culture, so the
            // accepted day and month order depends on the machine.
            DateTime.TryParse(dateOfBirthString, CultureInfo.CurrentCulture, DateTimeStyles.None , out dateOfBirth);
           
            // The parsed or default date is passed by reference to CorrectBirthDate, which may
            // change it before it is returned.
            CorrectBirthDate(ref dateOfBirth);

            return dateOfBirth;

        }
        public short GetGender()
        {
            var genderString = System.Configuration.ConfigurationManager.AppSettings["Gender"];

            short gender = 0;
            // A missing or non-numeric Gender setting gives 0, since TryParse sets the out value
            // to 0 on failure.
            Int16.TryParse(genderString, out gender);

            return gender;
        }

        /// <summary>
        /// These transaction calls have no effect in this class; each item is written to its own
        /// file when it is saved.
        /// </summary>
        public override void BeginTransaction()
        {
        }

        public override void CommitTransaction()
        {
        }

        public override void RollbackTransaction()
        {
        }

        public override void SendElectronically(OfficeSystemElectronicOrder order)
        {
            throw new NotImplementedException();
        }

        public override string ElectronicDatabaseID
        {
            // The standalone library reports an empty electronic database identifier.
            get { return String.Empty; }
        }

        public override List<OfficeSystemThreeShape> GetThreeShapeItems(IOfficeSystemClient client) { return null; }

        public override IOfficeSystemElectronicUpdate GetCurrentUpdate(IOfficeSystemElectronicOrderItem item) { return null; }

        public override void AddToCurrentSession(IActionWrapper action) { }

        /// <summary>
        /// Create a new ActionWrapper in the provided action
        /// </summary>
        /// <param name="item">Item to use in creation of the wrapper</param>
        /// <returns>Wrapped Action</returns>
        public override IActionWrapper CreateAction(OfficeSystemItem item)
        {
            return ActionWrapper.CreateNew(item);
        }

        /// <summary>
        /// Find a given item by its token
        /// </summary>
        /// <param name="token">Token of the item</param>
        /// <returns>Wrapped Action</returns>
        public override IActionWrapper FindAction(OfficeSystemToken token)
        {
            if(TokensWeKnowAreMissing.Contains(token.TokenID))
            {
                return null;
            }

            // Matches the token text anywhere in a file name, relying on the "(token)" part
            // written by GetFilenameForItem. When several files match, the first one in file-name
            // order wins.
            var fileInfo = GetSAOSFiles().FirstOrDefault( f => f.Name.Contains(token.ToString()));
            if (fileInfo == null)
            {
                return null;
            }
            return ActionWrapper.ReadFromFile(fileInfo.FullName);
        }

        protected override bool IterateActions(ActionDelegate callback, Noah3DataTypeCode noah3DataTypeCode, SerializationCacheContext cacheContext)
        {
            // Keeps only wrappers whose Noah 3 data type code equals the requested one.
            return IterateActions(callback, wrapper => wrapper.DataTypeCode == noah3DataTypeCode, cacheContext);
        }

        protected override bool IterateActions(ActionDelegate callback, Manufacturer manufacturer, SerializationCacheContext cacheContext)
        {
            // A wrapper passes when its manufacturer equals the requested one. It also passes when
            // its manufacturer appears anywhere in the AdditionalManufacturerInfo list, whatever
            // the argument is.
            return IterateActions(callback, wrapper => wrapper.GetManufacturerInfo().Manufacturer == manufacturer || ManufacturerInfos.Instance.AdditionalManufacturerInfo.Exists(ami=>ami.Manufacturer ==wrapper.GetManufacturerInfo().Manufacturer), cacheContext);
        }

        protected override bool IterateActions(ActionDelegate callback, SerializationCacheContext cacheContext)
        {
            // With no manufacturer given, iteration uses the Inspire manufacturer, plus the
            // additional manufacturers accepted by the overload above.
            return IterateActions(callback, ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer, cacheContext);
        }
        /// <summary>
        /// Each call reads every .saos file from disk, in file-name order. A callback returning
        /// true stops the scan and makes the result true; false means no callback asked to stop.
        /// </summary>
        private bool IterateActions(ActionDelegate callback, Func<IActionWrapper,bool> wrapperPredicate, SerializationCacheContext cacheContext)
        {
            foreach (var fileInfo in GetSAOSFiles())
            {
                var wrapper = ActionWrapper.ReadFromFile(fileInfo.FullName);

                // Files for which ReadFromFile returns null are skipped. Because of short-circuit
                // evaluation, the callback only runs for wrappers that pass the predicate.
                if (wrapper != null && wrapperPredicate(wrapper) && callback(wrapper, cacheContext))
                {
                    return true;
                }
            }
            return false;
        }

        private IEnumerable<FileInfo> GetSAOSFiles()
        {
            var fileInfos = (IEnumerable<FileInfo>)_directoryInfo.GetFiles();
            // Sorting by name gives a stable order, so FindAction and IterateActions see the files
            // in the same sequence on every call.
            fileInfos = fileInfos.OrderBy(info => info.Name);
            foreach (var fileInfo in fileInfos)
            {
                // The extension comparison ignores case, so ".SAOS" files are included too.
                if (fileInfo.Extension.ToLower(CultureInfo.InvariantCulture) == FileExtension)
                {
                    yield return fileInfo;
                }
            }
        }

        /// <summary>
        /// Save a wrapped action to file
        /// </summary>
        /// <param name="action">Action to save</param>
        public override void SaveAction(IActionWrapper action)
        {
            ((ActionWrapper)action).Save();
        }

        /// <summary>
        /// Referenced items get no separate save in the standalone library.
        /// </summary>
        public override void SaveReferencedAction(OfficeSystemItem item)
        {
        }
        #endregion


    }
}
