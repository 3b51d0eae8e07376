using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore;

using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Base decorator for an AddEditAudioFileMgmtDialog. It adds the Ok and Cancel buttons and
    /// builds the audio file dialog filter. Derived decorators register the controls they add in
    /// DirectedControls by name.
    /// </summary>
    public class AddEditAudioFileMgmtDecoratorBase
    {
        #region Member Variables

        private struct SupportedAudioFilesFilters
        {
            public static readonly string WAV = @"(*.WAV)|*.WAV";
            public static readonly string MP3 = @"(*.MP3)|*.MP3";
            public static readonly string ALL = @"(*.WAV;*.MP3)|*.WAV;*.MP3";
        }

        private struct SupportedAudioFilesExtensions
        {
            public const string WAV = ".wav";
            public const string MP3 = ".mp3";
        }

        protected AudioFilesManagementManager _audioFilesMgmtManager;

        protected AddEditAudioFileMgmtDialog _dialogForm;
        private Hashtable _DirectedControls = new Hashtable();
        private String _audioFilesFilter = String.Empty;
        private SupportedAudioFilesEnum _audioFilesFilterType = SupportedAudioFilesEnum.ALL;

        /// <summary>
        /// Values start at 1 and sort in the same order as the filter entries, so each value equals
        /// the 1-based FileDialog.FilterIndex of its entry.
        /// </summary>
        private enum SupportedAudioFilesEnum
        {
            ALL = 1,
            WAV = 2,
            MP3 = 3
        }

        #endregion Member Variables

        #region Constructors
        public AddEditAudioFileMgmtDecoratorBase(AudioFilesManagementManager audioFilesMgmtManager, Control dialogForm)
        {
            this._audioFilesMgmtManager = audioFilesMgmtManager;
            // Throws InvalidCastException unless dialogForm is an AddEditAudioFileMgmtDialog.
            this._dialogForm = (AddEditAudioFileMgmtDialog)dialogForm;
            FillFilesSupportInfo();
            _audioFilesFilterType = SupportedAudioFilesEnum.ALL;
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Fills the states of files support information to be used to set the file filter format and extension 
        /// when the uses tries to select an audio file from the sytem's file dialog.
        /// </summary> 
        private void FillFilesSupportInfo()
        {
            int FilesCount = 0;

            // SortedList orders entries by enum key, so the joined filter always lists ALL, WAV,
            // MP3 in that order, whatever the Add order.
            SortedList FileInfoList = new SortedList();
            // Only the ALL entry gets a translated description in front of its pattern, using the
            // current culture.
            FileInfoList.Add(SupportedAudioFilesEnum.ALL, String.Format(CultureInfo.CurrentCulture, "{1} {0}", SupportedAudioFilesFilters.ALL, UITranslator.GetString(InspireStringKeys.String_AudioFileAllSupported)));
            FileInfoList.Add(SupportedAudioFilesEnum.WAV, String.Format(CultureInfo.InvariantCulture, "{0}", SupportedAudioFilesFilters.WAV));
            FileInfoList.Add(SupportedAudioFilesEnum.MP3, String.Format(CultureInfo.InvariantCulture, "{0}", SupportedAudioFilesFilters.MP3));

            FilesCount = FileInfoList.Values.Count;
            if (FilesCount > 0)
            {
                IEnumerator en = FileInfoList.Values.GetEnumerator();
                while (en.MoveNext())
                {
                    // Each entry is already a "description|pattern" pair, so joining with '|'
                    // keeps the pairs aligned, e.g. "<all text>
                    // (*.WAV;*.MP3)|*.WAV;*.MP3|(*.WAV)|*.WAV|(*.MP3)|*.MP3". This appends to the
                    // existing field, so the method must run only once.
                    if (_audioFilesFilter != String.Empty)
                    {
                        _audioFilesFilter = String.Format(CultureInfo.InvariantCulture, "{0}|{1}", _audioFilesFilter, en.Current.ToString());
                    }
                    else
                    {
                        _audioFilesFilter = en.Current.ToString();
                    }
                }
            }
        }

        #endregion Methods

        #region Properties
        protected Hashtable DirectedControls
        {
            get
            {
                return _DirectedControls;
            }
        }

        protected String AudioFilesFilter
        {
            get
            {
                return _audioFilesFilter;
            }
        }

        /// <summary>
        /// Exposed as int so it can be exchanged directly with FileDialog.FilterIndex.
        /// </summary>
        public int AudioFilesFilterType
        {
            get
            {
                return (int)_audioFilesFilterType;
            }
            set // Setter should not be used. It is intended to be used in FileDialog.Filterindex
            {
                try
                {
                    // Just to check the validity of enum parameter
                    String name = Enum.GetName(typeof(SupportedAudioFilesEnum), value);
                    // End of checking
                    _audioFilesFilterType = (SupportedAudioFilesEnum)value;

                }
                catch
                {
                    // Any exception from the check falls back to ALL, the first filter entry.
                    _audioFilesFilterType = SupportedAudioFilesEnum.ALL;
                }
            }

        }

        /// <summary>
        /// The match is exact and case-sensitive, so ".WAV", null or any other extension selects
        /// ALL.
        /// </summary>
        protected void SetAudioFilesExt(string ext)
        {
            switch (ext)
            {
                case SupportedAudioFilesExtensions.MP3:
                    _audioFilesFilterType = SupportedAudioFilesEnum.MP3;
                    break;
                case SupportedAudioFilesExtensions.WAV:
                    _audioFilesFilterType = SupportedAudioFilesEnum.WAV;
                    break;
                default:
                    _audioFilesFilterType = SupportedAudioFilesEnum.ALL;
                    break;
            }
        }
        #endregion Properties

        #region Public Methods
        /// <summary>
        /// Should be called to decorate a dialog to be used to add or edit a category.
        /// </summary>
        public virtual void Decorate()
        {
            // Returns early once any control is registered. The base buttons are not registered,
            // so this depends on derived decorators adding entries.
            if (_DirectedControls.Count > 0)
            {
                // This Dialog was Decorated before
                return;
            }

            using (new LayoutSentry(_dialogForm, true))
            {
                // Sets up the two dialog's buttons ("Ok" and "Cancel").

                RoundButton cancelButton = new RoundButton();
                cancelButton.Name = "btnCancel";
                cancelButton.Width = 85;
                cancelButton.Height = 25;
                cancelButton.Text = UITranslator.GetString(InspireStringKeys.String_BtnCancel);
                cancelButton.Enabled = true;
                // Anchored right and bottom so both buttons stay in the lower-right corner when
                // the dialog resizes.
                cancelButton.Location = new Point(295, 152);
                cancelButton.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
                cancelButton.Click += new EventHandler(this.btnCancel_Click);
                ThemeManager.Instance.ApplyTheme(cancelButton, RoundButtonTheme.ButtonBlue);
                _dialogForm.Controls.Add(cancelButton);

                RoundButton OkButton = new RoundButton();
                OkButton.Name = "btnOk";
                OkButton.Width = 85;
                OkButton.Height = 25;
                OkButton.Text = UITranslator.GetString(InspireStringKeys.String_BtnOk);
                OkButton.Enabled = true;
                // Ok sits 90 px left of Cancel (85 px width plus a 5 px gap), e.g. Cancel at x=295
                // puts Ok at x=205 on the same top.
                OkButton.Location = new Point(cancelButton.Left - 90, cancelButton.Top);
                OkButton.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
                OkButton.Click += new EventHandler(this.btnOk_Click);
                ThemeManager.Instance.ApplyTheme(OkButton, RoundButtonTheme.ButtonBlue);
                _dialogForm.Controls.Add(OkButton);
            }
        }

        public virtual void UnDecorate()
        {
            // Nothing to do here
        }

        /// <summary>
        /// In some cases there is a need to hide some controls which were not forced to 
        /// be hidden to members of this class. Forcelly showing of those controls can be achieved
        /// by the use of this public method of this class.
        /// </summary>
        protected void ForceShow()
        {
            // Acts only on registered controls, so the Ok and Cancel buttons keep their
            // visibility.
            foreach (Control ctrl in _DirectedControls.Values)
            {
                ctrl.Show();
            }
        }

        /// <summary>
        /// In some cases there is a need to show some controls which were not forced to be 
        /// shown at time of this class creation. 
        /// Forcelly hiding of those controls can be achieved by the use of this public method 
        /// of this class
        /// </summary>
        protected void ForceHide()
        {
            foreach (Control ctrl in _DirectedControls.Values)
            {
                ctrl.Hide();
            }
        }
        #endregion Public Methods

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _dialogForm.Close();

        }

        /// <summary>
        /// Empty hook; derived decorators validate the input and close the dialog themselves.
        /// </summary>
        protected virtual void btnOk_Click(object sender, EventArgs e)
        {
        }
    }
}
