/*
 * Builds and runs the audio file management screen inside a host panel. The screen has a category
 * list with add, edit and delete buttons, an audio file list with its own buttons, and two check
 * boxes for media player display preferences. Decorate creates the controls, stores each one by
 * name in a Hashtable so handlers can look it up later, subscribes to the singleton manager's
 * category events and to the preference facade, and then asks the manager to load data. Manager
 * events rebuild the two lists, and selecting rows writes the selection back to the manager and
 * decides which buttons are enabled. Dragging files out of the "List All" category onto another
 * category copies them into it, and UnDecorate reloads data, resets the media player and detaches
 * the manager and facade subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Zenrovio.Framework;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using System.ComponentModel;
using System.Globalization;
using Zenrovio.Inspire.Main.MediaPlayer;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Keeps no category or file data of its own beyond the controls it creates; categories, files
    /// and the current selections live in the shared AudioFilesManagementManager instance, so any
    /// other user of that instance sees the same selection this screen sets.
    /// </summary>
    public class AudioFileManagementDecorator
    {
        #region CategoryCategory List Changed Event

        // define delegate/event for WeakMulticastDelegate pairing
        [WeakEvent("_AudioFileManagementDataChanged")]
        public event EventHandler AudioFileManagementDataChanged
        {
            // Both accessors pass the backing field by ref so the helper can create or replace the
            // stored delegate; the WeakEvent attribute names that same field as a string, so
            // renaming the field means changing the attribute too.
            add { WeakMulticastDelegate<EventHandler>.Add(ref this._AudioFileManagementDataChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref this._AudioFileManagementDataChanged, value); }
        }
        private WeakMulticastDelegate<EventHandler> _AudioFileManagementDataChanged;

        /// <summary>
        /// Method to raise the AudioFileManagementDataChanged event
        /// </summary>
        internal void OnAudioFileManagmentDataChanged()
        {
            // The field stays null until a handler is added, so this check lets the event be
            // raised with no listeners; it is raised when a display check box changes and when the
            // manager reports changed category data.
            if (_AudioFileManagementDataChanged != null)
                _AudioFileManagementDataChanged.Invoke(this, EventArgs.Empty);
        }

        #endregion
        /// <summary>
        /// Shared singleton holding categories, audio files and the current category and file
        /// selection; every list refill and button action goes through it.
        /// </summary>
        private AudioFilesManagementManager _audioFilesManagementManager;
        /// <summary>
        /// Host for the screen; the constructor casts the given Control to Panel, so passing any
        /// other control type throws InvalidCastException.
        /// </summary>
        private Panel _controlPanel;
        /// <summary>
        /// Maps each created control's Name to the control; handlers find controls only through
        /// this table, so every key used in a lookup must match a Name set in Decorate.
        /// </summary>
        private Hashtable _directedControls = new Hashtable();
        /// <summary>
        /// Reads and writes the picture and waveform display preferences and raises a change event
        /// for each.
        /// </summary>
        private MediaPlayerUserPreferencesFacade _audioFileManagementFacade;

        /// <summary>
        /// Only stores references; no controls exist until Decorate runs, so nothing that reads
        /// DirectedControls may run before then.
        /// </summary>
        public AudioFileManagementDecorator(Control controlPanel)
        {
            _audioFilesManagementManager = AudioFilesManagementManager.Instance;
            _audioFileManagementFacade = new MediaPlayerUserPreferencesFacade();
            _controlPanel = (Panel)controlPanel;
        }

        /// <summary>
        /// Reloads the audio file categories, resets the media player and detaches the event handlers
        /// (SelectedCategoryChanged, CategoryListChanged, CategoryDataChanged and the media player
        /// display preferences) that were attached in Decorate.
        /// </summary>
        public void UnDecorate()
        {
            
            // Runs while the manager handlers are still attached, so any events this reload raises
            // still update this screen's lists before the subscriptions below are removed.
            _audioFilesManagementManager.FillCategoriesAndAudioMedia();
            MediaPlayerManager.Instance.Reset();
            
            // Removing with a new delegate works because delegate equality compares the target
            // object and method, so this matches the delegate added in Decorate. The button, list
            // and check box handlers are not detached here, and the controls remain in
            // DirectedControls.
            _audioFilesManagementManager.SelectedCategoryChanged -= new AudioFilesManagementManager.SelectedCategoryChangedEventHandler(_audioFilesManagementManager_SelectedCategoryChanged);
            _audioFilesManagementManager.CategoryListChanged -= new AudioFilesManagementManager.CategoryListChangedEventHandler(_audioFilesManagementManager_CategoryListChanged);
            _audioFilesManagementManager.CategoryDataChanged -= new AudioFilesManagementManager.CategoryDataChangedEventHandler(_audioFilesManagementManager_CategoryDataChanged);
            _audioFileManagementFacade.DisplayMediaPlayerPictureChanged -= new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(_audioFileManagementFacade_DisplayMediaPlayerPictureChanged);
            _audioFileManagementFacade.DisplayMediaPlayerWaveformChanged -= new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(_audioFileManagementFacade_DisplayMediaPlayerWaveformChanged);
        }

        /// <summary>
        /// Must run once per instance: a second call adds the same names to DirectedControls, and
        /// Hashtable.Add throws ArgumentException on a duplicate key. Controls are created and
        /// registered first and events are subscribed afterwards, because every handler looks
        /// controls up by name and would get null before they exist.
        /// </summary>
        public void Decorate()
        {
            // The using block disposes the sentry once all controls are added, including when a
            // step throws.
            using (LayoutSentry sentry = new LayoutSentry(_controlPanel, true))
            {
                // Group box widths; the button rows below are 10 pixels narrower (290 and 580),
                // and the files box sits 25 pixels right of the category box, at x = 16 + 300 + 25
                // = 341.
                int gbxCategoryWidth = 300;
                int gbxAudioFilesWidth = 590;



                //----- Category Name

                RoundButton btnAddCategory = new RoundButton();
                btnAddCategory.Name = "btnAddCategory";
                btnAddCategory.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_BTN_ADD);
                using (Graphics g = btnAddCategory.CreateGraphics())
                {
                    int width = 30 + (int)g.MeasureString(btnAddCategory.Text, FontTheme.GetFont(ThemeFont.UI_Button)).Width;
                    // AutoSize with 5 pixels of horizontal padding sizes the button to its
                    // translated text, so the flow row adapts to longer labels in other languages.
                    btnAddCategory.AutoSize = true;
                    btnAddCategory.AutoSizeHorizontalPadding = 5;
                }
                btnAddCategory.TabIndex = 1;
                btnAddCategory.Click += new EventHandler(btnAddCategory_Click);
                ThemeManager.Instance.ApplyTheme(btnAddCategory, RoundButtonTheme.CoralButton_SmallMargin);
                // Registered under its Name so EnableCategoryButtons and the other helpers can
                // find it later.
                DirectedControls.Add(btnAddCategory.Name, btnAddCategory);

                RoundButton btnEditCategory = new RoundButton();
                btnEditCategory.Name = "btnEditCategory";
                btnEditCategory.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_BTN_EDIT);
                using (Graphics g = btnEditCategory.CreateGraphics())
                {
                    int width = 30 + (int)g.MeasureString(btnEditCategory.Text, FontTheme.GetFont(ThemeFont.UI_Button)).Width;
                    btnEditCategory.AutoSize = true;
                    btnEditCategory.AutoSizeHorizontalPadding = 5;
                }
                btnEditCategory.TabIndex = 2;
                btnEditCategory.Click += new EventHandler(btnEditCategory_Click);
                ThemeManager.Instance.ApplyTheme(btnEditCategory, RoundButtonTheme.CoralButton_SmallMargin);
                DirectedControls.Add(btnEditCategory.Name, btnEditCategory);

                RoundButton btnDeleteCategory = new RoundButton();
                btnDeleteCategory.Name = "btnDeleteCategory";
                btnDeleteCategory.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_BTN_DELETE);
                using (Graphics g = btnDeleteCategory.CreateGraphics())
                {
                    int width = 30 + (int)g.MeasureString(btnDeleteCategory.Text, FontTheme.GetFont(ThemeFont.UI_Button)).Width;
                    btnDeleteCategory.AutoSize = true;
                    btnDeleteCategory.AutoSizeHorizontalPadding = 5;
                }
                btnDeleteCategory.TabIndex = 3;
                btnDeleteCategory.Click += new EventHandler(btnDeleteCategory_Click);
                ThemeManager.Instance.ApplyTheme(btnDeleteCategory, RoundButtonTheme.CoralButton_SmallMargin);
                DirectedControls.Add(btnDeleteCategory.Name, btnDeleteCategory);

                

                ColumnHeader chCategories = new ColumnHeader();
                chCategories.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_HDR_CATEGORY_NAME);
                // A 156-pixel column inside the 160-pixel list below leaves only a small gap
                // beside the single column.
                chCategories.Width = 156;

                ListView lvCategories = new ListView();
                // AllowDrop makes this list the drop target for files dragged from lvAudioFiles;
                // the DragOver, DragLeave and DragDrop handlers decide what is accepted.
                lvCategories.AllowDrop = true;
                lvCategories.Columns.AddRange(new ColumnHeader[] { chCategories });
                lvCategories.FullRowSelect = true;
                lvCategories.HideSelection = false;
                lvCategories.GridLines = true;
                lvCategories.HeaderStyle = ColumnHeaderStyle.Nonclickable;
                lvCategories.Location = new System.Drawing.Point(16, 25);
                // Single selection only, because lvCategories_SelectedIndexChanged treats
                // SelectedItems[0] as the one current category.
                lvCategories.MultiSelect = false;
                lvCategories.Name = "lvCategories";
                lvCategories.Size = new System.Drawing.Size(160, 233);
                lvCategories.TabIndex = 4;
                lvCategories.View = View.Details;
                lvCategories.ForeColor = ColorTheme.GetColor(ThemeColor.UiTextGridData);
                lvCategories.Font = FontTheme.GetFont(ThemeFont.UI_GridControl);
                lvCategories.DragOver += new DragEventHandler(lvCategories_DragOver);
                lvCategories.DragLeave += new EventHandler(lvCategories_DragLeave);
                lvCategories.DragDrop += new DragEventHandler(lvCategories_DragDrop);
                lvCategories.SelectedIndexChanged += new EventHandler(lvCategories_SelectedIndexChanged);
                lvCategories.GotFocus += new System.EventHandler(lvCategories_GotFocus);

                // Adding it to gbxCategory below moves it again, since a WinForms control has only
                // one parent; it ends up inside the group box.
                _controlPanel.Controls.Add(lvCategories);
                DirectedControls.Add(lvCategories.Name, lvCategories);


                // Holds the three category buttons in a row at y = 270, just below the list, which
                // ends at 25 + 233 = 258.
                FlowLayoutPanel flowLayoutPanel = new FlowLayoutPanel();
                flowLayoutPanel.Controls.Add(btnAddCategory);
                flowLayoutPanel.Controls.Add(btnEditCategory);
                flowLayoutPanel.Controls.Add(btnDeleteCategory);
                flowLayoutPanel.Name = "categoryFlowLayoutPanel";
                flowLayoutPanel.Size = new Size(gbxCategoryWidth - 10, 60);
                flowLayoutPanel.Location = new Point(8, 270);
                flowLayoutPanel.SuspendLayout();

                OutlineGroupBox gbxCategory = new OutlineGroupBox();
                using (LayoutSentry subSentry = new LayoutSentry(gbxCategory, true))
                {
                    gbxCategory.Name = "gbxCategory";
                    gbxCategory.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_HDR_CATEGORY_NAME);
                    gbxCategory.Size = new System.Drawing.Size(gbxCategoryWidth, 344);
                    gbxCategory.Location = new System.Drawing.Point(16, 16);
                    gbxCategory.Font = FontTheme.GetFont(ThemeFont.ScreenSecondaryTitle);
                    gbxCategory.ForeColor = ColorTheme.GetColor(ThemeColor.UiTextGridData);
                    gbxCategory.AntiAliased = true;
                    gbxCategory.Controls.Add(lvCategories);
                    gbxCategory.Controls.Add(flowLayoutPanel);
                    gbxCategory.TabIndex = 0;
                    gbxCategory.TabStop = false;
                }
                _controlPanel.Controls.Add(gbxCategory);
                DirectedControls.Add(gbxCategory.Name, gbxCategory);

                //-----  Audio Files

                RoundButton btnAddAudioFile = new RoundButton();
                btnAddAudioFile.Name = "btnAddAudioFile";
                btnAddAudioFile.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_BTN_ADD);
                // The flow panel it is added to arranges its children itself, so this location has
                // no effect once the button is inside it.
                btnAddAudioFile.Location = new Point(16, 304);
                using (Graphics g = btnAddAudioFile.CreateGraphics())
                {
                    int width = 30 + (int)g.MeasureString(UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_BTN_ADD), FontTheme.GetFont(ThemeFont.UI_Button_Small)).Width;
                    btnAddAudioFile.AutoSize = true;
                    btnAddAudioFile.AutoSizeHorizontalPadding = 5;
                }
                btnAddAudioFile.TabIndex = 4;
                btnAddAudioFile.Click += new EventHandler(btnAddAudioFile_Click);
                ThemeManager.Instance.ApplyTheme(btnAddAudioFile, RoundButtonTheme.CoralButton_SmallMargin);
                DirectedControls.Add(btnAddAudioFile.Name, btnAddAudioFile);
                
                RoundButton btnEditAudioFile = new RoundButton();
                btnEditAudioFile.Name = "btnEditAudioFile";
                btnEditAudioFile.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_BTN_AUDIOFILE_PROPERTIES);
                using (Graphics g = btnEditAudioFile.CreateGraphics())
                {
                    int width = 30 + (int)g.MeasureString(btnEditAudioFile.Text, FontTheme.GetFont(ThemeFont.UI_Button)).Width;
                    btnEditAudioFile.AutoSize = true;
                    btnEditAudioFile.AutoSizeHorizontalPadding = 5;
                }
                btnEditAudioFile.TabIndex = 5;
                // Edit and delete start disabled; lvAudioFiles_SelectedIndexChanged enables them
                // only once a suitable selection exists.
                btnEditAudioFile.Enabled = false;
                btnEditAudioFile.Click += new EventHandler(btnEditAudioFile_Click);
                ThemeManager.Instance.ApplyTheme(btnEditAudioFile, RoundButtonTheme.CoralButton_SmallMargin);
                DirectedControls.Add(btnEditAudioFile.Name, btnEditAudioFile);
                
                RoundButton btnDeleteAudioFile = new RoundButton();
                btnDeleteAudioFile.Name = "btnDeleteAudioFile";
                btnDeleteAudioFile.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_BTN_DELETE_FILE);
                using (Graphics g = btnDeleteAudioFile.CreateGraphics())
                {
                    int width = 30 + (int)g.MeasureString(btnDeleteAudioFile.Text, FontTheme.GetFont(ThemeFont.UI_Button)).Width;
                    btnDeleteAudioFile.AutoSize = true;
                    btnDeleteAudioFile.AutoSizeHorizontalPadding = 5;
                }
                btnDeleteAudioFile.TabIndex = 6;
                btnDeleteAudioFile.Enabled = false;
                btnDeleteAudioFile.Click += new EventHandler(btnDeleteAudioFile_Click);
                ThemeManager.Instance.ApplyTheme(btnDeleteAudioFile, RoundButtonTheme.CoralButton_SmallMargin);
                DirectedControls.Add(btnDeleteAudioFile.Name, btnDeleteAudioFile);

                ColumnHeader chAlias = new ColumnHeader();
                chAlias.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_HDR_ALIAS);
                chAlias.Width = 160;
                ColumnHeader chFileName = new ColumnHeader();
                chFileName.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_HDR_FILE_LOCATION);
                chFileName.Width = 245;
                ColumnHeader chAudioFileType = new ColumnHeader();
                chAudioFileType.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_HDR_FILE_TYPE);
                chAudioFileType.Width = 130;

                // Each row's Tag holds its AudioFile, which the selection and drag handlers read
                // back.
                ListView lvAudioFiles = new ListView();
                lvAudioFiles.Columns.AddRange(new ColumnHeader[] { chAlias, chFileName, chAudioFileType });
                lvAudioFiles.FullRowSelect = true;
                lvAudioFiles.HideSelection = false;
                lvAudioFiles.GridLines = true;
                lvAudioFiles.HeaderStyle = ColumnHeaderStyle.Nonclickable;
                lvAudioFiles.Location = new System.Drawing.Point(16, 25);
                // Multi-select lets several files be dragged or deleted at once; the selection
                // handler passes every selected file to the manager.
                lvAudioFiles.MultiSelect = true;
                lvAudioFiles.Name = "lvAudioFiles";
                lvAudioFiles.Size = new System.Drawing.Size(550, 233);
                lvAudioFiles.TabIndex = 7;
                lvAudioFiles.View = View.Details;
                lvAudioFiles.ForeColor = ColorTheme.GetColor(ThemeColor.UiTextGridData);
                lvAudioFiles.Font = FontTheme.GetFont(ThemeFont.UI_GridControl);
                // ItemDrag starts a drag only while the "List All" category is selected; see
                // lvAudioFiles_ItemDrag.
                lvAudioFiles.ItemDrag += new ItemDragEventHandler(lvAudioFiles_ItemDrag);
                lvAudioFiles.SelectedIndexChanged += new EventHandler(lvAudioFiles_SelectedIndexChanged);
                DirectedControls.Add(lvAudioFiles.Name, lvAudioFiles);

                FlowLayoutPanel flowLayoutPanelAudioFiles = new FlowLayoutPanel();
                flowLayoutPanelAudioFiles.Controls.Add(btnAddAudioFile);
                flowLayoutPanelAudioFiles.Controls.Add(btnEditAudioFile);
                flowLayoutPanelAudioFiles.Controls.Add(btnDeleteAudioFile);
                flowLayoutPanelAudioFiles.Name = "audioFileFlowLayoutPanel";
                // Same layout as the category button row: 590 - 10 = 580 pixels wide at (8, 270),
                // below the list that ends at y = 258.
                flowLayoutPanelAudioFiles.Size = new Size(gbxAudioFilesWidth - 10, 60);
                flowLayoutPanelAudioFiles.Location = new Point(8, 270);
                flowLayoutPanelAudioFiles.SuspendLayout();

                OutlineGroupBox gbxAudioFiles = new OutlineGroupBox();
                using (LayoutSentry subSentry = new LayoutSentry(gbxAudioFiles, true))
                {
                    gbxAudioFiles.Name = "gbxAudioFiles";
                    gbxAudioFiles.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_HDR_PAYLDO);
                    gbxAudioFiles.Size = new System.Drawing.Size(gbxAudioFilesWidth, 344);
                    gbxAudioFiles.Font = FontTheme.GetFont(ThemeFont.ScreenSecondaryTitle);
                    gbxAudioFiles.ForeColor = ColorTheme.GetColor(ThemeColor.UiTextGridData);
                    gbxAudioFiles.AntiAliased = true;
                    // gbxCategory.Right is 16 + 300 = 316, so this box starts at x = 341, leaving
                    // a 25-pixel gap between the two boxes.
                    gbxAudioFiles.Location = new System.Drawing.Point(gbxCategory.Right + 25, 16);
                    gbxAudioFiles.Controls.Add(lvAudioFiles);
                    gbxAudioFiles.Controls.Add(flowLayoutPanelAudioFiles);
                    gbxAudioFiles.TabIndex = 1;
                    gbxAudioFiles.TabStop = false;
                }
                _controlPanel.Controls.Add(gbxAudioFiles);
                DirectedControls.Add(gbxAudioFiles.Name, gbxAudioFiles);

                AntiAliasCheckBox chkDisplayWaveform = new AntiAliasCheckBox();
                chkDisplayWaveform.Name = "chkDisplayWaveform";
                chkDisplayWaveform.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_DISPLAY_WAVEFORM_TITLE);
                chkDisplayWaveform.Location = new Point(16, 368);
                chkDisplayWaveform.Font = FontTheme.GetFont(ThemeFont.UI_LabelBold_Small);
                chkDisplayWaveform.ForeColor = ColorTheme.GetColor(ThemeColor.UiTextGridData);
                using (Graphics g = chkDisplayWaveform.CreateGraphics())
                {
                    // Width is the measured text plus 24 pixels, leaving room for the check glyph;
                    // for text measured at 100 pixels the box is 124 by 24.
                    chkDisplayWaveform.Size = new Size(g.MeasureString(chkDisplayWaveform.Text, chkDisplayWaveform.Font).ToSize().Width + 24, 24);
                }
                chkDisplayWaveform.CheckedChanged += new EventHandler(chkDisplayWaveform_CheckedChanged);
                _controlPanel.Controls.Add(chkDisplayWaveform);
                DirectedControls.Add(chkDisplayWaveform.Name, chkDisplayWaveform);

                AntiAliasCheckBox chkDisplayPicture = new AntiAliasCheckBox();
                chkDisplayPicture.Name = "chkDisplayPicture";
                chkDisplayPicture.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_DISPLAY_PICTURE_TITLE);
                chkDisplayPicture.Location = new Point(16, 392);
                chkDisplayPicture.Font = FontTheme.GetFont(ThemeFont.UI_LabelBold_Small);
                chkDisplayPicture.ForeColor = ColorTheme.GetColor(ThemeColor.UiTextGridData);
                using (Graphics g = chkDisplayPicture.CreateGraphics())
                {
                    chkDisplayPicture.Size = new Size(g.MeasureString(chkDisplayPicture.Text, chkDisplayPicture.Font).ToSize().Width + 24, 24);
                }
                chkDisplayPicture.CheckedChanged += new EventHandler(chkDisplayPicture_CheckedChanged);
                _controlPanel.Controls.Add(chkDisplayPicture);
                DirectedControls.Add(chkDisplayPicture.Name, chkDisplayPicture);
            }
            // Preference and manager subscriptions come after all controls exist, since each
            // handler looks controls up by name.
            _audioFileManagementFacade.DisplayMediaPlayerPictureChanged += new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(_audioFileManagementFacade_DisplayMediaPlayerPictureChanged);
            _audioFileManagementFacade.DisplayMediaPlayerWaveformChanged += new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(_audioFileManagementFacade_DisplayMediaPlayerWaveformChanged);

            _audioFilesManagementManager.CategoryDataChanged += new AudioFilesManagementManager.CategoryDataChangedEventHandler(_audioFilesManagementManager_CategoryDataChanged);
            _audioFilesManagementManager.SelectedCategoryChanged += new AudioFilesManagementManager.SelectedCategoryChangedEventHandler(_audioFilesManagementManager_SelectedCategoryChanged);
            _audioFilesManagementManager.CategoryListChanged += new AudioFilesManagementManager.CategoryListChangedEventHandler(_audioFilesManagementManager_CategoryListChanged);
            // Subscribed before this load so any list and category events it raises reach the
            // handlers that fill both lists.
            _audioFilesManagementManager.FillCategoriesAndAudioMedia();
            // Called directly to copy the current preference values into the check boxes; each
            // call detaches and reattaches the CheckedChanged handler, so loading neither writes
            // the value back nor raises AudioFileManagementDataChanged.
            _audioFileManagementFacade_DisplayMediaPlayerPictureChanged();
            _audioFileManagementFacade_DisplayMediaPlayerWaveformChanged();
        }

        #region Policies

        /// <summary>
        /// Name-to-control table filled in Decorate; a lookup of a missing key returns null, so a
        /// mistyped name shows up as a NullReferenceException where the result is used.
        /// </summary>
        private Hashtable DirectedControls
        {
            get { return _directedControls; }
        }

        /// <summary>
        /// Shows every registered control, whatever its type; the order follows the Hashtable, not
        /// the order of creation.
        /// </summary>
        private void ForceShow()
        {
            foreach (Control control in DirectedControls.Values)
                control.Show();
        }

        private void ForceHide()
        {
            foreach (Control control in DirectedControls.Values)
                control.Hide();
        }

        /// <summary>
        /// Packs clones of the selected file rows, which keep their AudioFile tags, into a
        /// DragItemData together with the source list, so the drop target can read them even if the
        /// source selection changes meanwhile.
        /// </summary>
        private DragItemData GetDataForDragDrop()
        {
            ListView lvAudioFiles = (ListView)DirectedControls["lvAudioFiles"];

            DragItemData audioFileDataForDragDrop = new DragItemData(lvAudioFiles);

            foreach (ListViewItem item in lvAudioFiles.SelectedItems)
            {
                audioFileDataForDragDrop.DragItems.Add(item.Clone());
            }
            return audioFileDataForDragDrop;
        }

        #endregion

        #region Category ListView Events

        private void lvAudioFiles_ItemDrag(object sender, ItemDragEventArgs e)
        {
            ListView lv = sender as ListView;
            // Dragging starts only while the selected category has the ID "List All", so files are
            // copied out of that combined view and never dragged from one ordinary category to
            // another.
            if (_audioFilesManagementManager.SelectedCategory.ID != "List All") return;
            // Copy is the only allowed effect; the DragItemData is stored under its type's full
            // name, which matches the key typeof(DragItemData).ToString() used by the category
            // handlers.
            lv.DoDragDrop(GetDataForDragDrop(), DragDropEffects.Copy);
        }

        private ListViewItem OldHoverItem
        {
            get { return _OldHoverItem; }
        }
        /// <summary>
        /// Category row currently highlighted during a drag, kept so its colours can be reset when
        /// the pointer moves to another row or leaves the list.
        /// </summary>
        private ListViewItem _OldHoverItem;
        /// <summary>
        /// Decides the drop effect for the row under the pointer and highlights that row in white
        /// on dark blue.
        /// </summary>
        private void lvCategories_DragOver(object sender, DragEventArgs e)
        {
            ListView lv = sender as ListView;
            // Drag coordinates arrive in screen space and must be converted to the list's client
            // space before hit-testing.
            Point cp = lv.PointToClient(new Point(e.X, e.Y));
            ListViewItem hover_item = lv.GetItemAt(cp.X, cp.Y);

            // Empty space below the rows refuses the drop, and no row is highlighted.
            if (hover_item == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }
            // enableDrop becomes true when at least one selected file, as stored in the manager by
            // the file list's selection handler, has a Type other than "Custom".
            bool enableDrop = false;
            foreach (AudioFile audioFile in _audioFilesManagementManager.SelectedAudioFiles)
            {
                if (audioFile.Type != "Custom")
                {
                    enableDrop = true;
                }
            }


            // The "List All" row always refuses the drop; the listed built-in category rows refuse
            // it only when enableDrop is true. Example: dragging only Custom files over the
            // translated Streaming row leaves enableDrop false, so that row is not refused here;
            // adding one non-custom file to the selection makes it refused.
            if (((hover_item.Text == UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_CATEGORY_CUSTOM) ||
                 hover_item.Text == UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_CATEGORY_AWAY_FROM_HOME) ||
                 hover_item.Text == UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_CATEGORY_DIRECTIONALITY) ||
                 hover_item.Text == UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_CATEGORY_NOISE_REDUCTION) ||
                 hover_item.Text == UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_CATEGORY_NOURISH) ||
                 hover_item.Text == UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_CATEGORY_REDUCE_EMBARRASSMENT) ||
                 hover_item.Text == UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_CATEGORY_REDUCE_FATIGUE) ||
                 hover_item.Text == UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_CATEGORY_SPEECH_IN_NOISE) ||
                hover_item.Text == UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_CATEGORY_STREAMING) ||
                hover_item.Text == UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_CATEGORY_TWIN_MIC_DIRECTIONALITY))&& enableDrop ||
                 (hover_item.Text == UITranslator.GetString(InspireStringEnums.InspireStringKeys.CUSTOM_SOUND_LIST_ALL))))
            {
                e.Effect = DragDropEffects.None;
                return;
            }
            // Only a payload stored as DragItemData gets Copy; other drags get None, yet the row
            // below is still highlighted.
            if (e.Data.GetData(typeof(DragItemData).ToString()) != null)
                e.Effect = DragDropEffects.Copy;
            else
            {
                e.Effect = DragDropEffects.None;
            }
            hover_item.BackColor = System.Drawing.Color.DarkBlue;
            hover_item.ForeColor = System.Drawing.Color.White;

            // Resets the previous row only when the pointer moved to a different one, so repeated
            // DragOver events over the same row keep its highlight.
            if (OldHoverItem != null && OldHoverItem != hover_item)
            {
                OldHoverItem.BackColor = System.Drawing.Color.Transparent;
                OldHoverItem.ForeColor = System.Drawing.Color.Black;
            }
            _OldHoverItem = hover_item;
        }

        /// <summary>
        /// Restores the last highlighted row's colours; the field is not cleared, so the next
        /// DragOver compares against that row again.
        /// </summary>
        private void lvCategories_DragLeave(object sender, EventArgs e)
        {
            if (OldHoverItem != null)
            {
                OldHoverItem.BackColor = System.Drawing.Color.Transparent;
                OldHoverItem.ForeColor = System.Drawing.Color.Black;
            }
        }

        /// <summary>
        /// Adds each dragged file to the category row it was dropped on, skipping files already
        /// present and warning once about them.
        /// </summary>
        private void lvCategories_DragDrop(object sender, DragEventArgs e)
        {
            ListView lv = (ListView)sender;
            Point cp = lv.PointToClient(new Point(e.X, e.Y));
            ListViewItem hover_item = lv.GetItemAt(cp.X, cp.Y);

            // Drops on the translated Custom category row are ignored here regardless of which
            // files are dragged.
            if (hover_item.Text == UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_CATEGORY_CUSTOM))
                return;

            // Stops when the payload is not a DragItemData, has no source list or holds no items.
            if (!e.Data.GetDataPresent(typeof(DragItemData).ToString()) || ((DragItemData)e.Data.GetData(typeof(DragItemData).ToString())).ListView == null
                || ((DragItemData)e.Data.GetData(typeof(DragItemData).ToString())).DragItems.Count == 0)
                return;

            DragItemData dragItemData = (DragItemData)e.Data.GetData(typeof(DragItemData).ToString());
            bool showWarning = false;

            // Each category row's Tag holds its Category, set when the list is filled.
            Category selectedCategory = (Category)hover_item.Tag;
            
            foreach (ListViewItem item in dragItemData.DragItems)
            {
                AudioFile audioFile = (AudioFile)item.Tag;
                // A file whose ID already exists in the target is skipped and flagged; others are
                // added as copies, so the target gets its own AudioFile instance. Example:
                // dropping files with IDs A and B on a category already holding B adds a copy of A
                // and shows one warning.
                if (selectedCategory.AudioFiles.Where(a=>a.ID == audioFile.ID).FirstOrDefault() != null)
                {
                    showWarning = true;
                }
                else
                {
                    _audioFilesManagementManager.AddAudioFileToSelectedCategory(audioFile.Copy(), selectedCategory);
                }
            }

            // Selects the first category row after the drop; with single selection this moves the
            // selection there and fires lvCategories_SelectedIndexChanged.
            lv.Items[0].Selected = true;

            if (showWarning)
            {
                SimpleCustomWpfMessageBox.Show(string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_WARNING_ABOUT_DUP_FILES), selectedCategory.DisplayName), selectedCategory.DisplayName, MessageBoxButtons.OK);
                // Resets the target row's highlight by calling the leave handler directly, since
                // this path ends without a DragLeave event.
                lvCategories_DragLeave(null, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Stores the clicked category in the manager and sets which category and file buttons are
        /// enabled.
        /// </summary>
        private void lvCategories_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView lvCategories = sender as ListView;
            // SelectedIndexChanged also fires when a row is deselected before another is selected,
            // so the count can be zero in between.
            if ((lvCategories).SelectedItems.Count > 0)
            {
                ListViewItem selectedItem = lvCategories.SelectedItems[0];
                _audioFilesManagementManager.SelectedCategory = (Category)selectedItem.Tag;

                // need to manage the state of the buttons btnEditCategory and btnDeleteCategory
                if (_audioFilesManagementManager.SelectedCategory.Type == "PFS")
                {
                    // Categories with Type "PFS" can be neither edited nor deleted.
                    EnableCategoryButtons(false);
                }
                else
                {
                    EnableCategoryButtons(true);
                }

                // Disable Audio File buttons
                // Clicking on another category needs to disable the audio file
                // buttons until a specific audio file is selected.
                EnableAudioFileButtons(false);
                // A selected category always allows adding files, even while edit and delete for
                // files stay disabled.
                EnableAddAudioFileButton(true);
            }
            else
            {
                // With no category selected, edit and delete for categories and all three file
                // buttons are disabled, and the file list is emptied; Add Category is not touched
                // by EnableCategoryButtons.
                EnableCategoryButtons(false);
                EnableAllAudioFileButtons(false);
                ListView lv = DirectedControls["lvAudioFiles"] as ListView;
                lv.Items.Clear();
            }

        }

        private void SetEnabledStateOfCategoryButtons(bool enabled)
        {
            GroupBox controlPanel = (GroupBox)DirectedControls["gbxCategory"];
            foreach (Button btn in controlPanel.Controls)
            {
                if (btn.Name == "btnAddCategory")
                    btn.Enabled = true;
                else
                    btn.Enabled = enabled;
            }
        }

        private void SetEnabledStateOfAudioFileButtons(bool enabled)
        {
            GroupBox controlPanel = (GroupBox)DirectedControls["gbxAudioFiles"];
            foreach (Button btn in controlPanel.Controls)
            {
                btn.Enabled = enabled;
            }
        }

        /// <summary>
        /// Does nothing for a null or empty array; otherwise sets Enabled on each control given.
        /// </summary>
        private void SetEnableStateOfRequestedButtons(Control[] buttons, bool enabled)
        {
            if (buttons == null || buttons.Length == 0)
                return;

            foreach (Control control in buttons)
                control.Enabled = enabled;
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Copies the selected rows' AudioFile tags into the manager, then sets the edit and delete
        /// file buttons from the selection.
        /// </summary>
        private void lvAudioFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView lv = sender as ListView;

            List<AudioFile> lisSelectedAudiofFiles = new List<AudioFile>();
            foreach (ListViewItem item in lv.SelectedItems)
            {
                lisSelectedAudiofFiles.Add((AudioFile)item.Tag);
            }
            // The manager's selection is replaced on every change, including with an empty list,
            // so DragOver always sees the rows currently selected.
            _audioFilesManagementManager.SelectedAudioFiles = lisSelectedAudiofFiles;

            if (lv.SelectedItems.Count == 1)
            {
                // A single Custom file, or a single copy, can be edited and deleted.
                if (_audioFilesManagementManager.SelectedAudioFiles[0].Type == "Custom" || _audioFilesManagementManager.SelectedAudioFiles[0].IsCopy)
                {
                    EnableAudioFileButtons(true);
                }
                else
                {
                    // A single built-in file inside a category of Type "Custom" can be removed
                    // from it but not edited; in any other category it can be neither.
                    if (_audioFilesManagementManager.SelectedCategory.Type == "Custom")
                    {
                        Button btnDeleteAudioFiles = (Button)DirectedControls["btnDeleteAudioFile"];
                        Button btnEditAudioFiles = (Button)DirectedControls["btnEditAudioFile"];
                        btnDeleteAudioFiles.Enabled = true;
                        btnEditAudioFiles.Enabled = false;
                    }
                    else
                    {
                        EnableAudioFileButtons(false);
                    }
                }
            }
            else if (lv.SelectedItems.Count > 1)
            {
                // With several files selected, delete is enabled only when every one has Type
                // "Custom", and edit stays disabled. Example: selecting two Custom files enables
                // delete; adding one built-in file to them disables both buttons.
                foreach (AudioFile audioFile in lisSelectedAudiofFiles)
                {
                    if (audioFile.Type != "Custom")
                    {
                        EnableAudioFileButtons(false);
                        return;
                    }
                }
                Button btnDeleteAudioFiles1 = (Button)DirectedControls["btnDeleteAudioFile"];
                Button btnEditAudioFiles1 = (Button)DirectedControls["btnEditAudioFile"];
                btnDeleteAudioFiles1.Enabled = true;
                btnEditAudioFiles1.Enabled = false;
            }
            else
            {
                EnableAudioFileButtons(false);
            }
        }

        /// <summary>
        /// Affects only Edit and Delete; Add Category keeps whatever state it has.
        /// </summary>
        private void EnableCategoryButtons(bool enabled)
        {
            Button btnDeleteCategory = (Button)DirectedControls["btnDeleteCategory"];
            Button btnEditCategory = (Button)DirectedControls["btnEditCategory"];
            btnDeleteCategory.Enabled = enabled;
            btnEditCategory.Enabled = enabled;
        }

        /// <summary>
        /// Sets edit and delete for files together; the Add button is left as it is.
        /// </summary>
        private void EnableAudioFileButtons(bool enabled)
        {
            Button btnDeleteAudioFiles = (Button)DirectedControls["btnDeleteAudioFile"];
            Button btnEditAudioFiles = (Button)DirectedControls["btnEditAudioFile"];
            btnDeleteAudioFiles.Enabled = enabled;
            btnEditAudioFiles.Enabled = enabled;
        }

        /// <summary>
        /// Sets all three file buttons to the same state, used when no category is selected.
        /// </summary>
        private void EnableAllAudioFileButtons(bool enabled)
        {
            Button btnAddAudioFiles = (Button)DirectedControls["btnAddAudioFile"];
            Button btnDeleteAudioFiles = (Button)DirectedControls["btnDeleteAudioFile"];
            Button btnEditAudioFiles = (Button)DirectedControls["btnEditAudioFile"];
            btnAddAudioFiles.Enabled = enabled;
            btnDeleteAudioFiles.Enabled = enabled;
            btnEditAudioFiles.Enabled = enabled;
        }

        private void EnableAddAudioFileButton(bool enabled)
        {
            Button btnAddAudioFiles = (Button)DirectedControls["btnAddAudioFile"];
            btnAddAudioFiles.Enabled = enabled;
        }

        /// <summary>
        /// Opens a modal dialog and does nothing after it closes, so any resulting change reaches
        /// the lists only through the manager's events.
        /// </summary>
        private void btnAddCategory_Click(object sender, EventArgs e)
        {
            AddEditAudioFileMgmtDialog addEditDialog = new AddEditAudioFileMgmtDialog(AudioFilesDialogType.AddCategoryDialog);
            addEditDialog.ShowDialog();
        }

        /// <summary>
        /// Same pattern in edit mode; the dialog receives only its type, not a category.
        /// </summary>
        private void btnEditCategory_Click(object sender, EventArgs e)
        {
            AddEditAudioFileMgmtDialog addEditDialog = new AddEditAudioFileMgmtDialog(AudioFilesDialogType.EditCategoryDialog);
            addEditDialog.ShowDialog();
        }

        /// <summary>
        /// Same pattern for adding a file; the dialog receives only its type.
        /// </summary>
        private void btnAddAudioFile_Click(object sender, EventArgs e)
        {
            AddEditAudioFileMgmtDialog addEditDialog = new AddEditAudioFileMgmtDialog(AudioFilesDialogType.AddAudioFileDialog);
            addEditDialog.ShowDialog();

        }

        /// <summary>
        /// Same pattern for editing a file; the button is enabled only for a single Custom file or
        /// copy.
        /// </summary>
        private void btnEditAudioFile_Click(object sender, EventArgs e)
        {
            AddEditAudioFileMgmtDialog addEditDialog = new AddEditAudioFileMgmtDialog(AudioFilesDialogType.EditAudioFileDialog);
            addEditDialog.ShowDialog();
        }

        /// <summary>
        /// Refills the file list for the manager's selected category. The first cell is the file
        /// path for custom files and the translated default-files text for the rest, the second
        /// cell the display name, and the Tag the AudioFile itself.
        /// </summary>
        private void _audioFilesManagementManager_SelectedCategoryChanged(object sender, EventArgs e)
        {
            ListView lvCategories = DirectedControls["lvCategories"] as ListView;
            ListView lvAudioFiles = DirectedControls["lvAudioFiles"] as ListView;

            lvAudioFiles.Items.Clear();
            foreach (AudioFile iAudioFile in _audioFilesManagementManager.SelectedCategory.AudioFiles)
            {
                string nameOfFile = iAudioFile.IsCustomAudioFile
                    ? iAudioFile.AudioFilePath
                    : (UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_DEFAULT_FILES));
                ListViewItem item = new ListViewItem(nameOfFile);

                item.SubItems.Add(iAudioFile.DisplayName);
                item.Tag = iAudioFile;
                lvAudioFiles.Items.Add(item);
            }
        }

        /// <summary>
        /// Rebuilds the category list from the manager and selects a starting row.
        /// </summary>
        private void _audioFilesManagementManager_CategoryListChanged(object sender, EventArgs e)
        {
            ListView lvCategories = DirectedControls["lvCategories"] as ListView;
            lvCategories.Items.Clear();
            ListViewItem listAll = null;
            foreach (Category iCategory in _audioFilesManagementManager.AllCategories)
            {
                // The category whose ID equals the translated default PFS title is never listed.
                if (iCategory.ID == UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILES_CATEGORY_DEFAULT_PFS_TITLE))
                    continue;
                ListViewItem item = new ListViewItem(iCategory.DisplayName);
                item.Tag = iCategory;
                lvCategories.Items.Add(item);
                if (iCategory.ID == "List All")
                {
                    listAll = item;
                }
            }
            // Prefers the "List All" row, otherwise the first row; selecting it fires
            // lvCategories_SelectedIndexChanged, which stores the category in the manager and
            // resets the buttons.
            if (listAll != null)
            {
                int indexOfItem = lvCategories.Items.IndexOf(listAll);
                lvCategories.Items[indexOfItem].Selected = true;
            }
            else
	        {
                lvCategories.Items[0].Selected = true;
	        }
            
        }

        /// <summary>
        /// When the category list gets focus with no file selected, edit and delete for files are
        /// disabled.
        /// </summary>
        private void lvCategories_GotFocus(object sender, System.EventArgs e)
        {
            ListView lvFileList = DirectedControls["lvAudioFiles"] as ListView;

            if (lvFileList.SelectedItems.Count == 0)
            {
                EnableAudioFileButtons(false);
            }
        }

        /// <summary>
        /// Rebuilds both lists after the manager reports changed data and reselects the manager's
        /// selected category.
        /// </summary>
        private void _audioFilesManagementManager_CategoryDataChanged(object sender, EventArgs e)
        {
            // Listeners of AudioFileManagementDataChanged are told before the lists are rebuilt.
            OnAudioFileManagmentDataChanged();
            ListView lvCategories = DirectedControls["lvCategories"] as ListView;
            ListView lvAudioFiles = DirectedControls["lvAudioFiles"] as ListView;
            lvCategories.Items.Clear();
            lvAudioFiles.Items.Clear();
            foreach (Category iCategory in _audioFilesManagementManager.AllCategories)
            {
                if (iCategory.ID == UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOFILES_CATEGORY_DEFAULT_PFS_TITLE))
                    continue;
                ListViewItem item = new ListViewItem(iCategory.DisplayName);
                item.Tag = iCategory;
                lvCategories.Items.Add(item);
            }

            if (_audioFilesManagementManager.SelectedCategory != null)
            foreach (AudioFile iAudioFile in _audioFilesManagementManager.SelectedCategory.AudioFiles)
            {
                // Unlike the selected-category handler, every file shows its path in the first
                // cell here.
                ListViewItem item = new ListViewItem(iAudioFile.AudioFilePath);
                item.SubItems.Add(iAudioFile.DisplayName);
                item.Tag = iAudioFile;
                lvAudioFiles.Items.Add(item);
            }

            // Example: with the selected category in the third listed row, FindIndex gives 2 and
            // that row is selected; a result of -1 becomes 0.
            int selectedItemIndex = 0;
            if (_audioFilesManagementManager.SelectedCategory != null)
            {
                // With no selected category, or one that is not listed, the first category item is
                // selected.
                selectedItemIndex = Math.Max(0, lvCategories.Items.Cast<ListViewItem>().ToList().FindIndex(i => object.Equals(i.Tag, _audioFilesManagementManager.SelectedCategory)));
            }
            // Setting Selected fires lvCategories_SelectedIndexChanged, which stores that row's
            // category in the manager and resets the buttons.
            lvCategories.Items[selectedItemIndex].Selected = true;

        }

        /// <summary>
        /// Asks for confirmation; the result is a string compared with CustomMessageBoxResult.Yes,
        /// and only a Yes removes the manager's selected category.
        /// </summary>
        private void btnDeleteCategory_Click(object sender, EventArgs e)
        {
            string result = SimpleCustomWpfMessageBox.Show(UITranslator.GetString(
                    InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_WARNING_AFTER_DEL_CAT_WILL_CHANGE_TO_LISTALL_MSG),
                    string.Empty, MessageBoxButtons.YesNo);
            if (CustomMessageBoxResult.Yes == result)
            {
                _audioFilesManagementManager.RemoveSelectedCategory();
            }
        }

        /// <summary>
        /// Asks for confirmation and, only on Yes, has the manager remove the selected files from
        /// the selected category.
        /// </summary>
        private void btnDeleteAudioFile_Click(object sender, EventArgs e)
        {
            string result = SimpleCustomWpfMessageBox.Show(UITranslator.GetString(
                    InspireStringEnums.InspireStringKeys.AUDIOFILEMGMT_REMOVE_AUDIO_FILE_MSG),
                    string.Empty, MessageBoxButtons.YesNo);
            if (CustomMessageBoxResult.Yes == result)
            {
                    _audioFilesManagementManager.RemoveSelectedAudioFileFromSelectedCategory();
            }
        }

        /// <summary>
        /// Raises AudioFileManagementDataChanged first, then stores the check box state as the
        /// picture preference.
        /// </summary>
        private void chkDisplayPicture_CheckedChanged(object sender, EventArgs e)
        {
            OnAudioFileManagmentDataChanged();
            AntiAliasCheckBox cb = sender as AntiAliasCheckBox;
            _audioFileManagementFacade.DisplayMediaPlayerPicture = cb.Checked;
        }
        /// <summary>
        /// Same as the picture handler, for the waveform preference.
        /// </summary>
        private void chkDisplayWaveform_CheckedChanged(object sender, EventArgs e)
        {
            OnAudioFileManagmentDataChanged();
            AntiAliasCheckBox cb = sender as AntiAliasCheckBox;
            _audioFileManagementFacade.DisplayMediaPlayerWaveform = cb.Checked;
        }
        /// <summary>
        /// Syncs the check box from the preference. The CheckedChanged handler is removed around
        /// the assignment so setting Checked does not call chkDisplayPicture_CheckedChanged, which
        /// would write the same value back and raise the data-changed event.
        /// </summary>
        private void _audioFileManagementFacade_DisplayMediaPlayerPictureChanged()
        {
            AntiAliasCheckBox cb = DirectedControls["chkDisplayPicture"] as AntiAliasCheckBox;
            cb.CheckedChanged -= new EventHandler(chkDisplayPicture_CheckedChanged);
            cb.Checked = _audioFileManagementFacade.DisplayMediaPlayerPicture;
            cb.CheckedChanged += new EventHandler(chkDisplayPicture_CheckedChanged);
        }

        /// <summary>
        /// Same detach, assign and reattach sequence for the waveform check box.
        /// </summary>
        private void _audioFileManagementFacade_DisplayMediaPlayerWaveformChanged()
        {
            AntiAliasCheckBox cb = DirectedControls["chkDisplayWaveform"] as AntiAliasCheckBox;
            cb.CheckedChanged -= new EventHandler(chkDisplayWaveform_CheckedChanged);
            cb.Checked = _audioFileManagementFacade.DisplayMediaPlayerWaveform;
            cb.CheckedChanged += new EventHandler(chkDisplayWaveform_CheckedChanged);
        }
        #endregion

        #region internal class for ListView Drag & Drop

        /// <summary>
        /// This class is used to store the data of the dragged audio files, so that it will be easy
        /// for the target listview to access the data that is being dropped on values. 
        /// </summary>
        private class DragItemData
        {
            /// <summary>
            /// Source list of the drag; DragDrop ignores a payload where it is null.
            /// </summary>
            private ListView _listView;
            /// <summary>
            /// Cloned ListViewItem objects whose Tags are the dragged AudioFile objects; when
            /// empty, DragDrop does nothing.
            /// </summary>
            private ArrayList _dragItems;

            public ListView ListView { get { return _listView; } }
            public ArrayList DragItems { get { return _dragItems; } }

            public DragItemData(ListView listView)
            {
                _listView = listView;
                _dragItems = new ArrayList();
            }

        }

        #endregion
    }
}
