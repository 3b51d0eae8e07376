/*
 * Shows a modal dialog where the user keeps a list of text options for one named shipping
 * preference, adding, renaming and deleting entries in a single-column list. Each add or edit
 * opens ShippingPreferenceEditingDialog and passes it a duplicate-check delegate. A passing check
 * sets a flag that AddEditPreference reads after that dialog returns OK, and only then does the
 * list change. The dialog closes only through OK or Cancel, which set a flag that the Closing
 * handler checks. OK copies the list into ConfirmedPreferenceOptions, while IsDirty,
 * LastPreferenceAdded and LastPreferenceRemoved report what happened during editing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.InteropServices;

using System.Windows.Forms;

using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.LayoutMgr;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main {
    /// <summary>
    /// Callers read the public properties after ShowDialog returns; ConfirmedPreferenceOptions
    /// holds data only if OK was clicked.
    /// </summary>
    public class ShippingPreferenceEditableOptionsDialog : DialogBase {
        #region Data Members.

        /// <summary>
        /// Created in CreatePreferenceGroup rather than InitializeComponent, so it is null until
        /// CreateControls runs; its item texts are the working copy of the options.
        /// </summary>
        private ListView lvPreferenceOptions;
        private RoundButton btnAdd;
        /// <summary>
        /// Edit and Delete start disabled and are enabled only while the list has a selection,
        /// which their click handlers rely on.
        /// </summary>
        private RoundButton btnEdit;
        private RoundButton btnDelete;
        private Container components = null;
        /// <summary>
        /// The same instance is kept for the dialog's life; btnOK_Click clears and refills it, so
        /// it stays empty if the user cancels.
        /// </summary>
        private ArrayList _ConfirmedPreferenceOptions = new ArrayList();
        /// <summary>
        /// Set by VerifyPreferenceValidity whenever a proposed value passes, for edits as well as
        /// adds; btnCancel_Click resets it to empty.
        /// </summary>
        private string _lastPreferenceAdded = String.Empty;
        /// <summary>
        /// Holds only the text of the most recent deletion; Cancel resets it to empty.
        /// </summary>
        private string _lastPreferenceRemoved = String.Empty;
        private string _PreferenceName;
        /// <summary>
        /// Set true by any applied add, edit or delete; nothing in this class sets it back to
        /// false.
        /// </summary>
        private bool _IsDirty;

        /// <summary>
        /// Win32 window-style bit for a vertical scroll bar, tested against the style value
        /// GetWindowLong returns for GWL_STYLE.
        /// </summary>
        private const int WS_VSCROLL = 0x00200000;
        private const int GWL_STYLE = -16;

        /// <summary>
        /// Reads a 32-bit window attribute from user32; with GWL_STYLE it returns the window's
        /// style bits.
        /// </summary>
        [DllImport("user32", EntryPoint="GetWindowLong")]
        static extern int GetWindowLong(IntPtr hwnd, int nIndex);

        /// <summary>
        /// Cleared by AddEditPreference before the editing dialog opens, then set by each duplicate
        /// check, so after that dialog closes it holds the result of the latest check.
        /// </summary>
        private bool _HasPreferenceEditBeenValidated;
        #endregion
       
        /// <summary>
        /// Stays false until OK or Cancel is clicked; while false, the Closing handler cancels
        /// every close request.
        /// </summary>
        private bool _IsOkayToClose;

        #region Construction.

        /// <summary>
        /// Private, so callers must supply a preference name and its options.
        /// </summary>
        private ShippingPreferenceEditableOptionsDialog() {}

        /// <summary>
        /// The name must be stored before CreateControls runs, because the group box caption reads
        /// it. Each element of preferenceOptions is cast to string by the foreach, so a non-string
        /// element throws.
        /// </summary>
        public ShippingPreferenceEditableOptionsDialog(string preferenceName, ArrayList preferenceOptions) {
            // Save our initialization args
            this._PreferenceName = preferenceName;
            
            // Sets the title and a provisional 350 by 420 client size, which is replaced below by
            // the size of the built layout.
            this.InitializeComponent();
            
            // Initialize our UI.
            LayoutControl layoutControl = this.CreateControls();
            this.Controls.Add(layoutControl);
            // Overrides the size from InitializeComponent so the form fits the auto-sized layout
            // exactly.
            this.ClientSize = layoutControl.Size;

            // Add preference options.
            foreach(string preference in preferenceOptions) {
                // Items can be added only after CreateControls, which creates the ListView.
                this.lvPreferenceOptions.Items.Add(preference);
            }

            // Insure the single ListView column is wide enough to account for the vertical scroll bar.
            this.InsurePreferenceOptionsColumnWidth();

            // Configure ourselves.
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            // With no control box there is no title-bar close button, leaving OK and Cancel as the
            // ways out.
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            // Hooks the handler that vetoes any close not started by OK or Cancel.
            this.Closing += new CancelEventHandler(this.ShippingPreferenceEditableOptionsDialog_Closing);
        }
        #endregion
        #region Destruction.
        
        /// <summary>
        /// Releases the components container if one exists, then lets the base form dispose itself
        /// and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Control Creation.

        private void InitializeComponent() {
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(350, 420);
            this.Name = "ShippingPreferenceEditableOptionsDialog";
            this.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.str_ShippingPreferenceEditableOptions_Title);
        }
        /// <summary>
        /// Fills the whole client area with a vertical gradient between two theme colors; the
        /// layout control has a transparent background, so the gradient shows through it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            // A gradient brush cannot be built over a zero-sized area, so painting is skipped when
            // the form has no width or height.
            if(this.Width > 0 && this.Height > 0) {
                using (LinearGradientBrush brush = 
                    new LinearGradientBrush(
                        this.ClientRectangle, 
                        ColorTheme.GetColor(ThemeColor.ButtonBackgroundGradientTop), 
                        ColorTheme.GetColor(ThemeColor.ButtonBackgroundGradientBottom), 
                        LinearGradientMode.Vertical)) {
                    e.Graphics.FillRectangle(brush, this.ClientRectangle);
                }
            }
        }
        #endregion

        #region Public Properties.

        /// <summary>
        /// True once any add, edit or delete has been applied, even if the user later clicks
        /// Cancel.
        /// </summary>
        public bool IsDirty { 
            get {
                return this._IsDirty;
            }
        }

        /// <summary>
        /// Returns the field itself, not a copy; it is filled only when OK is clicked.
        /// </summary>
        public ArrayList ConfirmedPreferenceOptions {
            get {
                return this._ConfirmedPreferenceOptions;
            }
        }

        /// <summary>
        /// The last value that passed a duplicate check, from either an add or an edit; empty after
        /// Cancel.
        /// </summary>
        public string LastPreferenceAdded {
            get {
                return this._lastPreferenceAdded;
            }
        }

        public string LastPreferenceRemoved {
            get {
                return this._lastPreferenceRemoved;
            }
        }

        #endregion

        #region Add/Edit/Delete 
        /// <summary>
        /// Builds the form's content as a two-row grid, with the preference group box on top and
        /// the OK/Cancel pair below, aligned right and bottom. AutoSize lets the grid size itself
        /// to its content, so the constructor can size the form from it.
        /// </summary>
        private LayoutControl CreateControls() {
            GridLayout gridLayout = new GridLayout(
                2, 1, 
                GridLayout.LayoutStyle.Dynamic, GridLayout.LayoutStyle.Dynamic);
            // We will size our control automatically to fit the content.
            gridLayout.AutoSize = true;
            gridLayout.TableStyle.TopPadding = 20;
            gridLayout.TableStyle.LeftPadding = 20;
            gridLayout.TableStyle.BottomPadding = 20;
            gridLayout.TableStyle.RightPadding = 20;
            gridLayout.TableStyle.VerticalCellSpacing = 20;
            LayoutControl layoutControl = new LayoutControl(gridLayout);
            layoutControl.BackColor = System.Drawing.Color.Transparent;

            using (new LayoutSentry(layoutControl, true)) {
                layoutControl.Controls.Add(this.CreatePreferenceGroup());

                LayoutControl okCancelControl = this.CreateOkCancelButtonContainer();
                gridLayout.SetCellStyle(okCancelControl, GridLayout.HAlign.Right, GridLayout.VAlign.Bottom);
                layoutControl.Controls.Add(okCancelControl);
            }

            return layoutControl;
        }

        /// <summary>
        /// Builds the group box, captioned with the preference name, that holds the option list
        /// above the Add/Edit/Delete row. It creates lvPreferenceOptions and, through
        /// CreateAddEditDeleteButtonContainer, the three buttons, so it must run before anything
        /// uses those fields.
        /// </summary>
        private OutlineGroupBox CreatePreferenceGroup() {
            GridLayout gridLayout = new GridLayout(
                2, 1, 
                GridLayout.LayoutStyle.Dynamic, GridLayout.LayoutStyle.Dynamic);
            // We will size our control automatically to fit the content.
            gridLayout.AutoSize = true;
            gridLayout.TableStyle.TopPadding = 20;
            gridLayout.TableStyle.LeftPadding = 15;
            gridLayout.TableStyle.BottomPadding = 10;
            gridLayout.TableStyle.RightPadding = 15;
            gridLayout.TableStyle.VerticalCellSpacing = 10;
            LayoutControl layoutControl = new LayoutControl(gridLayout);
            using (new LayoutSentry(layoutControl, true)) {
                this.lvPreferenceOptions = new ListView();
                this.lvPreferenceOptions.AllowDrop = false;
                ColumnHeader ch = new ColumnHeader();
                ch.Text = string.Empty;
                this.lvPreferenceOptions.Columns.AddRange(new ColumnHeader []{ch});
                this.lvPreferenceOptions.FullRowSelect = true;
                // With HideSelection off, the selected row stays highlighted while a button has
                // focus.
                this.lvPreferenceOptions.HideSelection = false;
                this.lvPreferenceOptions.GridLines = true;
                // One headerless column in Details view makes the list look like a plain list with
                // grid lines; InsurePreferenceOptionsColumnWidth sets the column width.
                this.lvPreferenceOptions.HeaderStyle = ColumnHeaderStyle.None;
                // Single selection matches the handlers, which act only on SelectedItems[0].
                this.lvPreferenceOptions.MultiSelect = false;
                this.lvPreferenceOptions.Name = "lvPreferenceOptions";
                this.lvPreferenceOptions.Size = new Size(250, 200);
                this.lvPreferenceOptions.TabIndex = 0;
                this.lvPreferenceOptions.View = System.Windows.Forms.View.Details;
                this.lvPreferenceOptions.ForeColor = ColorTheme.GetColor(ThemeColor.TextForegroundDark);
                this.lvPreferenceOptions.Font = FontTheme.GetFont(ThemeFont.TextFontLarge);
                this.lvPreferenceOptions.SelectedIndexChanged += new EventHandler(this.lvPreferenceOptions_SelectedIndexChanged);
                layoutControl.Controls.Add(this.lvPreferenceOptions);

                LayoutControl buttonContainer = this.CreateAddEditDeleteButtonContainer();
                // Makes the button row at least as wide as the 250-pixel list, or wider if the
                // three buttons need more room, so the row spans the list's width.
                buttonContainer.Width = Math.Max(((GridLayout)buttonContainer.Manager).MinimumLayoutSize.Width, lvPreferenceOptions.Width);
                gridLayout.SetCellStyle(buttonContainer, GridLayout.HAlign.Right, GridLayout.VAlign.Bottom);
                // The buttons exist only after CreateAddEditDeleteButtonContainer returns, so Edit
                // and Delete can be disabled only after this point; nothing is selected yet.
                layoutControl.Controls.Add(buttonContainer);

                // Explicitly set the state of our edit and delete buttons.
                this.btnEdit.Enabled = this.btnDelete.Enabled = false;
            }

            // The group box is sized to the inner layout control, whose auto-sized grid already
            // includes its padding.
            OutlineGroupBox container = new OutlineGroupBox();
            using (new LayoutSentry(container, true)) {
                container.Controls.Add(layoutControl);
                container.Name = "grpPreferenceContainer";
                container.Size = layoutControl.Size;
                container.BackColor = Color.Transparent;
                container.ForeColor = ColorTheme.GetColor(ThemeColor.TextForegroundDark);
                container.TabIndex = 0;
                container.TabStop = false;
                container.Text = this._PreferenceName;
                container.Font = FontTheme.GetFont(ThemeFont.TextFontBoldLarge);
                container.ForeColor = ColorTheme.GetColor(ThemeColor.TextForegroundDark);
                container.AntiAliased = true;
            }
            return container;
        }

        /// <summary>
        /// Lays out Add, Edit and Delete in one row of three columns with 10-pixel spacing. The
        /// middle column is fixed and the outer two are free, and each button gets its own
        /// horizontal alignment within its cell.
        /// </summary>
        private LayoutControl CreateAddEditDeleteButtonContainer() {
            GridLayout gridLayout = new GridLayout(
                1, 3, 
                GridLayout.LayoutStyle.Dynamic, GridLayout.LayoutStyle.Minimum);
            gridLayout.TableStyle.HorizontalCellSpacing = 10;
            LayoutControl layoutControl = new LayoutControl(gridLayout);
            gridLayout.SetColumnResizeMode(0, GridLayout.ResizeMode.Free);
            gridLayout.SetColumnResizeMode(1, GridLayout.ResizeMode.Fixed);
            gridLayout.SetColumnResizeMode(2, GridLayout.ResizeMode.Free);
            using (new LayoutSentry(layoutControl, true)) {
                this.btnAdd = new RoundButton();
                this.btnAdd.Name = "btnAdd";
                this.btnAdd.TabIndex = 0;
                this.btnAdd.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.str_ShippingPreferenceEditableOptions_AddButton);
                this.btnAdd.Size = new Size(60, 23);
                this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
                ThemeManager.Instance.ApplyTheme(this.btnAdd, RoundButtonTheme.DialogButtonNonFlipped);
                gridLayout.SetCellStyle(btnAdd, GridLayout.HAlign.Trailing, GridLayout.VAlign.Bottom);
                layoutControl.Controls.Add(this.btnAdd);

                this.btnEdit = new RoundButton();
                this.btnEdit.Name = "btnEdit";
                this.btnEdit.TabIndex = 1;
                this.btnEdit.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.str_ShippingPreferenceEditableOptions_EditButton);
                this.btnEdit.Size = new Size(60, 23);
                this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
                ThemeManager.Instance.ApplyTheme(this.btnEdit, RoundButtonTheme.DialogButtonNonFlipped);
                gridLayout.SetCellStyle(btnEdit, GridLayout.HAlign.Leading, GridLayout.VAlign.Bottom);
                layoutControl.Controls.Add(this.btnEdit);

                this.btnDelete = new RoundButton();
                this.btnDelete.Name = "btnDelete";
                this.btnDelete.TabIndex = 2;
                this.btnDelete.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.str_ShippingPreferenceEditableOptions_DeleteButton);
                this.btnDelete.Size = new Size(60, 23);
                this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
                ThemeManager.Instance.ApplyTheme(this.btnDelete, RoundButtonTheme.DialogButtonNonFlipped);
                gridLayout.SetCellStyle(btnDelete, GridLayout.HAlign.Center, GridLayout.VAlign.Bottom);
                layoutControl.Controls.Add(this.btnDelete);

                // Takes the grid's minimum height so the row is only as tall as the layout needs.
                layoutControl.Height = gridLayout.MinimumLayoutSize.Height;
            }

            return layoutControl;
        }

        /// <summary>
        /// Builds the OK and Cancel pair. Each button carries a DialogResult and a click handler,
        /// and the handlers set the flag that lets the Closing handler allow the close.
        /// </summary>
        private LayoutControl CreateOkCancelButtonContainer() {
            GridLayout buttonGridLayout = new GridLayout(
                1, 2, 
                GridLayout.LayoutStyle.Dynamic, GridLayout.LayoutStyle.Dynamic);
            buttonGridLayout.TableStyle.HorizontalCellSpacing = 10;

            LayoutControl buttonLayoutControl = new LayoutControl(buttonGridLayout);
            using (new LayoutSentry(buttonLayoutControl, true)) {
                RoundButton ok = new RoundButton();
                ok.Name = "btnOK";
                ok.Size = new Size(80, 27);
                ok.DialogResult = System.Windows.Forms.DialogResult.OK;
                ok.TabIndex = 1;
                ok.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.str_OK);
                ok.Click += new EventHandler(this.btnOK_Click);
                ThemeManager.Instance.ApplyTheme(ok, RoundButtonTheme.DialogButton);
                // Column 0 can resize freely, and both buttons align to the trailing edge of their
                // cells.
                buttonGridLayout.SetColumnResizeMode(0, GridLayout.ResizeMode.Free);
                buttonGridLayout.SetCellStyle(ok, GridLayout.HAlign.Trailing, GridLayout.VAlign.Bottom);
                buttonLayoutControl.Controls.Add(ok);

                RoundButton cancel = new RoundButton();
                cancel.Name = "btnCancel";
                cancel.Size = new Size(80, 27);
                cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                cancel.TabIndex = 2;
                cancel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.str_Cancel);
                cancel.Click += new EventHandler(this.btnCancel_Click);
                ThemeManager.Instance.ApplyTheme(cancel, RoundButtonTheme.DialogButton);
                buttonGridLayout.SetCellStyle(cancel, GridLayout.HAlign.Trailing, GridLayout.VAlign.Bottom);
                buttonLayoutControl.Controls.Add(cancel);

                buttonLayoutControl.Height = buttonGridLayout.MinimumLayoutSize.Height;
            }
                
            return buttonLayoutControl;
        }

        /// <summary>
        /// Sets the single column to the list width minus 4, minus the system scroll-bar width when
        /// a vertical bar shows. Example: a 250-pixel list gives 246, or 229 with a 17-pixel bar.
        /// It runs again after each add or delete so the column follows the bar as it appears or
        /// disappears.
        /// </summary>
        private void InsurePreferenceOptionsColumnWidth() {
            int newWidth = lvPreferenceOptions.Width - 4;
            if(IsVerticalScrollBarVisible(lvPreferenceOptions)) {
                newWidth -= SystemInformation.VerticalScrollBarWidth;
            }
            this.lvPreferenceOptions.Columns[0].Width = newWidth;
        }

        /// <summary>
        /// Tests the vertical scroll-bar bit in the control's window style. It returns false before
        /// the handle exists, because reading Handle would force the handle to be created. As a
        /// result, during construction the column gets the full width.
        /// </summary>
        internal static bool IsVerticalScrollBarVisible(Control ctrl) {
            if(!ctrl.IsHandleCreated) return false;
            return ((GetWindowLong(ctrl.Handle, GWL_STYLE) & WS_VSCROLL) != 0);
        }
        #endregion

        #region Editing State Validation.

        /// <summary>
        /// Add mode: any existing item with the same text counts as a duplicate.
        /// </summary>
        private bool VerifyAddPreferenceValidity(string proposedPreferenceValue) {
            return this.VerifyPreferenceValidity(proposedPreferenceValue, false);
        }

        /// <summary>
        /// Edit mode: the selected item may keep its own text, so saving an unchanged value passes.
        /// </summary>
        private bool VerifyEditPreferenceValidity(string proposedPreferenceValue) {
            return this.VerifyPreferenceValidity(proposedPreferenceValue, true);
        }

        /// <summary>
        /// Rejects a value that exactly matches an existing item using case-sensitive ordinal
        /// comparison, except in edit mode when the match is the selected item. Example: with items
        /// Ground and Air and Air selected, editing to Air passes, editing to Ground fails, adding
        /// Air fails and adding air passes. On failure it shows a message naming the duplicate; on
        /// success it records the value as LastPreferenceAdded.
        /// </summary>
        private bool VerifyPreferenceValidity(string proposedPreferenceValue, bool editingSelectedPreference) {
            foreach(ListViewItem item in lvPreferenceOptions.Items) {
                if(proposedPreferenceValue == item.Text) { 
                    if(!editingSelectedPreference || !item.Selected) {
                        SimpleCustomWpfMessageBox.Show(
                            string.Format(
                                System.Globalization.CultureInfo.CurrentCulture, 
                                UITranslator.GetString(InspireStringEnums.InspireStringKeys.str_ShippingPreferenceEditableOptions_DuplicatePreferenceOption), 
                                item.Text), 
                            string.Empty, 
                            MessageBoxButtons.OK, 
                            CustomMessageBoxIcon.Information, 
                            String.Empty, 
                            (ITopMostDialogOwner)null, 
                            false);
                        // Marks the check as failed, so AddEditPreference leaves the list
                        // unchanged even if the editing dialog still returns OK.
                        this._HasPreferenceEditBeenValidated = false;
                        return false;
                    }
                }
            }
            this._HasPreferenceEditBeenValidated = true;
            // Recorded as soon as the check passes, before the editing dialog has closed.
            this._lastPreferenceAdded = proposedPreferenceValue;
            return true;
        }
        #endregion

        #region Event Handlers.

        /// <summary>
        /// Handles both Add and Edit: an empty initial value means add, and anything else replaces
        /// the selected item's text. The list changes only when the editing dialog returns OK,
        /// reports itself dirty, and a duplicate check passed while it was open.
        /// </summary>
        private void AddEditPreference(string initialPreferenceValue, ShippingPreferenceEditingDialog.VerifyPreferenceValidityDelegate verifyPreferenceValidityDelegate) {
            // Reset our has been validated flag.
            this._HasPreferenceEditBeenValidated = false;
            // Launch the add/edit dialog.
            ShippingPreferenceEditingDialog addEditDialog = new ShippingPreferenceEditingDialog(this._PreferenceName, initialPreferenceValue, verifyPreferenceValidityDelegate);
            if(addEditDialog.ShowDialog(this) == DialogResult.OK) {
                // Only change if we are dirty and have been through validity check as modeless editing delegate does not trap return value of EditAccess
                if(addEditDialog.IsDirty && this._HasPreferenceEditBeenValidated) {
                    // An empty initial value marks an add. The new item is appended at the end,
                    // and the column width is rechecked because a scroll bar may now appear.
                    if(initialPreferenceValue == string.Empty) {
                        lvPreferenceOptions.Items.Add(addEditDialog.PreferenceValue);
                        this.InsurePreferenceOptionsColumnWidth();
                    }
                    else {
                        // The edit path relies on the item selected when Edit was clicked still
                        // being selected; the modal editing dialog keeps the user from changing
                        // the selection meanwhile.
                        lvPreferenceOptions.SelectedItems[0].Text = addEditDialog.PreferenceValue;                    
                    }
                    this._IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Starts an add with an empty initial value and the add-mode duplicate check.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e) {
            this.AddEditPreference(
                string.Empty, 
                new ShippingPreferenceEditingDialog.VerifyPreferenceValidityDelegate(this.VerifyAddPreferenceValidity));

        }

        private void btnEdit_Click(object sender, EventArgs e) {
            // Guards against Edit being triggered with no selection.
            if(lvPreferenceOptions.SelectedItems.Count > 0) {
                this.AddEditPreference(
                    lvPreferenceOptions.SelectedItems[0].Text, 
                    new ShippingPreferenceEditingDialog.VerifyPreferenceValidityDelegate(this.VerifyEditPreferenceValidity));
            }
        }

        /// <summary>
        /// Asks for confirmation using the selected item's text and removes the item only on Yes.
        /// It assumes a selection exists, which holds because Delete is enabled only while one
        /// does.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e) {

            string questionStr = string.Format(
                System.Globalization.CultureInfo.CurrentCulture,
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.str_ShippingPreferenceEditableOptions_DeletePromptDesc), 
                lvPreferenceOptions.SelectedItems[0].Text);
            string result = SimpleCustomWpfMessageBox.Show(
                questionStr, 
                string.Empty, 
                MessageBoxButtons.YesNo, 
                CustomMessageBoxIcon.Question, 
                String.Empty, 
                (ITopMostDialogOwner)null, 
                false);
            // The message box returns a string, which is compared with CustomMessageBoxResult.Yes.
            if(CustomMessageBoxResult.Yes == result) {
                ListViewItem item = lvPreferenceOptions.SelectedItems[0];
                this._lastPreferenceRemoved = item.Text;
                lvPreferenceOptions.Items.Remove(item);
                // Removing an item may hide the scroll bar, so the column width is recomputed.
                this.InsurePreferenceOptionsColumnWidth();
                this._IsDirty = true;
            }
        }

        /// <summary>
        /// Copies the list's current texts in display order into ConfirmedPreferenceOptions,
        /// replacing any earlier contents.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e) {
            // Save the new preference options.
            this._ConfirmedPreferenceOptions.Clear();
            foreach(ListViewItem item in lvPreferenceOptions.Items) {
                this._ConfirmedPreferenceOptions.Add(item.Text);
            }
            // Indicate the dialog can be closed.
            this._IsOkayToClose = true;
            // The flag must be set before Close, or the Closing handler would cancel the close.
            this.Close();
        }

        /// <summary>
        /// Clears the last-added and last-removed values but leaves IsDirty and
        /// ConfirmedPreferenceOptions unchanged.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e) {
            // Indicate the dialog can be closed and clear the last preference actions.
            this._lastPreferenceAdded = String.Empty;
            this._lastPreferenceRemoved = String.Empty;
            this._IsOkayToClose = true;
            // The flag is set first so the Closing handler lets this close through.
            this.Close();
        }

        /// <summary>
        /// Cancels every close attempt, whatever its source, until OK or Cancel has set the flag.
        /// </summary>
        private void ShippingPreferenceEditableOptionsDialog_Closing(object sender, CancelEventArgs e) {
            // Close only when they hit cancel or OK.
            if(!_IsOkayToClose) {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Keeps Edit and Delete enabled only while an item is selected; with MultiSelect off, at
        /// most one item can be selected.
        /// </summary>
        private void lvPreferenceOptions_SelectedIndexChanged(object sender, System.EventArgs e) {
            ListView lv = sender as ListView;
            this.btnEdit.Enabled = this.btnDelete.Enabled = lv.SelectedItems.Count > 0;
        }
        #endregion
    }
}
