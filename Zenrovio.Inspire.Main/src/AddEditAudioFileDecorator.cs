/*
 * Builds and runs the audio file part of the audio files dialog. Decorate places labels, text
 * boxes and a browse button on the host form and registers each one by name in DirectedControls,
 * and the handlers later fetch them back by those names. The browse handler fills in the path, and
 * the display name if it is blank. The OK handler validates the fields, builds a Custom AudioFile,
 * and either adds it to the selected category or replaces the selected file. After either step it
 * writes waveform data and an MD5 checksum file into the manager's media map folder.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Globalization;

using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.WaveForm;
using Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore;
using Zenrovio.Shared.Controls.Widgets;

using Zenrovio.Inspire.Main.MediaPlayer;

using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Lays out and handles the add or edit audio file dialog.
    /// </summary>
    public class AddEditAudioFileDecorator : AddEditAudioFileMgmtDecoratorBase
    {
        /// <summary>
        /// Keeps the shared audio files manager and the host dialog through the base; no control
        /// exists until Decorate runs.
        /// </summary>
        public AddEditAudioFileDecorator(AudioFilesManagementManager audioFilesMgmtManager, Control dialogForm)
            : base(audioFilesMgmtManager, dialogForm)
        {
        }
        /// <summary>
        /// Shows a warning box with only an OK button under the localized audio file error title;
        /// btnOk_Click uses it for each validation failure.
        /// </summary>
        private void ShowErrorDialog(string message)
        {
            SimpleCustomWpfMessageBox.Show(message, UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudioFileErrorTitle), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);
        }
        public override void Decorate()
        {
            base.Decorate();

            // Add controls to the form
            int xLeft = 161;

            // The two text boxes are declared outside the layout block because the mode setup
            // after it fills, focuses and selects them.
            TextBox txtAudioFile = new TextBox();
            TextBox txtDisplayName = new TextBox();

            using (LayoutSentry sentry = new LayoutSentry(_dialogForm, true))
            {
                Label lblAudioFile = new AntiAliasLabel();
                lblAudioFile.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudioFilePathLabel);
                lblAudioFile.Name = "lblAudioFile";
                lblAudioFile.Font = FontTheme.GetFont(ThemeFont.SmallBold);
                lblAudioFile.ForeColor = ColorTheme.GetColor(ThemeColor.DarkenedText);
                lblAudioFile.BackColor = System.Drawing.Color.Transparent;
                // Labels sit at x = 161 and y = 10 or 55 with height 19, and each text box goes
                // right under its label's bottom, so the path box starts at y = 10 + 19 = 29.
                lblAudioFile.Location = new System.Drawing.Point(xLeft, 10);
                lblAudioFile.Size = new System.Drawing.Size(250, 19);
                lblAudioFile.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                _dialogForm.Controls.Add(lblAudioFile);
                // Registering each control under its Name is what lets btnAudioFile_Click,
                // btnOk_Click, ValidateDecoratorControls and the duplicate message find it again;
                // renaming one here breaks those lookups.
                DirectedControls.Add(lblAudioFile.Name, lblAudioFile);

                Label lblDisplayName = new AntiAliasLabel();
                lblDisplayName.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudioFileDisplayNameLabel);
                lblDisplayName.Name = "lblDisplayName";
                lblDisplayName.Font = FontTheme.GetFont(ThemeFont.SmallBold);
                lblDisplayName.ForeColor = ColorTheme.GetColor(ThemeColor.DarkenedText);
                lblDisplayName.BackColor = System.Drawing.Color.Transparent;
                lblDisplayName.Location = new System.Drawing.Point(xLeft, 55);
                lblDisplayName.Size = new System.Drawing.Size(250, 19);
                lblDisplayName.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                _dialogForm.Controls.Add(lblDisplayName);
                DirectedControls.Add(lblDisplayName.Name, lblDisplayName);

                // Controls for the add or edit audio file mode.
                txtAudioFile.Name = "txtAudioFile";
                txtAudioFile.Location = new System.Drawing.Point(lblAudioFile.Left, lblAudioFile.Bottom);
                txtAudioFile.Size = new System.Drawing.Size(250, 20);
                _dialogForm.Controls.Add(txtAudioFile);
                DirectedControls.Add(txtAudioFile.Name, txtAudioFile);

                txtDisplayName.Name = "txtDisplayName";
                txtDisplayName.Location = new System.Drawing.Point(lblDisplayName.Left, lblDisplayName.Bottom);
                txtDisplayName.Size = new System.Drawing.Size(250, 20);
                _dialogForm.Controls.Add(txtDisplayName);
                DirectedControls.Add(txtDisplayName.Name, txtDisplayName);

                RoundButton btnAudioFile = new RoundButton();
                btnAudioFile.Name = "btnAudioFile";
                btnAudioFile.Size = new Size(150, 21);
                btnAudioFile.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudioFileBrowseButton);
                btnAudioFile.Enabled = true;
                // The browse button sits left of the labels at x = 6 and one pixel above the path
                // box, at 29 - 1 = 28, so it lines up with that box.
                btnAudioFile.Location = new Point(6, lblAudioFile.Bottom - 1);
                btnAudioFile.Click += new EventHandler(btnAudioFile_Click);
                ThemeManager.Instance.ApplyTheme(btnAudioFile, RoundButtonTheme.Teal);
                _dialogForm.Controls.Add(btnAudioFile);
                DirectedControls.Add(btnAudioFile.Name, btnAudioFile);
            }

            // The form is made visible before Focus is called, because a hidden control can't take
            // focus.
            _dialogForm.Visible = true;

            txtAudioFile.Focus();

            // Setup for the selected audio file
            if (_dialogForm.DialogType == AudioFilesDialogType.EditAudioFileDialog)
            {
                // Prefilling needs exactly one non-null selected file; with none or several, the
                // edit dialog opens with empty boxes.
                if ((_audioFilesMgmtManager.SelectedAudioFiles.Count == 1) && (null != _audioFilesMgmtManager.SelectedAudioFiles[0]))
                {
                    // if Audio File has type Custom then allow it to edit AudioFilePath, otherwise use embedded audio files
                    AudioFile selectedAudioFile = _audioFilesMgmtManager.SelectedAudioFiles[0];
                    // Only Custom files get their path and display name copied in; any other type
                    // leaves both boxes empty even though the title still says edit.
                    if (selectedAudioFile != null && selectedAudioFile.Type == "Custom")
                    {
                        txtAudioFile.Text = selectedAudioFile.AudioFilePath;
                        txtDisplayName.Text = selectedAudioFile.DisplayName;

                        txtAudioFile.SelectAll();
                    }
                }
                _dialogForm.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.EditAudioFileTitle);
            }
            else
            {
                _dialogForm.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AddAudioFileTitle);
            }
        }
        /// <summary>
        /// Opens a single-file picker using the base class filter and filter index, and copies the
        /// chosen path into the path box.
        /// </summary>
        private void btnAudioFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlgOpenFile = new OpenFileDialog();

            dlgOpenFile.Multiselect = false;
            dlgOpenFile.Filter = AudioFilesFilter;
            dlgOpenFile.FilterIndex = AudioFilesFilterType;

            TextBox txtAudioFile = DirectedControls["txtAudioFile"] as TextBox;
            TextBox txtDisplayName = DirectedControls["txtDisplayName"] as TextBox;
            // Browsing starts in the folder of the path already typed, so C:\Sounds\bell.wav opens
            // in C:\Sounds; an empty box keeps the picker's default folder.
            if (txtAudioFile.Text.Length > 0)
            {
                dlgOpenFile.InitialDirectory = Path.GetDirectoryName(txtAudioFile.Text);
            }

            if (dlgOpenFile.ShowDialog() == DialogResult.OK)
            {
                txtAudioFile.Text = dlgOpenFile.FileName;

                // A display name the user already typed is kept; only an empty one is filled from
                // the file name, so bell.wav gives bell.
                if (txtDisplayName.Text.Length == 0)
                {
                    txtDisplayName.Text = Path.GetFileNameWithoutExtension(dlgOpenFile.FileName);
                }
            }
        }

        /// <summary>
        /// Runs the base OK handling, then validates. On any error it shows a message and returns
        /// with the dialog still open; otherwise it adds or updates the file and closes the dialog.
        /// </summary>
        protected override void btnOk_Click(object sender, EventArgs e)
        {
            base.btnOk_Click(sender, e);

            // Get the audio file data from the dialog.
            TextBox txtDisplayName = DirectedControls["txtDisplayName"] as TextBox;
            TextBox txtAudioFile = DirectedControls["txtAudioFile"] as TextBox;

            // Check the correctness of the audio file data.
            AudioFileMgmtErrorsEnum nameOfError = ValidateDecoratorControls();

            // NoErrors matches no case, so a valid entry falls through to building the file.
            switch (nameOfError)
            {
                // Audio file name is missing
                case AudioFileMgmtErrorsEnum.AudioFileNameIsMissing:
                    ShowErrorDialog(UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudioFileNameMissing));
                    return;

                // Display name is missing
                case AudioFileMgmtErrorsEnum.DisplayFileNameIsMissing:
                    ShowErrorDialog(UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudioFileDisplayNameMissing));
                    return;

                // Audio file has the wrong extension 
                case AudioFileMgmtErrorsEnum.WrongAudioFileExtension:
                    ShowErrorDialog(UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudioFileWrongExtension));
                    return;

                // Audio file not found 
                case AudioFileMgmtErrorsEnum.AudioFileNotFound:
                    ShowErrorDialog(UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudioFileNotFoundMessage));
                    return;
            }

            // The display name is passed as both the first and the third argument, the type is
            // always Custom, and the path comes straight from the path box.
            AudioFile audioFile = new AudioFile(txtDisplayName.Text, "Custom", txtDisplayName.Text,
              txtAudioFile.Text, string.Empty , false);

            // Hands the chosen file's extension, for example .mp3, to the base class before the
            // add or update.
            SetAudioFilesExt(System.IO.Path.GetExtension(txtAudioFile.Text));

            if (_dialogForm.DialogType == AudioFilesDialogType.AddAudioFileDialog)
            {
                // Add Audio File
                if (_audioFilesMgmtManager.AllAudioFiles.Contains(audioFile.ID))
                {
                    DisplayDuplicateAudioFileMessageBox(audioFile.DisplayName);
                    return;
                }
                else
                {
                    try
                    {
                        InspireController.Instance.View.SetCursor(CursorType.Wait);

                        //parse waveform data
                        WFMData wfmData = SoundEnvironmentManager.Instance.MediaPlayerSoundEnvironment.GetWaveformDataForFile(audioFile.AudioFilePath);

                        _audioFilesMgmtManager.AddAudioFileToSelectedCategory(audioFile);

                        //Add wfm and md5 files to INSPIRE special media player folder for faster load time
                        string inspireSpecialMediaPlayerFolder = GetInspireSpecialMediaPlayerFolder();
                        // The waveform data is written into the media map folder, and the checksum
                        // file goes beside it at the path GetMD5Path derives.
                        WaveFormGenerator.WriteWFMData(audioFile.AudioFilePath, wfmData, inspireSpecialMediaPlayerFolder);

                        string outChksFile = GetMD5Path(audioFile.AudioFilePath);

                        WaveFormGenerator.CreateCheckSumFile(audioFile.AudioFilePath, outChksFile);

                        MediaPlayerManager.Instance.SelectedAudioFile = audioFile;

                    }
                    catch (FMODWrapper.FMODException fmodEx)
                    {
                        BasicLogManager.GetLogger(GetType())
                            .Error("Eating FMOD exception during SetCurrentMedia, probably due to a corrupt media file.", fmodEx);
                        SimpleCustomWpfMessageBox.Show(
                            UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudioFileCorruptMessage),
                            UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudioFileCorruptTitle),
                            MessageBoxButtons.OK, CustomMessageBoxIcon.None);
                    }

                    finally
                    {
                        InspireController.Instance.View.RestoreCursor(CursorType.Wait);
                    }

                    _dialogForm.Close();
                    return;
                }
            }
            else
            {
                // Update Audio File
                // Make sure we got one item selected - but better safe than sorry
                if ((_audioFilesMgmtManager.SelectedAudioFiles.Count == 1) && (null != _audioFilesMgmtManager.SelectedAudioFiles[0]))
                {
                    //make sure displayname does not exist or that it is the same
                    if ((txtDisplayName.Text == _audioFilesMgmtManager.SelectedAudioFiles[0].DisplayName) ||
                        !_audioFilesMgmtManager.AllAudioFiles.Contains(txtDisplayName.Text))
                    {
                        try
                        {
                            InspireController.Instance.View.SetCursor(CursorType.Wait);
                            // Unlike the add path, the update is applied before waveform parsing,
                            // so an FMOD failure afterwards keeps the update and is only logged,
                            // with no message shown.
                            _audioFilesMgmtManager.UpdateSelectedAudioFile(audioFile);

                            //parse waveform data
                            string inspireSpecialMediaPlayerFolder = GetInspireSpecialMediaPlayerFolder();
                            WFMData wfmData = SoundEnvironmentManager.Instance.MediaPlayerSoundEnvironment.GetWaveformDataForFile(audioFile.AudioFilePath);
                            //add the WFM
                            WaveFormGenerator.WriteWFMData(audioFile.AudioFilePath, wfmData, inspireSpecialMediaPlayerFolder);
                            string outChksFile = GetMD5Path(audioFile.AudioFilePath);
                            WaveFormGenerator.CreateCheckSumFile(audioFile.AudioFilePath, outChksFile);
                        }
                        catch (FMODWrapper.FMODException fmodEx)
                        {
                            BasicLogManager.GetLogger(GetType())
                                .Error("Eating FMOD exception during SetCurrentMedia, probably due to a corrupt media file.", fmodEx);
                        }
                        finally
                        {
                            InspireController.Instance.View.RestoreCursor(CursorType.Wait);
                        }
                    }
                    else
                    {
                        DisplayDuplicateAudioFileMessageBox(audioFile.DisplayName);
                        return;
                    }
                }
            }
            _dialogForm.Close();
        }

        /// <summary>
        /// Gets the path to the md5 checksum file for the specified path to the SRC file.
        /// </summary>
        /// <param name="path">The path to the SRC file.</param>
        /// <returns>The MD5 checksum path.</returns>
        private string GetMD5Path(string path)
        {
            // The checksum path uses only the file name inside the media map folder, so
            // D:\Audio\bell.wav maps to bell.md5 there; computing it also creates that folder if
            // it is missing.
            return Path.ChangeExtension(Path.Combine(GetInspireSpecialMediaPlayerFolder(), Path.GetFileName(path)), ".md5");
        }

        /// <summary>
        /// Returns the manager singleton's media map folder, creating it first if it doesn't exist
        /// so the waveform and checksum writers have a target.
        /// </summary>
        private string GetInspireSpecialMediaPlayerFolder()
        {
            string inspireSpecialMediaPlayerFolder = AudioFilesManagementManager.Instance.MediaMapFolder;
            if (!Directory.Exists(inspireSpecialMediaPlayerFolder))
            {
                Directory.CreateDirectory(inspireSpecialMediaPlayerFolder);
            }
            return inspireSpecialMediaPlayerFolder;
        }

        /// <summary>
        /// Displays a message box when the specified media is in the current category
        /// </summary>
        private void DisplayDuplicateAudioFileMessageBox(string displayName)
        {
            // After the message, focus and a full selection go to the display name box so the user
            // can type a different name at once.
            TextBox txtDisplayName = DirectedControls["txtDisplayName"] as TextBox;

            // The localized duplicate template is formatted with the display name in the current
            // culture.
            SimpleCustomWpfMessageBox.Show(string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudioFileDuplicateMessage), displayName),
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudioFileDuplicateTitle),
                MessageBoxButtons.OK, CustomMessageBoxIcon.None);
            txtDisplayName.Focus();
            txtDisplayName.SelectAll();
        }

        // Return: enum is NoErrors when ok, or the enum for the first error found.
        private AudioFileMgmtErrorsEnum ValidateDecoratorControls()
        {
            // Checks run in a fixed order and stop at the first failure: display name, then path,
            // then extension, then whether the file exists; each failure also selects the text of
            // the box at fault.
            AudioFileMgmtErrorsEnum nameOfError = AudioFileMgmtErrorsEnum.NoErrors;

            // Get the audio file data from the dialog.
            TextBox txtDisplayName = DirectedControls["txtDisplayName"] as TextBox;
            TextBox txtAudioFile = DirectedControls["txtAudioFile"] as TextBox;

            // Check the correctness of the audio file data.
            if (txtDisplayName.Text.Length == 0)
            {
                txtDisplayName.Focus();
                txtDisplayName.SelectAll();
                nameOfError = AudioFileMgmtErrorsEnum.DisplayFileNameIsMissing;
            }
            else if (txtAudioFile.Text.Length == 0)
            {
                txtAudioFile.Focus();
                txtAudioFile.SelectAll();
                nameOfError = AudioFileMgmtErrorsEnum.AudioFileNameIsMissing;
            }
            else if ((string.Compare(System.IO.Path.GetExtension(txtAudioFile.Text), ".wav", true, CultureInfo.InvariantCulture) != 0) &&
                     (string.Compare(System.IO.Path.GetExtension(txtAudioFile.Text), ".mp3", true, CultureInfo.InvariantCulture) != 0))
            {
                txtAudioFile.Focus();
                txtAudioFile.SelectAll();
                nameOfError = AudioFileMgmtErrorsEnum.WrongAudioFileExtension;
            }
            else if (File.Exists(txtAudioFile.Text) == false)
            {
                txtAudioFile.SelectAll();
                nameOfError = AudioFileMgmtErrorsEnum.AudioFileNotFound;
            }

            return nameOfError;
        }

        #region Private Constants

        /// <summary>
        /// Results of ValidateDecoratorControls; NoErrors is 0, and btnOk_Click matches the others
        /// by name.
        /// </summary>
        private enum AudioFileMgmtErrorsEnum
        {
            NoErrors = 0,
            AudioFileNameIsMissing = 1,
            DisplayFileNameIsMissing = 2,
            AudioFileNotFound = 3,
            WrongAudioFileExtension = 4
        }

        #endregion
    }
}
