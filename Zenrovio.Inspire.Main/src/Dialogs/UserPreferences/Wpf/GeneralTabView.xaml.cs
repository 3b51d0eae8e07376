using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    /// <summary>
    /// A user control for the general tab
    /// </summary>
    public partial class GeneralTabView : UserControl
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public GeneralTabView()
        {
            // Builds the four lock-code boxes declared in the XAML; only the first three have
            // TextChanged handlers, so focus never moves past the fourth box.
            InitializeComponent();
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Catches the keypress on a lock code TextBox
        /// </summary>
        /// <param name="sender">the TextBox that was selected</param>
        /// <param name="e">Event arguments</param>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // && binds tighter than ||, so four keys pass: keypad digits, top-row digits with
            // neither Shift held (Shift turns them into symbols), Delete and Backspace.
            if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 ||
                (e.Key >= Key.D0 && e.Key <= Key.D9 && !Keyboard.IsKeyDown(Key.LeftShift) &&
                 !Keyboard.IsKeyDown(Key.RightShift)) || e.Key == Key.Delete || e.Key == Key.Back)
            {
                // Left unhandled so the TextBox receives the key.
                e.Handled = false;
            }
            else
            {
                // Every other key, navigation keys included, is swallowed before the TextBox sees
                // it.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Moves focus to the next digit if this one has been changed.
        /// Strictly speaking, the textbox does not have to contain text,
        /// because it might have been deleted, so focus would be better
        /// placed in that control. (The viewmodel blanks out a deleted
        /// control.) However, since there's only one form of input,
        /// there is no need to check that the text is null or white
        /// space. But the space does have to be there.
        /// </summary>
        private void tbLockCode1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Focus moves only when a digit arrives. A deletion leaves the box empty and keeps
            // focus where it is.
            if (!String.IsNullOrWhiteSpace(this.tbLockCode1.Text))
            {
                this.tbLockCode2.Focus();
                this.tbLockCode2.SelectAll();
            }
        }

        /// <summary>
        /// Moves focus to the next digit if this one has been changed.
        /// Strictly speaking, the textbox does not have to contain text,
        /// because it might have been deleted, so focus would be better
        /// placed in that control. (The viewmodel blanks out a deleted
        /// control.) However, since there's only one form of input,
        /// there is no need to check that the text is null or white
        /// space. But the space does have to be there.
        /// </summary>
        private void tbLockCode2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!String.IsNullOrWhiteSpace(this.tbLockCode2.Text))
            {
                this.tbLockCode3.Focus();
                this.tbLockCode3.SelectAll();
            }
        }

        /// <summary>
        /// Moves focus to the next digit if this one has been changed.
        /// Strictly speaking, the textbox does not have to contain text,
        /// because it might have been deleted, so focus would be better
        /// placed in that control. (The viewmodel blanks out a deleted
        /// control.) However, since there's only one form of input,
        /// there is no need to check that the text is null or white
        /// space. But the space does have to be there.
        /// </summary>
        private void tbLockCode3_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!String.IsNullOrWhiteSpace(this.tbLockCode3.Text))
            {
                this.tbLockCode4.Focus();
                this.tbLockCode4.SelectAll();
            }
        }

        /// <summary>
        /// Selecting the whole content on click makes the next digit replace the existing one
        /// instead of being added to it.
        /// </summary>
        private void tbLockCode_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var textBox = sender as TextBox;
            // Works for any control that raises this handler. A sender that is not a TextBox gives
            // null here.
            textBox.SelectAll();
        }

        /// <summary>
        /// Catches the click even from the toggle button and sets the model.
        /// </summary>
        /// <param name="sender">the toggle button</param>
        /// <param name="e">Event arguments for a RoutedEvent.</param>
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            var toggleButton = sender as System.Windows.Controls.Primitives.ToggleButton;
            // Forces the button back to checked, so clicking an already-checked toggle never
            // unchecks it.
            toggleButton.IsChecked = true;
        }

        #endregion
    }
}
