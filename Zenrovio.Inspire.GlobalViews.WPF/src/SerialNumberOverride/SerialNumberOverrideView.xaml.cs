/*
 * Keeps a 16-character code entry box formatted as four groups of four separated by hyphens, with
 * the caret never resting on a hyphen. The key-down handler runs before the text changes: it
 * admits only letters and digits, blocks new characters once 16 are present, and steps the caret
 * over hyphens for Delete and Backspace. The text-changed handler then strips the hyphens, updates
 * the view model's flags, reinserts the hyphens and trims the text.
 */
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.GlobalViews.WPF.SerialNumberOverride
{
    /// <summary>
    /// Interaction logic for SerialNumberOverrideView.xaml
    /// </summary>
    public partial class SerialNumberOverrideView : UserControl
    {
        public SerialNumberOverrideView()
        {
            InitializeComponent();

            Loaded += SerialNumberOverrideView_Loaded;
        }

        private void SerialNumberOverrideView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            CodeEntryTextBox.Focus();
        }

        private void CodeEntryTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // The caret position is taken before reformatting and restored at the end, since
            // assigning Text moves it.
            int index = textBox.CaretIndex;
            string code = textBox.Text.Replace("-", String.Empty);
            SerialNumberOverrideViewModel viewModel = (SerialNumberOverrideViewModel)DataContext;
            // Valid only at exactly 16 code characters; FireCanExecuteChanged makes anything bound
            // to the begin command re-query CanExecute, and any edit clears the earlier outcome
            // flags.
            viewModel.IsValid = code.Length == 16;
            ((DelegateCommand)viewModel.BeginCommand).FireCanExecuteChanged();
            viewModel.Failed = false;
            viewModel.Succeeded = false;

            // Insert positions count the hyphens already added: "ABCDEFGH" becomes "ABCD-EFGH",
            // which is 9 long and so becomes "ABCD-EFGH-", giving a trailing hyphen once a group
            // is full.
            if (code.Length >= 4)
            {
                code = code.Insert(4, "-");
            }
            if (code.Length >= 9)
            {
                code = code.Insert(9, "-");
            }
            if (code.Length >= 14)
            {
                code = code.Insert(14, "-");
            }

            // Typing the fourth character leaves the caret at 4, just before the new hyphen; it
            // moves to 5 so typing continues in the next group.
            if (code.Length > index && code[index] == '-')
            {
                index++;
            }

            // 19 is 16 code characters plus three hyphens; longer pasted text is cut.
            if (code.Length > 19)
            {
                code = code.Remove(19);
            }

            textBox.Text = code;
            textBox.CaretIndex = index;
        }

        private void CodeEntryTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var textBox = sender as TextBox;

            if (e.Key == Key.Left && textBox.CaretIndex > 0)
            {
                textBox.CaretIndex--;
                e.Handled = true;
            }
            else if (e.Key == Key.Right && textBox.CaretIndex < textBox.Text.Length)
            {
                textBox.CaretIndex++;
                e.Handled = true;
            }
            else if (e.Key == Key.Delete)
            {
                if (!String.IsNullOrEmpty(textBox.SelectedText))
                {
                    return;
                }

                if (textBox.Text.Length > textBox.CaretIndex)
                {
                    // Stepping past the hyphen makes Delete remove the next code character, since
                    // removing only the hyphen would be undone by the reformatting.
                    if (textBox.Text[textBox.CaretIndex] == '-')
                    {
                        textBox.CaretIndex++;
                    }
                }
            }
            else if (e.Key == Key.Back)
            {
                if (textBox.CaretIndex == 0)
                {
                    return;
                }

                if (!String.IsNullOrEmpty(textBox.SelectedText))
                {
                    return;
                }

                if (textBox.Text[textBox.CaretIndex - 1] == '-')
                {
                    textBox.CaretIndex--;
                }
            }
            else
            {
                // Digits from either the top row or the numpad count; shifted digits are refused,
                // while letters pass with or without Shift.
                bool isNumeric = (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key >= Key.D0 && e.Key <= Key.D9);
                bool isAlpha = e.Key >= Key.A && e.Key <= Key.Z;
                bool isShiftDown = (e.KeyboardDevice.Modifiers & ModifierKeys.Shift) != 0;

                if (((isNumeric && !isShiftDown) || isAlpha))
                {
                    // Typing over a selection that holds code characters replaces them, so the
                    // 16-character limit blocks a key only when nothing but hyphens is selected.
                    if (String.IsNullOrEmpty(textBox.SelectedText.Replace("-", String.Empty)))
                    {
                        if (textBox.Text.Replace("-", String.Empty).Length >= 16)
                        {
                            e.Handled = true;
                        }
                    }
                }
                else
                {
                    e.Handled = true;
                }
            }
        }
    }
}
