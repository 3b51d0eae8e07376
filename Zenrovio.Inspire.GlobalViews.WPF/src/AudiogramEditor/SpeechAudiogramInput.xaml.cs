/*
 * Handles typed speech test values in the audiogram editor's text boxes, each of which carries its
 * SpeechType in Tag. Keystrokes are filtered as they arrive, Return or leaving the box commits the
 * text through UpdateSpeechPoint, and Delete clears the value through DeleteSpeechPoint.
 * Committing range-checks the number and writes it to the matching property of the
 * AudiogramEditorViewModel found in DataContext; empty text or Delete sets that property to null
 * via SetToNullValue. Invalid input is never written; the box is refreshed from the view model
 * instead.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;


namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    /// <summary>
    /// Interaction logic for SpeechAudiogramInput.xaml
    /// </summary>
    public partial class SpeechAudiogramInput : UserControl
    {
        public SpeechAudiogramInput()
        {
            InitializeComponent();
        }

        // Commits the typed value on Return and clears the speech point on Delete.
        private void KeyDownHandler(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (textBox != null)
            {
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    UpdateSpeechPoint(textBox);
                    // Stops the key from routing on to parent elements once the value is
                    // committed.
                    e.Handled = true;
                }
                else if (e.Key == Key.Delete)
                {
                    // Delete clears the whole value, whatever the caret position or selection.
                    DeleteSpeechPoint(textBox);
                    e.Handled = true;
                }
            }
        }
        
        // Allow only numbers(short) and the hyphen character(-), and confirm that hyphen isn't repeated
        private void PreviewTextInputHandler(object sender, TextCompositionEventArgs e)
        {
            short typedNumber;
            TextBox textBox = sender as TextBox;
            if(textBox != null)
            {
                // Each chunk of input, normally one character, must parse as a short on its own,
                // so digits pass while letters, spaces and '+' are rejected.
                if (!short.TryParse(e.Text, out typedNumber))
                {
                    // A non-number is let through only if it is '-' and the box is still empty, so
                    // '-5' can be typed but '5-' or '--' cannot; the check looks at the whole
                    // text, not the caret position.
                    if (!e.Text.Equals("-") || !String.IsNullOrEmpty(textBox.Text))
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Commits on focus loss, so tabbing or clicking away saves the value too, and empty text
        /// at that point clears it.
        /// </summary>
        private void TextInputLostFocusHandler(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                UpdateSpeechPoint(textBox);
            }
        }

        // We preview the Key event for Space (and thus the TextBox level) so that we don't trigger EnterKeyUp of the parent component.
        private void TextInputPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        // convert the text box string input to short and update view model property.  If the
        // input was not parsable to a valid value, refresh the binding target so that the text box
        // shows the view model's value again.
        private void UpdateSpeechPoint(TextBox textBox)
        {
            // Looked up on each commit, so a missing or differently typed DataContext means
            // nothing is written, though an invalid entry is still reset from its binding.
            AudiogramEditorViewModel viewModel = this.DataContext as AudiogramEditorViewModel;
            if (!string.IsNullOrEmpty(textBox.Text) && !string.IsNullOrWhiteSpace(textBox.Text))
            {
                // an input that cannot be parsed is handled like an out-of-range one.
                short shortValue;
                // Text that does not fit a short, such as '40000' or '12a', fails here and is
                // reset below like an out-of-range number.
                bool isParsed = short.TryParse(textBox.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out shortValue);
                // Tag must hold a SpeechType; the cast throws for anything else.
                SpeechType speechType = (SpeechType)textBox.Tag;

                // adjust validation range for WR-related fields
                var minValid = -10;
                // The default range of -10 to 130 covers MCL, UCL, SRT and the WR presentation
                // levels; only the three WR percent fields switch to 0 to 100 below.
                var maxValid = 130;

                if (speechType == SpeechType.WrBin ||
                    speechType == SpeechType.WrLeft ||
                    speechType == SpeechType.WrRight)
                {
                    minValid = 0;
                    maxValid = 100;

                }
                // Example: '-5' in the SrtLeft box passes -10..130 and sets SpeechSrtLeft to -5,
                // while '105' in the WrLeft box fails 0..100 and takes the else branch.
                if(isParsed && shortValue >= minValid && shortValue <= maxValid)
                { 
                    if (viewModel != null)
                    {
                        // Any SpeechType without a case here is ignored; a new value also needs a
                        // case in SetToNullValue.
                        switch ((SpeechType)textBox.Tag)
                        {
                            case SpeechType.MclLeft: viewModel.SpeechMclLeft = shortValue; break;
                            case SpeechType.MclRight: viewModel.SpeechMclRight = shortValue; break;
                            case SpeechType.MclBinLeft: viewModel.SpeechMclBinauralLeft = shortValue; break;
                            case SpeechType.MclBinRight: viewModel.SpeechMclBinauralRight = shortValue; break;

                            case SpeechType.UclLeft: viewModel.SpeechUclLeft = shortValue; break;
                            case SpeechType.UclRight: viewModel.SpeechUclRight = shortValue; break;
                            case SpeechType.UclBinLeft: viewModel.SpeechUclBinauralLeft = shortValue; break;
                            case SpeechType.UclBinRight: viewModel.SpeechUclBinauralRight = shortValue; break;

                            case SpeechType.SrtLeft: viewModel.SpeechSrtLeft = shortValue; break;
                            case SpeechType.SrtRight: viewModel.SpeechSrtRight = shortValue; break;
                            case SpeechType.SrtBin: viewModel.SpeechSrtBinaural = shortValue; break;

                            case SpeechType.WrLeft: viewModel.SpeechWrPercentLeft = shortValue; break;
                            case SpeechType.WrRight: viewModel.SpeechWrPercentRight = shortValue; break;
                            case SpeechType.WrBin: viewModel.SpeechWrPercentBinaural = shortValue; break;

                            case SpeechType.WrPresentationLevelLeft: viewModel.SpeechWrPresentationLevelLeft = shortValue; break;
                            case SpeechType.WrPresentationLevelRight: viewModel.SpeechWrPresentationLevelRight = shortValue; break;
                            case SpeechType.WrPresentationLevelBinLeft: viewModel.SpeechWrPresentationLevelBinauralLeft = shortValue; break;
                            case SpeechType.WrPresentationLevelBinRight: viewModel.SpeechWrPresentationLevelBinauralRight = shortValue; break;

                            default: break;
                        }
                    }
                }
                else
                {
                    BindingExpression binding = textBox.GetBindingExpression(TextBox.TextProperty);
                    if (binding != null)
                    {
                        // Pushes the bound source value back into the text box, discarding what
                        // the user typed.
                        binding.UpdateTarget();
                    }
                }
            }
            else if(viewModel != null)
            {
                // Empty or whitespace-only text is taken as removing the measurement.
                SetToNullValue((SpeechType)textBox.Tag, viewModel);
            }
        }

        /// <summary>
        /// Same clearing path as committing empty text, used for the Delete key.
        /// </summary>
        private void DeleteSpeechPoint(TextBox textBox)
        {
            AudiogramEditorViewModel viewModel = this.DataContext as AudiogramEditorViewModel;
            if ((viewModel != null) && (textBox != null))
            {
                SetToNullValue((SpeechType)textBox.Tag, viewModel);
            }
        }

        /// <summary>
        /// Maps each SpeechType to the same view model property that UpdateSpeechPoint writes and
        /// sets it to null; unknown values are ignored.
        /// </summary>
        private static void SetToNullValue(SpeechType speechType, AudiogramEditorViewModel viewModel)
        {
            switch (speechType)
            {
                case SpeechType.MclLeft: viewModel.SpeechMclLeft = null; break;
                case SpeechType.MclRight: viewModel.SpeechMclRight = null; break;
                case SpeechType.MclBinLeft: viewModel.SpeechMclBinauralLeft = null; break;
                case SpeechType.MclBinRight: viewModel.SpeechMclBinauralRight = null; break;

                case SpeechType.UclLeft: viewModel.SpeechUclLeft = null; break;
                case SpeechType.UclRight: viewModel.SpeechUclRight = null; break;
                case SpeechType.UclBinRight: viewModel.SpeechUclBinauralRight = null; break;
                case SpeechType.UclBinLeft: viewModel.SpeechUclBinauralLeft = null; break;

                case SpeechType.SrtLeft: viewModel.SpeechSrtLeft = null; break;
                case SpeechType.SrtRight: viewModel.SpeechSrtRight = null; break;
                case SpeechType.SrtBin: viewModel.SpeechSrtBinaural = null; break;

                case SpeechType.WrLeft: viewModel.SpeechWrPercentLeft = null; break;
                case SpeechType.WrRight: viewModel.SpeechWrPercentRight = null; break;
                case SpeechType.WrBin: viewModel.SpeechWrPercentBinaural = null; break;

                case SpeechType.WrPresentationLevelLeft: viewModel.SpeechWrPresentationLevelLeft = null; break;
                case SpeechType.WrPresentationLevelRight: viewModel.SpeechWrPresentationLevelRight = null; break;
                case SpeechType.WrPresentationLevelBinLeft: viewModel.SpeechWrPresentationLevelBinauralLeft = null; break;
                case SpeechType.WrPresentationLevelBinRight: viewModel.SpeechWrPresentationLevelBinauralRight = null; break;

                default: break;
            }
        }
    }
}
