/*
 * Backs the audio file management tab: it lists the manager's categories, exposes the files of the
 * selected category and decides whether the current file selection may be edited or deleted.
 * Shared state lives in the AudioFilesManagementManager singleton, which tracks the selected
 * category and files. This class keeps only a deferred view of the list's selection, handed in by
 * the view. Each of the six commands opens a modal add or edit dialog, or asks for confirmation
 * before removing. It then rebuilds the category list where needed and raises a change for every
 * property so all bindings refresh.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.WPF;      
using Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore;

namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    using ICommand = System.Windows.Input.ICommand;
    /// <summary>
    /// Represents the View Model for the Audio Files Tab on User Preferences
    /// <para>inherits from <see cref="TabViewModelBase"/></para>
    /// </summary>
    public class AudioFilesTabViewModel : TabViewModelBase
    {
        private MediaPlayerUserPreferencesFacade _audioFileManagementFacade;
        private AudioFilesManagementManager _audioFilesManagementManager;
        /// <summary>
        /// Deferred sequence over the view's live SelectedItems list, so each enumeration reflects
        /// the selection at that moment; null until the first selection change.
        /// </summary>
        private IEnumerable<AudioFile> _selectedAudioFiles;
        public Categories _allCategories;

        public ICommand AddCategoryCommand { get; private set; }
        public ICommand EditCategoryCommand { get; private set; }
        public ICommand DeleteCategoryCommand { get; private set; }

        public ICommand AddAudioFileCommand { get; private set; }
        public ICommand EditAudioFileCommand { get; private set; }
        public ICommand DeleteAudioFileCommand { get; private set; }



        /// <summary>
        /// Initializes a new <see cref="AudioFilesTabViewModel"/>.
        /// </summary>
        public AudioFilesTabViewModel( UserPreferencesViewModel parent )
            : base( parent )
        {    
            _audioFileManagementFacade = new MediaPlayerUserPreferencesFacade();
            _audioFilesManagementManager = AudioFilesManagementManager.Instance;   

            // Starts on the first category, which assumes the manager holds at least one.
            _audioFilesManagementManager.SelectedCategory = _audioFilesManagementManager.AllCategories[0];

            // Assigned through the property so its change notice is raised.
            AllCategories = _audioFilesManagementManager.AllCategories;


            // commands for handling AudioFileCategories
            AddCategoryCommand = new DelegateCommand(ExecuteAddCategory);
            EditCategoryCommand = new DelegateCommand(ExecuteEditCategory);
            DeleteCategoryCommand = new DelegateCommand(ExecuteDeleteCategory);

            // commands for handling AudioFile Entrys
            AddAudioFileCommand = new DelegateCommand(ExecuteAddAudioFile);
            EditAudioFileCommand = new DelegateCommand(ExecuteEditAudioFile);
            DeleteAudioFileCommand = new DelegateCommand(ExecuteDeleteAudioFile);
        }

        public void Initialize( )
        {

        }

        public override void RestoreToDefaults( )
        {
            Initialize( );
        }

        public override bool ApplyChanges( )
        {
            return true;
        }

        internal void RefreshAudioFiles( )
        {
            // Null as the property name tells WPF that all properties changed, so every binding,
            // including the file list and the edit and delete flags, is read again.
            OnPropertyChanged( null );
        }

        internal void SetSelectedAudioFiles( System.Collections.IList audioFiles )
        {
            // Cast is deferred, so nothing is copied here; the properties below enumerate the live
            // list each time they are read.
            _selectedAudioFiles = audioFiles.Cast< AudioFile >( );
            OnPropertyChanged( null );
        }

        public override string DisplayName
        {
            get { return UITranslator.GetString(InspireStringEnums.InspireStringKeys.USERPREF_FILE_MGMT_AUDIO_FILE_MANAGEMENT_LABEL); }
        }

        public override UserPreferenceTab UserPreferenceType
        {
            get { return UserPreferenceTab.AudioFileManagement; }
        }

        public Categories AllCategories
        {
            get { return _allCategories; }  
            set
            {
                _allCategories = value;
                RaisePropertyChanged(() => this.AllCategories);
            } 
        }


        public AudioFilesManagementManager AudioFilesManagementManager
        {
            // Returns the same singleton held in the field, exposed here for bindings.
            get { return AudioFilesManagementManager.Instance; }
        }

        public bool CanEditAudioFileSelection
        {
            get
            {
                // True only when exactly one file is selected and it is custom; none, several or a
                // built-in file disable editing.
                return _selectedAudioFiles != null
                    && _selectedAudioFiles.Count() == 1
                    && _selectedAudioFiles.First().IsCustomAudioFile;
            }
        }

        public bool CanDeleteAudioFileSelection
        {
            get 
            {
                if (_selectedAudioFiles != null && _selectedAudioFiles.Count() > 0)
                {
                    // Allowed when every selected file is custom or a copy, or when the selected
                    // category is itself custom. Example: one custom file plus one built-in
                    // non-copy file is refused in a built-in category but allowed in a custom one.
                    return !_selectedAudioFiles.Any(a => !a.IsCustomAudioFile && !a.IsCopy)
                           || AudioFilesManagementManager.Instance.SelectedCategory.IsCustomCategory;
                }
                // An empty or unset selection never allows deleting.
                return false;
            }
        }

        /// <summary>
        /// Add new category event handler
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecuteAddCategory(object parameter)
        {
            var window = new AddEditAudioFileMgmtDialog(AudioFilesDialogType.AddCategoryDialog);
            // ShowDialog blocks until the dialog closes, so the refresh below sees whatever the
            // dialog saved.
            window.ShowDialog();

            // refresh the drop down list
            UpdateAllCategories();

            OnPropertyChanged(null);
        }

        internal void UpdateAllCategories()
        {
          // storing the selected category, since we cannot access it after reinitializing the list from the file system
          // without reinitializing, we cannot show our newly added category
          var insertedCategory = _audioFilesManagementManager.SelectedCategory;

          // A new collection object is assigned rather than the manager's own, so the setter
          // raises a change carrying a fresh reference and the drop-down rebuilds.
          var newCategoryItems = new Categories();
          foreach (var category in _audioFilesManagementManager.AllCategories)
          {
            newCategoryItems.Add(category);
          }
          AllCategories = newCategoryItems;

          // Restored last, after the rebinding, so the category saved above stays the selected
          // one.
          _audioFilesManagementManager.SelectedCategory = insertedCategory;
        }

        /// <summary>
        /// Edit category event handler
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecuteEditCategory(object parameter)
        {
            var window = new AddEditAudioFileMgmtDialog(AudioFilesDialogType.EditCategoryDialog);
            window.ShowDialog();

            // update the drop down list
            UpdateAllCategories();

            OnPropertyChanged(null);
        }

        /// <summary>
        /// Delete category event handler
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecuteDeleteCategory(object parameter)
        {
            var result = SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.MSG_DELETE_CATEGORY),
                                                        string.Empty,
                                                        System.Windows.Forms.MessageBoxButtons.YesNo,
                                                        CustomMessageBoxIcon.Question);
            if (CustomMessageBoxResult.Yes == result)
            {
               _audioFilesManagementManager.RemoveSelectedCategory();
            }

            // Runs whether or not the user confirmed, so even a declined delete refreshes the
            // list.
            UpdateAllCategories();
            OnPropertyChanged(null);
        }

        #region helpers




        /// <summary>
        /// Add an Audio File Entry event handler
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecuteAddAudioFile(object parameter)
        {
            var window = new AddEditAudioFileMgmtDialog(AudioFilesDialogType.AddAudioFileDialog);
            window.ShowDialog();

            OnPropertyChanged(null);
        }

        /// <summary>
        /// Edit an Audio File Entry event handler
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecuteEditAudioFile(object parameter)
        {
            var window = new AddEditAudioFileMgmtDialog(AudioFilesDialogType.EditAudioFileDialog);
            window.ShowDialog();

            OnPropertyChanged(null);
        }

        /// <summary>
        /// Delete an Audio File Entry event handler
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecuteDeleteAudioFile(object parameter)
        {
            var result = SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.MSG_DELETE_AUDIO_ENTRY),
                                                                                   string.Empty,
                                                                                   System.Windows.Forms.MessageBoxButtons.YesNo,
                                                                                   CustomMessageBoxIcon.Question);
            if (CustomMessageBoxResult.Yes == result)
            {
               _audioFilesManagementManager.RemoveSelectedAudioFileFromSelectedCategory();
               // The removed files must not stay recorded as the manager's selection, so an empty
               // list replaces it.
               Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore.AudioFilesManagementManager.Instance.SelectedAudioFiles = new List<AudioFile>();
            }

            // The named change for the file list is followed by a change for all properties, which
            // also re-reads the edit and delete flags.
            OnPropertyChanged( "AudioFiles" );
            OnPropertyChanged(null);
        }

        public AudioFiles AudioFiles
        {
            get
            {
                // A new collection is built on every read by copying the selected category's
                // files; with no selected category the result is empty rather than null.
                var audioFiles = new AudioFiles();
                if (AudioFilesManagementManager.SelectedCategory != null)
                {
                    foreach (var audioFile in AudioFilesManagementManager.SelectedCategory.AudioFiles)
                    {
                        audioFiles.Add(audioFile);
                    }
                }
                return audioFiles;
            }
        }

        #endregion
    }
}
