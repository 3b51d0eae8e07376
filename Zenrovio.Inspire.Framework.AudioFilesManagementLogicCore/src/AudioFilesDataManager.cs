/*
 * Builds the in-memory list of audio entries and categories from two XML media maps, the shipped
 * map and a per-user map, and writes user edits back to the user map. The constructor ensures the
 * user map folder exists and derives both file paths from the target audience and locale
 * preferences. LoadData must then run before any edit method, since those work on the user DataSet
 * it keeps. Loading migrates or creates the user map, strips "PFS" rows from it, reads the shipped
 * map first and the user map second, and appends a "List All" category. Edits mark rows in that
 * DataSet and adjust the shared lists; nothing reaches disk until Save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore
{
    public class AudioFilesDataManager
    {
        #region Private Members
        /// <summary>
        /// The user map as last loaded; every add, remove and update edits this DataSet, and Save
        /// writes it whole.
        /// </summary>
        private DataSet _UserData;
        private string _MapLocalName;
        private string _UserMapFileName;
        private string _InspireMapFileName;

        /// <summary>
        /// The properties below return these same list instances, so changes made through them by
        /// callers are seen here.
        /// </summary>
        private List<AudioFile> _AudioFiles = new List<AudioFile>();
        private List<Category> _Categories = new List<Category>();

        /// <summary>
        /// Set only when the shipped map is loaded.
        /// </summary>
        private AudioLocale _Locale;
        #endregion

        #region Constructors

        public AudioFilesDataManager()
        {
            GeneralTabUserPreferencesFacade prefFacade = new GeneralTabUserPreferencesFacade();

            // Created first because CopyOldData copies into this folder and writes new maps there.
            CreateInspireLocalApplicationDataDirectory();

            // The same file name is used in every folder; for example, an audience of "Adult" and
            // a locale of "en-US" give "AudioFilesMap.Adult.en-US.xml".
            _MapLocalName = string.Format(System.Globalization.CultureInfo.InvariantCulture, "AudioFilesMap.{0}.{1}.xml", prefFacade.TargetAudience, prefFacade.Locale);
            _UserMapFileName = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}{2}", AudioFilesDataManager.MediaMapFolder, Path.DirectorySeparatorChar, _MapLocalName);
            _InspireMapFileName = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}{2}", AppSettings.DefaultMediaMapDirectory, Path.DirectorySeparatorChar, _MapLocalName);
        }
        #endregion

        #region Public Methods

        public void LoadData()
        {
            // first, move a user map file left by an older version into the current map folder,
            // or create a new one if there is none.

            CopyOldData();

            // now load the inspire data and the user data from the map folder.

            LoadData(_InspireMapFileName, false);

            // An XmlException from a malformed user map, or from one without an AudioFile table,
            // is handled by rebuilding the user map from the shipped categories, which leaves it
            // with no audio entries.
            try
            {
                // Runs before the user map is read so that "PFS" rows kept in it do not reach the
                // lists.
                RemoveInspireEntries(_UserMapFileName);
            }
            catch (XmlException)
            {
                RecreateMediaFile();
            }

            // Read after the shipped map, so where both maps hold an entry with the same ID, the
            // shipped one is kept and the user one is skipped.
            _UserData = LoadData(_UserMapFileName, true);

            // Added last so it sees every entry from both maps.
            CreateListAllCategory();

        }
        #endregion

        #region Private methods

        /// <summary>
        /// Overwrites the user map with the shipped map's schema and a copy of its Category rows
        /// only, so it holds no audio entries or mappings.
        /// </summary>
        private void RecreateMediaFile()
        {
            // Create input dataSet
            DataSet InputDataSet = new DataSet();
            InputDataSet.ReadXml(_InspireMapFileName);

            // Create output dataSet
            DataSet OutputDataSet = new DataSet();
            OutputDataSet.ReadXmlSchema(_InspireMapFileName);

            foreach (DataRow workRow in InputDataSet.Tables["Category"].Rows)
            {
                // Add the category rows to the output dataset
                DataRow newRow = OutputDataSet.Tables["Category"].NewRow();
                newRow["ID"] = workRow["ID"].ToString();
                newRow["Type"] = workRow["Type"].ToString();
                newRow["DisplayName"] = workRow["DisplayName"];

                OutputDataSet.Tables["Category"].Rows.Add(newRow);
            }

            // Save the output dataSet
            OutputDataSet.WriteXml(_UserMapFileName, XmlWriteMode.WriteSchema);
        }

        /// <summary>
        /// Does nothing when the current user map already exists. Otherwise it checks older folders
        /// in a fixed order, MapFolder_4_1, then MapFolderPreInspire_4_1, then
        /// MapFolderPreInspire_3_0, and moves the first map found. Only when none exists is a fresh
        /// map built from the shipped one.
        /// </summary>
        private void CopyOldData()
        {
            string oldFile;

            // check the current map folder to see if the file is already there.

            if (!System.IO.File.Exists(_UserMapFileName))
            {
                // it's not, so check the 4.1 map folder.

                oldFile = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}{2}", MapFolder_4_1, Path.DirectorySeparatorChar, _MapLocalName);

                if (System.IO.File.Exists(oldFile))
                {
                    // it is, so copy it and move it.
                    System.IO.File.Copy(oldFile, _UserMapFileName);
                    System.IO.File.Delete(oldFile);

                    // copy media and info files to new location
                    CopyFilesToNewMapLocation(MapFolder_4_1, "*.md5");
                    CopyFilesToNewMapLocation(MapFolder_4_1, "*.wfm");
                }
                else
                {

                    // if it's not, check the 4.1 pre-inspire map folder.

                    oldFile = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}{2}", MapFolderPreInspire_4_1, Path.DirectorySeparatorChar, _MapLocalName);

                    if (System.IO.File.Exists(oldFile))
                    {
                        // it is, so copy it and move it.
                        System.IO.File.Copy(oldFile, _UserMapFileName);
                        System.IO.File.Delete(oldFile);

                        // copy media and info files to new location
                        CopyFilesToNewMapLocation(MapFolderPreInspire_4_1, "*.md5");
                        CopyFilesToNewMapLocation(MapFolderPreInspire_4_1, "*.wfm");
                    }
                    else
                    {
                        // if all else fails, check the 3.0 pre-inspire map folder.

                        oldFile = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}{2}", MapFolderPreInspire_3_0, Path.DirectorySeparatorChar, _MapLocalName);

                        if (System.IO.File.Exists(oldFile))
                        {
                            // it is, so copy it and move it.
                            System.IO.File.Copy(oldFile, _UserMapFileName);
                            System.IO.File.Delete(oldFile);

                            // copy media and info files to new location
                            CopyFilesToNewMapLocation(MapFolderPreInspire_3_0, "*.md5");
                            CopyFilesToNewMapLocation(MapFolderPreInspire_3_0, "*.wfm");
                        }
                        else
                        {
                            // create new empty map file if there isn't one.

                            // Create input dataSet
                            DataSet InputDataSet = new DataSet();
                            InputDataSet.ReadXml(_InspireMapFileName);

                            // Create output dataSet
                            DataSet OutputDataSet = new DataSet();
                            OutputDataSet.ReadXmlSchema(_InspireMapFileName);

                            foreach (DataRow workRow in InputDataSet.Tables["Category"].Rows)
                            {
                                // Add the category rows to the output dataset
                                DataRow newRow = OutputDataSet.Tables["Category"].NewRow();
                                newRow["ID"] = workRow["ID"].ToString();
                                newRow["Type"] = workRow["Type"].ToString();
                                newRow["DisplayName"] = workRow["DisplayName"];

                                OutputDataSet.Tables["Category"].Rows.Add(newRow);
                            }

                            // Save the output dataSet
                            OutputDataSet.WriteXml(_UserMapFileName, XmlWriteMode.WriteSchema);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copy files from one directory location to the new map directory if the do not already exist. Used mostly to move old sound items to new location.
        /// </summary>
        /// <param name="oldMapDirectory">Directory to copy the files from</param>
        /// <param name="searchPattern">File pattern to search for</param>
        private static void CopyFilesToNewMapLocation(string oldMapDirectory, string searchPattern)
        {
            // A missing folder is ignored, and files already present in the new folder are kept as
            // they are.
            if (Directory.Exists(oldMapDirectory))
            {
                string[] oldTrainingInfoFiles = Directory.GetFiles(oldMapDirectory, searchPattern);
                if (oldTrainingInfoFiles != null && oldTrainingInfoFiles.Length > 0)
                {
                    foreach(string oldTrainingInfoFilePath in oldTrainingInfoFiles)
                    {
                        string newFileLocation = Path.Combine(AudioFilesDataManager.MediaMapFolder, Path.GetFileName(oldTrainingInfoFilePath));
                        if (!File.Exists(newFileLocation))
                        {
                            File.Copy(oldTrainingInfoFilePath, newFileLocation);
                        }
                    }
                }
            }
        }

        private void CreateListAllCategory()
        {
            // Built in memory only and never written to the user map; the third argument is the
            // name of the ListAll enum member, passed as text.
            Category listAll = new Category("List All", "PFS", Enum.GetName(typeof(InspireStringEnums.InspireStringKeys), InspireStringEnums.InspireStringKeys.ListAll));

            foreach (AudioFile file in _AudioFiles)
            {
                listAll.AddAudioFile(file);
            }
            // Sorted by display name once every entry has been added.
            listAll.AudioFiles.Sort();
            _Categories.Add(listAll);
        }


        #endregion

        #region Public Properties

        public List<AudioFile> AudioFiles
        {
            get { return _AudioFiles; }
        }

        public List<Category> Categories
        {
            get { return _Categories; }
        }

        public AudioLocale Locale
        {
            get { return _Locale; }
        }
        #endregion

        #region PrivateMethods

        /// <summary>
        /// Drops every "PFS" row from the AudioFile table of the given map and writes the result
        /// back with its schema. It throws XmlException when that table is missing, which LoadData
        /// treats as a damaged map.
        /// </summary>
        private void RemoveInspireEntries(string filename)
        {
            // Create input dataSet
            DataSet inputDataSet = new DataSet();
            inputDataSet.ReadXml(filename);

            List<DataRow> removeFiles = new List<DataRow>();
            List<string> removeFileIDs = new List<string>();

            if (!inputDataSet.Tables.Contains("AudioFile"))
            {
                throw new XmlException("AudioFile table doesn't exist.");
            }

            foreach (DataRow file in inputDataSet.Tables["AudioFile"].Rows)
            {
                if (file["Type"].ToString() == "PFS")
                {
                    removeFiles.Add(file);
                }
                else
                {
                    removeFileIDs.Add(file["ID"].ToString());
                }
            }
            // Rows are collected first and removed afterwards so the Rows collection is not
            // changed while it is being enumerated.
            foreach (DataRow remove in removeFiles)
            {
                inputDataSet.Tables["AudioFile"].Rows.Remove(remove);
            }

            // If writing is denied, the exception is swallowed and the map on disk keeps its "PFS"
            // rows; loading continues either way.
            try
            {
                inputDataSet.WriteXml(filename, XmlWriteMode.WriteSchema);
            }
            catch (UnauthorizedAccessException)
            {
                // this happens quite a bit.  ASSUME IT HAS BEEN HANDLED.
            }
        }

        /// <summary>
        /// Reads one map into the shared lists and returns the DataSet. For the shipped map it also
        /// sets _Locale from the AudioLocale row whose ID is "Default". It falls back to "en" for
        /// both locales when the table or row is absent, and if several rows match, the last one
        /// wins.
        /// </summary>
        private DataSet LoadData(string fileName, bool isCustomData)
        {
            DataSet data = new DataSet();
            data.ReadXml(fileName);

            if (!isCustomData)
            {
                string hlsLocale = "en";
                string mediaLocale = "en";
                string localeID = "Default";

                System.Data.DataTable locales = data.Tables["AudioLocale"];

                if (locales != null)
                {
                    foreach (System.Data.DataRow locale in locales.Rows)
                    {
                        if (locale["ID"].ToString() == localeID)
                        {
                            hlsLocale = (locale["HLSLocale"].ToString());
                            mediaLocale = (locale["MediaPlayerLocale"].ToString());
                        }
                    }
                }
                _Locale = new AudioLocale(localeID, hlsLocale, mediaLocale);
            }

            // Entries with ID "SoundPointStimulus" and IDs already loaded are skipped. A custom
            // entry is kept only when its file exists on disk, while a "PFS" entry needs no such
            // check.
            foreach (DataRow file in data.Tables["AudioFile"].Rows)
            {
                AudioFile audio = new AudioFile(file["ID"].ToString(),
                                                file["Type"].ToString(),
                                                file["DisplayName"].ToString(),
                                                file["AudioPath"].ToString(),
                                                file["DefaultVolume"].ToString(),
                                                false);

                // AudioFile does not implement equality, so files are matched by ID
                if (!audio.ID.Equals("SoundPointStimulus") && !_AudioFiles.Exists(a => a.ID == audio.ID))
                {
                    if (!audio.IsCustomAudioFile || (audio.IsCustomAudioFile && System.IO.File.Exists(audio.AudioFilePath)))
                    {
                        _AudioFiles.Add(audio);
                    }
                }
            }

            // Requires a Category table; categories with ID "SoundPoint" are skipped.
            foreach (DataRow categoryRow in data.Tables["Category"].Rows)
            {
                Category cat = new Category(categoryRow["ID"].ToString(),
                                            categoryRow["Type"].ToString(),
                                            categoryRow["DisplayName"].ToString());

                if (!cat.ID.Equals("SoundPoint"))
                {
                    // add cat to list of categories and find files associated with this category

                    DataRow[] mappedFiles = categoryRow.GetChildRows("Category_MappedFile");

                    for (int i = 0; i < mappedFiles.Length; i++)
                    {
                        DataRow childRow = mappedFiles[i];

                        // Mapped IDs that match no loaded entry, such as custom files missing from
                        // disk, are dropped without notice.
                        AudioFile audiofile = _AudioFiles.FirstOrDefault(f => f.ID == childRow["ID"].ToString());
                        if (audiofile != null)
                            cat.AddAudioFile(audiofile);
                    }

                    // A category ID seen in both maps becomes one category: the user map's mapped
                    // entries are added to the category loaded first.
                    if (_Categories.Exists(c => c.ID == cat.ID))  // ..but if it already exists, add the files to the category not add the category
                    {
                        foreach (AudioFile file in cat.AudioFiles)
                        {
                            _Categories.First(c => c.ID == cat.ID).AddAudioFile(file);
                        }

                    }
                    else
                    {
                        _Categories.Add(cat);
                    }
                }
            }

            return data;
        }

        #region Add/Remove/Delete in User Data
        /// <summary>
        /// Called from the constructor so the folder exists before any map is copied or written
        /// there.
        /// </summary>
        private static void CreateInspireLocalApplicationDataDirectory()
        {
            if (!Directory.Exists(MediaMapFolder))
            {
                Directory.CreateDirectory(MediaMapFolder);
            }
        }
        #endregion

        #endregion

        #region Public methods
        /// <summary>
        /// Adds the category to the list first, because AddAudioFileToCategory looks it up there by
        /// ID, then adds its row and maps each of its entries. The ToList snapshot is needed
        /// because that call adds to the same category while the loop runs.
        /// </summary>
        public void AddCategory(Category cat)
        {
            _Categories.Add(cat);

            DataRow catRow = _UserData.Tables["Category"].NewRow();
            catRow["ID"] = cat.ID;
            catRow["Type"] = cat.Type;
            catRow["DisplayName"] = cat.DisplayName;
            _UserData.Tables["Category"].Rows.Add(catRow);

            foreach (AudioFile file in cat.AudioFiles.ToList())
            {
                AddAudioFileToCategory(file, cat);
            }
        }

        public void RemoveCategory(Category cat)
        {
            // The index counts deleted rows as well, so it matches the position in Rows on which
            // Delete is called.
            int index = -1;
            int i = 0;

            foreach (DataRow rw in _UserData.Tables["Category"].Rows)
            {
                if (rw.RowState != DataRowState.Deleted && rw["ID"].ToString() == cat.ID)
                {
                    index = i;
                    break;
                }
                i++;
            }

            if (index != -1)
                _UserData.Tables["Category"].Rows[index].Delete();

            //Remove in the real Categories List
            if (_Categories.Contains(cat))
            {
                // Matched by reference here, but by ID in the DataSet above.
                _Categories.Remove(cat);
            }
        }

        /// <summary>
        /// Only custom entries get an AudioFile row in the user map, added once per ID; "PFS"
        /// entries come from the shipped map. The mapping is written only when the category has a
        /// live row in the user map; otherwise nothing else changes. When it does, an in-memory
        /// category with that ID must exist, or First throws InvalidOperationException.
        /// </summary>
        public void AddAudioFileToCategory(AudioFile audioFile, Category category)
        {
            if (audioFile.IsCustomAudioFile)
            {
                bool isExist = false;

                foreach (DataRow rw in _UserData.Tables["AudioFile"].Rows)
                {
                    if (rw.RowState != DataRowState.Deleted && rw["ID"].ToString() == audioFile.ID)
                    {
                        isExist = true;
                        break;
                    }
                }

                if (!isExist)
                {
                    DataRow fileRow = _UserData.Tables["AudioFile"].NewRow();
                    fileRow["ID"] = audioFile.ID;
                    fileRow["Type"] = audioFile.Type;
                    fileRow["DisplayName"] = audioFile.DisplayName;
                    fileRow["AudioPath"] = audioFile.AudioFilePath;
                    fileRow["DefaultVolume"] = audioFile.DefaultVolume;
                    _UserData.Tables["AudioFile"].Rows.Add(fileRow);
                }
            }

            DataRow catRow = null;

            foreach (DataRow rw in _UserData.Tables["Category"].Rows)
            {
                if (rw.RowState != DataRowState.Deleted && rw["ID"].ToString() == category.ID)
                {
                    catRow = rw;
                    break;
                }
            }

            if (catRow != null)
            {
                _Categories.First(c => c.ID == category.ID).AddAudioFile(audioFile);

                DataRow newMappedFile = _UserData.Tables["MappedFile"].NewRow();
                newMappedFile["ID"] = audioFile.ID;
                // Links the row through the Category_MappedFile relation, the same relation
                // LoadData reads with GetChildRows.
                newMappedFile.SetParentRow(catRow);

                _UserData.Tables["MappedFile"].Rows.Add(newMappedFile);
            }
        }

        /// <summary>
        /// Marks only the user map's AudioFile row as deleted; the shared list, the categories and
        /// any MappedFile rows for that ID are left as they are. Nothing happens for an ID with no
        /// row, which includes every "PFS" entry.
        /// </summary>
        public void DeleteAudioFile(AudioFile audio)
        {
            int index = -1;
            int i = 0;

            foreach (DataRow rw in _UserData.Tables["AudioFile"].Rows)
            {
                if (rw.RowState != DataRowState.Deleted && rw["ID"].ToString() == audio.ID)
                {
                    index = i;
                    break;
                }
                i++;
            }

            if (index != -1)
                _UserData.Tables["AudioFile"].Rows[index].Delete();
        }

        /// <summary>
        /// Marks the first live mapping whose ID and parent category ID both match; the in-memory
        /// category is not changed.
        /// </summary>
        public void RemoveAudioFileFromCategory(AudioFile file, Category category)
        {
            int index = -1;
            int i = 0;

            foreach (DataRow rw in _UserData.Tables["MappedFile"].Rows)
            {
                if (rw.RowState != DataRowState.Deleted && rw["ID"].ToString() == file.ID &&
                    rw.GetParentRow("Category_MappedFile")["ID"].ToString() == category.ID)
                {
                    index = i;
                    break;
                }
                i++;
            }

            if (index != -1)
                _UserData.Tables["MappedFile"].Rows[index].Delete();
        }

        /// <summary>
        /// Only entries with a live user map row are updated, so "PFS" entries are ignored. The
        /// matching shared instance takes all of the passed values, while the row keeps its ID and
        /// Type and takes the name, path and volume.
        /// </summary>
        public void UpdateAudioFile(AudioFile audioFile)
        {
            DataRow fileRow = null;

            foreach (DataRow rw in _UserData.Tables["AudioFile"].Rows)
            {
                if (rw.RowState != DataRowState.Deleted && rw["ID"].ToString() == audioFile.ID)
                {
                    fileRow = rw;
                    break;
                }
            }

            if (fileRow != null)
            {
                AudioFile a = _AudioFiles.FirstOrDefault(f => f.ID == audioFile.ID);
                if (a != null)
                    a.Update(audioFile.ID, audioFile.Type, audioFile.DisplayName, audioFile.AudioFilePath, audioFile.DefaultVolume, audioFile.IsCopy);

                fileRow["DisplayName"] = audioFile.DisplayName;
                fileRow["AudioPath"] = audioFile.AudioFilePath;
                fileRow["DefaultVolume"] = audioFile.DefaultVolume;
            }
        }

        public void Save()
        {
            // Writing the schema inline keeps the tables and the Category_MappedFile relation that
            // the next ReadXml needs; rows marked deleted are not written.
            _UserData.WriteXml(_UserMapFileName, XmlWriteMode.WriteSchema);
        }

        public static string MediaMapFolder
        {
            get
            {
                // The media map files are kept in the local application data folder.
                return Path.Combine(AppSettings.LocalApplicationDataDirectory, "MediaPlayer_Final");
            }
        }

        public static string MapFolder_4_1
        {
            get
            {
                return Path.Combine(AppSettings.LocalApplicationDataDirectory, "MediaPlayer_4_1");
            }
        }

        public static string MapFolderPreInspire_4_1
        {
            get
            {
                return Path.Combine(AppSettings.LocalApplicationDataDirectory, "MediaPlayer");
            }
        }

        public static string MapFolderPreInspire_3_0
        {
            get
            {
                // The oldest location is the application data folder itself, with no subfolder.
                return AppSettings.LocalApplicationDataDirectory;
            }
        }
        #endregion
    }
}
