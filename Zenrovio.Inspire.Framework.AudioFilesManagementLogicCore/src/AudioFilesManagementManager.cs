/*
 * Keeps one shared, sorted, in-memory set of audio categories built from an AudioFilesDataManager,
 * and tracks a selected category and a list of selected audio files that the update and remove
 * operations act on. Each edit changes the in-memory Categories first, passes the same change to
 * the data manager, and then raises CategoryDataChanged; Save only passes the call on to the data
 * manager. The Instance getter runs Initialize on first use, and every other member relies on the
 * data manager and collection that Initialize creates. Listeners attach through weak multicast
 * delegates, and each event is skipped while its delegate field is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Framework;
using Zenrovio.Inspire.Framework.SoundEnvironments.FMOD;

namespace Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore
{
    #region AudioFilesManagementManager

    /// <summary>
    /// Provides the interface for Audio File Management
    /// </summary>
    public class AudioFilesManagementManager
	{
		#region "Constants"

        /// <summary>
        /// Category ID of the catch-all category. AllAudioFiles, AddAudioFileToSelectedCategory and
        /// FillCategoriesAndAudioMedia look it up by this key, and the keyed lookup throws
        /// KeyNotFoundException when no category has it. Category.CompareTo sorts it ahead of all
        /// others.
        /// </summary>
        public const String AUDIO_FILES_MGMT_LIST_ALL = "List All";
        public const String AUDIO_FILES_MGMT_SOUNDVIEW = "SoundView";
        public const String AUDIO_FILES_MGMT_CALIBRATION_AUIDIO_FILE = "ISTSCalibration";
        /// <summary>
        /// Compared with Category.Type: a category whose Type equals this value is not custom, and
        /// only such categories have their display name passed through UITranslator.
        /// </summary>
        public const String AUDIO_FILES_MGMT_PFS = "PFS";
        private const String AUDIO_FILES_MGMT_ID = "ID";
        private const String AUDIO_FILES_MGMT_TYPE = "Type";
        private const String AUDIO_FILES_MGMT_DISPLAY_NAME = "DisplayName";
        private const String AUDIO_FILES_MGMT_AUDIO_PATH = "AudioPath";
        private const String AUDIO_FILES_MGMT_IMAGE_PATH = "ImagePath";
        private const String AUDIO_FILES_MGMT_CATEGORIES_CATEGORY = "Categories_Category";
        private const String AUDIO_FILES_MGMT_CATEGORY_MAPPEDFILE = "Category_MappedFile";
        public const String AUDIO_FILES_MGMT_SOUNDPOINT = "SoundPoint";

		#endregion

        #region "Events"

        /// <summary>
        /// Backing store for SelectedCategoryChanged; the accessors pass it by ref so the helper
        /// can replace the field itself, and OnSelectedCategoryChanged raises nothing while it is
        /// null.
        /// </summary>
        private WeakMulticastDelegate<SelectedCategoryChangedEventHandler> _SelectedCategoryChanged;
        [WeakEvent("_SelectedCategoryChanged")]
        public event SelectedCategoryChangedEventHandler SelectedCategoryChanged
        {
            add
            {
                WeakMulticastDelegate<SelectedCategoryChangedEventHandler>.Add(ref _SelectedCategoryChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<SelectedCategoryChangedEventHandler>.Remove(ref _SelectedCategoryChanged, value);
            }
        }


        private WeakMulticastDelegate<SelectedAudioFileChangedEventHandler> _SelectedAudioFileChanged;
        [WeakEvent("_SelectedAudioFileChanged")]
        public event SelectedAudioFileChangedEventHandler SelectedAudioFileChanged
        {
            add
            {
                WeakMulticastDelegate<SelectedAudioFileChangedEventHandler>.Add(ref _SelectedAudioFileChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<SelectedAudioFileChangedEventHandler>.Remove(ref _SelectedAudioFileChanged, value);
            }
        }

        private WeakMulticastDelegate<CategoryDataChangedEventHandler> _CategoryDataChanged;
        [WeakEvent("_CategoryDataChanged")]
        public event CategoryDataChangedEventHandler CategoryDataChanged
        {
            add
            {
                WeakMulticastDelegate<CategoryDataChangedEventHandler>.Add(ref _CategoryDataChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<CategoryDataChangedEventHandler>.Remove(ref _CategoryDataChanged, value);
            }
        }

        private WeakMulticastDelegate<CategoryListChangedEventHandler> _CategoryListChanged;
        [WeakEvent("_CategoryListChanged")]
        public event CategoryListChangedEventHandler CategoryListChanged
        {
            add
            {
                WeakMulticastDelegate<CategoryListChangedEventHandler>.Add(ref _CategoryListChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<CategoryListChangedEventHandler>.Remove(ref _CategoryListChanged, value);
            }
        }

        #endregion

        #region "Properties and fields"

        private static AudioFilesManagementManager _Instance;

        public static AudioFilesManagementManager Instance
        {
            get 
            {
                // Only one instance should be created.
                if (_Instance == null)
                {
                    _Instance = new AudioFilesManagementManager();
                    // Initialize runs before the instance is returned, so the first caller already
                    // gets loaded categories and a default audio locale that has been set.
                    _Instance.Initialize();
                }
                return _Instance;
            }
        }

        private AudioFilesDataManager _DataManager;
        /// <summary>
        /// Set by UpdateSelectedCategory while it swaps categories, so the SelectedCategory setter
        /// stores the value without raising SelectedCategoryChanged.
        /// </summary>
        private Boolean _SuppressSelectedCategoryChanged = false;

        public void Initialize()
        {
            // Each call builds a new data manager and a new Categories collection; the selection
            // fields are not reset here.
            _DataManager = new AudioFilesDataManager();
            _DataManager.LoadData(); 
            _Categories = new Categories();

            foreach (Category c in _DataManager.Categories)
            {
                // Each category's files are sorted before the category joins the collection.
                c.AudioFiles.Sort();
                _Categories.Add(c);
            }
            // The default comparison puts the 'List All' category first and orders the rest by
            // display name, ignoring case under the invariant culture; display names 'Zoo' and
            // 'alpha' end up as List All, alpha, Zoo.
            _Categories.Sort();

            // Must follow LoadData, because CurrentAudioLocale reads the locale from the data
            // manager.
            LoadCurrentAudioLocale();
        }

        private void LoadCurrentAudioLocale()
        {
            SoundEnvironmentManagerBase.Instance.SetDefaultAudioLocale(CurrentAudioLocale);
        }

        private Category _SelectedCategory;
        private Categories _Categories;
        /// <summary>
        /// Backing field of SelectedAudioFiles; assigning it directly does not raise
        /// SelectedAudioFileChanged.
        /// </summary>
        public List<AudioFile> _SelectedAudioFiles;

        public AudioLocale CurrentAudioLocale
        {
            get
            {
                // Reads through to the data manager, so this throws NullReferenceException until
                // Initialize has run.
                return _DataManager.Locale;
            }
        }

        public String MediaMapFolder
        {
            get
            {
                return AudioFilesDataManager.MediaMapFolder;
            }
        }

        /// <summary>
        /// Gets or sets the currently selected category.
        /// </summary>
        /// <value>
        /// The selected category.
        /// </value>
        public Category SelectedCategory
        {
            get
            {
                return _SelectedCategory;
            }
            set
            {
                _SelectedCategory = value;
                // The value is stored even while suppressed; otherwise the event fires on every
                // assignment, including the same category or null.
                if (!_SuppressSelectedCategoryChanged)
                {
                    OnSelectedCategoryChanged();
                }
            }
        }

        /// <summary>
        /// Only FillCategoriesAndAudioMedia assigns this field.
        /// </summary>
        private Category _ListAllCategory;
        /// <summary>
        /// Gets all of the available categories.
        /// </summary>
        public Categories AllCategories
        {
            get
            {
                return _Categories;
            }
        }
        /// <summary>
        /// Adds a new category.
        /// </summary>
        /// <param name="category"></param>
        public void AddCategory(Category category)
        {
            if (category == null)
            {
                throw new ArgumentNullException("category");
            }
            // Contains compares with Category.Equals, which matches on ID and on the audio files;
            // a match throws before anything changes.
            if (_Categories.Contains(category))
            {
                throw new Exception("Duplicate category");
            }

            // A category whose display name is empty is dropped silently, with no add, no data
            // manager call and no event.
            if (!category.IsValid)
            {
                return;
            }

            _Categories.Add(category);
            // Sorting again after each add keeps 'List All' first and the rest in display-name
            // order.
            _Categories.Sort();
            _DataManager.AddCategory(category);

            OnCategoryDataChanged();
        }

        /// <summary>
        /// Raises the <see cref="E:SelectedCategoryChanged" /> event.
        /// </summary>
        private void OnSelectedCategoryChanged()
        {
            if (_SelectedCategoryChanged != null)
            {
                _SelectedCategoryChanged.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:CategoryDataChanged" /> event.
        /// </summary>
        private void OnCategoryDataChanged()
        {
            if (_CategoryDataChanged != null)
            {
                _CategoryDataChanged.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Updates the selected category.
        /// </summary>
        /// <param name="category">The category.</param>
        public void UpdateSelectedCategory(Category category)
        {
            // Store the selected category before browsing
            if (_SelectedCategory == null)
            {
                throw new NullReferenceException("Selected category is null.");
            }

            // The position of the current selection, found through Category.Equals, is reused so
            // the replacement takes its slot; the collection is not sorted again afterward, so a
            // renamed category stays where the old one was.
            Int32 i = _Categories.IndexOf(SelectedCategory);
            if (i == -1)
            {
                throw new IndexOutOfRangeException();
            }

            // While the flag is set, the assignment below changes the selection silently, leaving
            // CategoryDataChanged as the only event this method raises.
            _SuppressSelectedCategoryChanged = true;

            // The data manager drops the old category before the new one is added; both calls read
            // SelectedCategory, which is the old value here and the new value after the
            // assignment.
            _DataManager.RemoveCategory(SelectedCategory);
            // The keyed-collection setter also updates its ID lookup, so the replacement may carry
            // a different ID, and Categories raises a Reset CollectionChanged.
            _Categories[i] = category;
            SelectedCategory = category;
            _DataManager.AddCategory(SelectedCategory);
            _SuppressSelectedCategoryChanged = false;
            OnCategoryDataChanged();
        }

        /// <summary>
        /// Gets or sets the selected audio files.
        /// </summary>
        public List<AudioFile> SelectedAudioFiles
        {
            get
            {
                return _SelectedAudioFiles;
            }
            set
            {
                // SelectedAudioFileChanged fires on every assignment, including null or an empty
                // list.
                _SelectedAudioFiles = value;
                if (_SelectedAudioFileChanged != null)
                {
                    _SelectedAudioFileChanged.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the available audio files.
        /// </summary>
        /// <returns></returns>
        public AudioFiles AllAudioFiles
        {
            get
            {
                // Returns the files of the category keyed 'List All'; throws KeyNotFoundException
                // if that category is absent.
                return _Categories[AUDIO_FILES_MGMT_LIST_ALL].AudioFiles;
            }
        }

        /// <summary>
        /// Adds an audio file to the selected category.
        /// </summary>
        public void AddAudioFileToSelectedCategory(AudioFile audioFile)
        {
            if (_SelectedCategory == null)
            {
                throw new NullReferenceException("Selected category is null.");
            }
            // A file the selected category already holds is ignored, with no data manager call and
            // no event.
            if (!_SelectedCategory.AudioFiles.Contains(audioFile))
            {
                _SelectedCategory.AudioFiles.Add(audioFile);
                _SelectedCategory.AudioFiles.Sort();
                // Only the selected category's membership goes to the data manager; the 'List All'
                // copy below is made in memory only.
                _DataManager.AddAudioFileToCategory(audioFile, _SelectedCategory);
                // Force the All category to reflect the audio file being added to the selected category
                if(!_Categories[AUDIO_FILES_MGMT_LIST_ALL].AudioFiles.Contains(audioFile))
                {
                    // This add has its own Contains check; when 'List All' is itself the selected
                    // category the file was just added above, so it is not added twice.
                    _Categories[AUDIO_FILES_MGMT_LIST_ALL].AudioFiles.Add(audioFile);
                    _Categories[AUDIO_FILES_MGMT_LIST_ALL].AudioFiles.Sort();
                }
        
                OnCategoryDataChanged();
            }
        }

        /// <summary>
        /// The same add for an explicit category, independent of the selection; unlike the
        /// one-argument overload it does not copy the file into 'List All'.
        /// </summary>
        public void AddAudioFileToSelectedCategory(AudioFile audioFile, Category category)
        {
            if (category == null)
            {
                throw new ArgumentNullException("Category is null.");
            }
            if (audioFile == null)
            {
                throw new ArgumentNullException("Audio File is null.");
            }

            if (!category.AudioFiles.Contains(audioFile))
            {
                category.AudioFiles.Add(audioFile);
                category.AudioFiles.Sort();
                _DataManager.AddAudioFileToCategory(audioFile, category);
                OnCategoryDataChanged();
            }
        }

        /// <summary>
        /// Updates the selected audio file.
        /// </summary>
        public void UpdateSelectedAudioFile(AudioFile audioFile)
        {
            if (_SelectedCategory == null)
            {
                throw new NullReferenceException("Selected category is null.");
            }

            // Only the first selected file is replaced, even when several are selected.
            if(_SelectedAudioFiles == null || _SelectedAudioFiles.Count == 0)
            {
                throw new NullReferenceException("Selected audio file is null.");
            }

            foreach(Category category in _Categories)
            {
                // Every category holding the old file gets the new one at the same index and is
                // sorted again; a file in 'List All' and two other categories means three
                // replacements and three UpdateAudioFile calls with the same file.
                if(category.AudioFiles.Contains(_SelectedAudioFiles[0]))
                {
                    var index = category.AudioFiles.IndexOf(_SelectedAudioFiles[0]);
                    category.AudioFiles[index] = audioFile;
                    category.AudioFiles.Sort();
                    _DataManager.UpdateAudioFile(audioFile);
                }
            }

            OnCategoryDataChanged();
        }

        /// <summary>
        /// Reloads the categories and audio media from the data manager
        /// and selects the "List All" category.
        /// 
        /// A single audio file can exist in multiple Categories.
        /// </summary>
        public void FillCategoriesAndAudioMedia()
        {
            // make sure categories were loaded.
            if (_DataManager.Categories == null || _DataManager.Categories.Count == 0)
            {
                // With nothing loaded the method returns early, leaving the current collection and
                // selection untouched and raising no event.
                return;
            }

            // make sure the categories collection is empty.
            _Categories.Clear();
            // Clear raises Reset on the old collection, which the new instance then replaces, so
            // handlers attached to the old collection's CollectionChanged see no later changes.
            _Categories = new Categories();

            // load and organize the categories and audio files

            foreach (Category category in _DataManager.Categories)
            {
                // Unlike Initialize, each category's audio files are kept in their loaded order,
                // without sorting.
                _Categories.Add(category);
            }

            // Throws KeyNotFoundException if the loaded data has no 'List All' category.
            _ListAllCategory = _Categories[AUDIO_FILES_MGMT_LIST_ALL];
            _Categories.Sort();

            // Create a refresh event for Categories.
            SelectedCategory = _ListAllCategory;

            // CategoryListChanged follows the SelectedCategoryChanged raised by the assignment
            // above.
            if (_CategoryListChanged != null)
            {
                _CategoryListChanged.Invoke(this, EventArgs.Empty);
            }
        }

        public void RemoveSelectedCategory()
        {
            if (_SelectedCategory == null)
            {
                throw new NullReferenceException("Selected category is null.");
            }
            // Found through Category.Equals; a selection missing from the collection throws before
            // the data manager is touched.
            var index = _Categories.IndexOf(_SelectedCategory);
            
            if(index < 0)
            {
                throw new ArgumentOutOfRangeException("Could not remove the selected category.");
            }

            _DataManager.RemoveCategory(_SelectedCategory);

            _Categories.RemoveAt(index);
            var count = _Categories.Count;
            if (count == 0)
            {
                // With no categories left the selection becomes null, which still raises
                // SelectedCategoryChanged before CategoryDataChanged.
                SelectedCategory = null;
            }
            else
            {
                // The next selection is the category that moved into the freed slot, or the new
                // last one: removing index 3 of 4 leaves 3 and selects index 2, while removing
                // index 1 selects the former index 2.
                if (index >= count)
                {
                    index = (count - 1);
                }
                SelectedCategory = _Categories[index];
            }

            OnCategoryDataChanged();
        }

        /// <summary>
        /// Removes the selected audio file
        /// </summary>
        public void RemoveSelectedAudioFileFromSelectedCategory()
        {
            if (_SelectedCategory == null)
            {
                throw new NullReferenceException("Selected category is null.");
            }

            if (_SelectedAudioFiles == null || _SelectedAudioFiles.Count == 0)
            {
                throw new NullReferenceException("Selected audio file is null.");
            }

            // With 'List All' selected, the files are removed from every category, 'List All'
            // included, and then deleted through the data manager; otherwise they leave only the
            // selected category and stay in 'List All'.
            if (_SelectedCategory.ID == AUDIO_FILES_MGMT_LIST_ALL)
            {
                foreach(var category in _Categories)
                {
                    foreach(var audioFile in SelectedAudioFiles)
                    {
                        // The Contains check limits RemoveAudioFileFromCategory calls to
                        // categories that held the file; each category is sorted again even when
                        // nothing was removed from it.
                        if (category.AudioFiles.Contains(audioFile))
                        {
                            category.AudioFiles.Remove(audioFile);
                            _DataManager.RemoveAudioFileFromCategory(audioFile, category);
                        }
                    }
                    category.AudioFiles.Sort();
                }
                foreach(var audioFile in SelectedAudioFiles)
                {
                    _DataManager.DeleteAudioFile(audioFile);
                }
            }
            else
            {
                // Here the data manager is told of each removal without first checking that the
                // category held the file.
                foreach (var audioFile in SelectedAudioFiles)
                {
                    _SelectedCategory.AudioFiles.Remove(audioFile);
                    _DataManager.RemoveAudioFileFromCategory(audioFile, _SelectedCategory);
                }
                _SelectedCategory.AudioFiles.Sort();
            }

            OnCategoryDataChanged();
        }

        /// <summary>
        /// Saves categories and audio files to data source.
        /// </summary>
        public void Save()
        {
            // CategoryDataChanged is raised once the data manager's Save returns.
            _DataManager.Save();
            OnCategoryDataChanged();
        }

        #endregion

        #region "Delegates and Events"

        /// <summary>
        /// Represents the method that will handle the <see cref="E:CategoryDataChanged"/> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="T:System.EventArgs"/> that contains the event data.</param>
        public delegate void CategoryDataChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Occurs whenever the category list changes.
        /// </summary>
        public delegate void CategoryListChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Occurs whenever the selected audio file changes.
        /// </summary>
        public delegate void SelectedAudioFileChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Occurs when the selected category changes.
        /// </summary>
        public delegate void SelectedCategoryChangedEventHandler(object sender, EventArgs e);
        #endregion
    }
    #endregion
}
