/*
 * Builds the add and edit category dialog on top of the base decorator's OK and Cancel buttons.
 * Decorate adds a name label and a text box and registers both in DirectedControls by name. It
 * then shows the dialog and sets the caption and any prefilled text from the dialog type. The OK
 * handler fetches the text box by its name and rejects an empty name or an ID already in
 * AllCategories. Otherwise it either adds a new "Custom" category or replaces the selected one,
 * and only then closes the dialog. Decorate must run before OK is clicked, because the handler
 * needs the registered text box.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.CustomMessageCore;

namespace Zenrovio.Inspire.Main
{
    public class AddEditCategoryDecorator : AddEditAudioFileMgmtDecoratorBase
    {
        #region Constructors
        public AddEditCategoryDecorator(AudioFilesManagementManager audioFilesMgmtManager, Control dialogForm)
            :
            base(audioFilesMgmtManager, dialogForm)
        {
        }

        #endregion Constructors

        #region Methods
        /// <summary>
        /// Should be called to decorate a dialog to be used to add or edit a category.
        /// </summary>
        public override void Decorate()
        {
            // The base call adds the OK and Cancel buttons and wires OK to btnOk_Click, which this
            // class overrides.
            base.Decorate();
            System.Windows.Forms.TextBox categoryTextBox;

            using (new LayoutSentry(_dialogForm, true))
            {
                System.Windows.Forms.Label categoryLabel = new AntiAliasLabel();
                categoryLabel.Text = UITranslator.GetString(InspireStringKeys.String_BtnCategoryName);
                categoryLabel.Name = "lblCategoryName";

                categoryLabel.Font = FontTheme.GetFont(ThemeFont.TabWidgetRoundButton);

                categoryLabel.ForeColor = ColorTheme.GetColor(ThemeColor.NavigationBarHeadingTextColor);

                categoryLabel.BackColor = Color.Transparent;
                categoryLabel.Location = new Point(20, 5);
                categoryLabel.Width = 150;

                categoryLabel.Anchor = AnchorStyles.Top
                                        | AnchorStyles.Left;

                _dialogForm.Controls.Add(categoryLabel);
                // The Name doubles as the hashtable key, so btnOk_Click and
                // DisplayDuplicateCategoryMessageBox can only find these controls while the names
                // and keys stay the same; ForceShow and ForceHide also act on every control
                // registered here.
                DirectedControls.Add(categoryLabel.Name, categoryLabel);

                categoryTextBox = new TextBox();
                categoryTextBox.Name = "txtCategoryName";
                // The box sits 5 pixels under the label's bottom edge, so with the label at y = 5
                // its top is the label height plus 10.
                categoryTextBox.Location = new Point(20, categoryLabel.Bottom + 5);
                categoryTextBox.Width = 300;

                _dialogForm.Controls.Add(categoryTextBox);
                DirectedControls.Add(categoryTextBox.Name, categoryTextBox);
            }

            // The form is made visible before Focus is called, because a control on a hidden form
            // cannot take focus.
            _dialogForm.Visible = true;

            categoryTextBox.Focus();

            if (_dialogForm.DialogType == AudioFilesDialogType.EditCategoryDialog)
            {
                // Only categories of type "Custom" get their ID prefilled and selected; for other
                // types the box starts empty, though the caption still says edit.
                if (_audioFilesMgmtManager.SelectedCategory.Type == "Custom")
                {
                    categoryTextBox.Text = _audioFilesMgmtManager.SelectedCategory.ID;
                    categoryTextBox.SelectAll();
                }
                _dialogForm.Text = UITranslator.GetString(InspireStringKeys.String_EditCategoryCaption);
            }
            else
            {
                _dialogForm.Text = UITranslator.GetString(InspireStringKeys.String_AddCategoryCaption);
            }
        }

        protected override void btnOk_Click(object sender, EventArgs e)
        {
            base.btnOk_Click(sender, e);

            TextBox categoryTextBox = DirectedControls["txtCategoryName"] as TextBox;

            // Only a zero-length name is refused here, so a name made of spaces passes; the dialog
            // stays open after the warning.
            if (categoryTextBox.Text.Length < 1)
            {
                SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.String_EmptyCategoryNameMsg),
                                                string.Empty, MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);
                categoryTextBox.Focus();
                categoryTextBox.SelectAll();
            }
            else
            {
                if (_dialogForm.DialogType == AudioFilesDialogType.AddCategoryDialog)
                {
                    // A new category is always typed "Custom" and built from the typed text, and
                    // its ID is checked against AllCategories before it is added.
                    Category newCategory = new Category(categoryTextBox.Text, "Custom", categoryTextBox.Text);
                    if (_audioFilesMgmtManager.AllCategories.Contains(newCategory.ID) == true)
                    {
                        DisplayDuplicateCategoryMessageBox(newCategory.ID);
                        return;
                    }
                    _audioFilesMgmtManager.AddCategory(newCategory);
                }
                else if (categoryTextBox.Text != _audioFilesMgmtManager.SelectedCategory.ID)
                {
                    // The renamed category takes over the selected category's AudioFiles so they
                    // are kept. When the text equals the current ID, no update is made and the
                    // dialog simply closes.
                    AudioFiles affs = _audioFilesMgmtManager.SelectedCategory.AudioFiles;
                    Category newCategory = new Category(categoryTextBox.Text, "Custom", categoryTextBox.Text, affs);

                    if (_audioFilesMgmtManager.AllCategories.Contains(newCategory.ID) == false)
                    {
                        _audioFilesMgmtManager.UpdateSelectedCategory(newCategory);
                    }
                    else
                    {
                        DisplayDuplicateCategoryMessageBox(newCategory.ID);
                        return;
                    }
                }

                // Reached after a successful add, a rename, or an edit that left the name
                // unchanged; each rejection returns earlier and keeps the dialog open.
                _dialogForm.Close();
            }
       }

        private void DisplayDuplicateCategoryMessageBox(string categoryID)
        {
            TextBox categoryTextBox = DirectedControls["txtCategoryName"] as TextBox;
            // The localized format string is filled from the text box's current text.
            SimpleCustomWpfMessageBox.Show(
                            String.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.String_CategoryAlreadyExistMsg),
                                            categoryTextBox.Text),
                            UITranslator.GetString(InspireStringKeys.String_DuplicateCategoryCaption),
                            MessageBoxButtons.OK,
                            CustomMessageBoxIcon.Warning);
            // Focus and selection go back to the name so the user can type over it at once.
            categoryTextBox.Focus();
            categoryTextBox.SelectAll();
        }
        #endregion Methods
    }
}
