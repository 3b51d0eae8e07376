/*
 * Code-behind for a text entry row that edits one curve's levels, one box per frequency. A TextBox
 * either has an existing AudiogramPoint as its DataContext or has none, in which case its Tag
 * holds the frequency for a new point. Typed input is limited to digits and a leading minus, while
 * M and N toggle masking and no-response on an existing point. Enter or loss of focus commits the
 * text. A commit updates, removes or adds a point, but only for levels from -10 to 120 after
 * AdjustToValidLevel. The view model in this control's DataContext then recomputes the pure tone
 * averages.
 */
using Zenrovio.AudiogramModule.Data;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    /// <summary>
    /// Interaction logic for AudiogramEditorTextInput.xaml
    /// </summary>
    public partial class AudiogramEditorTextInput : UserControl, INotifyPropertyChanged
    {
        public AudiogramEditorTextInput()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so DisplayLabel defaults to false, Side to the enum's zero
        /// value and Curve to null.
        /// </summary>
        public static readonly DependencyProperty DisplayLabelProperty =
            DependencyProperty.Register("DisplayLabel", typeof(bool), typeof(AudiogramEditorTextInput));
        public bool DisplayLabel
        {
            get { return (bool)GetValue(DisplayLabelProperty); }
            set { SetValue(DisplayLabelProperty, value); }
        }

        public static readonly DependencyProperty SideProperty =
            DependencyProperty.Register("Side", typeof(Side), typeof(AudiogramEditorTextInput));
        public Side Side
        {
            get { return (Side)GetValue(SideProperty); }
            set { SetValue(SideProperty, value); }
        }

        /// <summary>
        /// Must be set before the user edits, because the key and commit handlers read Curve
        /// without a null check.
        /// </summary>
        public static readonly DependencyProperty CurveProperty =
            DependencyProperty.Register("Curve", typeof(AudiogramCurve), typeof(AudiogramEditorTextInput));
        public AudiogramCurve Curve
        {
            get { return (AudiogramCurve)GetValue(CurveProperty); }
            set { SetValue(CurveProperty, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        //handles the masking, no response and enter keys
        private void KeyDownHandler(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                AudiogramPoint point = textBox.DataContext as AudiogramPoint;
                if (point != null)
                {
                    // On a UCL curve, M is left unhandled, so the masking flag cannot be toggled
                    // there.
                    if (e.Key == Key.M)
                    {
                        if(Curve.CurveType != PureToneAudiogramType.UCL)
                        {
                            point.IsMasked = !point.IsMasked;
                            e.Handled = true;
                        }
                    }
                    else if (e.Key == Key.N)
                    {
                        point.IsNoResponse = !point.IsNoResponse;
                        e.Handled = true;
                    }
                    else if (e.Key == Key.Enter || e.Key == Key.Return)
                    {
                        UpdateCurvePoint(textBox, point);
                        e.Handled = true;
                    }
                }
                else if (e.Key == Key.Enter || e.Key == Key.Return)
                {
                    // This branch covers a TextBox that has no point yet; there only Enter does
                    // anything, and it creates a point.
                    AddNewCurvePoint(textBox);
                    e.Handled = true;
                }
            }
        }

        //validate the character that is being added
        private void PreviewTextInputHandler(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                short inputValue;
                // e.Text is the newly typed text, so a single digit parses and is allowed;
                // anything else is blocked unless it is a minus typed into an empty box. For
                // example, "-" into "" passes, while "-" into "5" and "a" are blocked.
                if (!short.TryParse(e.Text, out inputValue))
                {
                    //if negative symbol, negative hasnt been used, and box is empty
                    if (!(e.Text.Equals("-") && string.IsNullOrEmpty(textBox.Text)))
                    {
                        //invalid character, negative is not valid unless there are no characters entered
                        e.Handled = true;
                    }
                }
            }
        }

        //update or add the point when the text box loses focus
        private void TextInputLostFocusHandler(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if(textBox != null)
            {
                AudiogramPoint point = textBox.DataContext as AudiogramPoint;
                if(point != null)
                {
                    UpdateCurvePoint(textBox, point);
                }
                else
                {
                    AddNewCurvePoint(textBox);
                }
            }
        }

        private void TextInputPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is rejected at the key level so it never reaches the text.
            if(e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        //updates the current curve point to the value add
        private void UpdateCurvePoint(TextBox textBox, AudiogramPoint point)
        {
            //remove point if the text is empty
            if (string.IsNullOrEmpty(textBox.Text) || string.IsNullOrWhiteSpace(textBox.Text))
            {
                // Clearing the box removes the point from the curve instead of storing a level.
                Curve.ObservableCurvePoints.Remove(point);
                Curve.RaiseObservableCurvePointsChanged();
            }
            else
            {
                short parsedLevel;
                // Text that does not parse as a short, such as "40000", becomes int.MinValue and
                // fails the range check below; "130" parses but also fails, and the level
                // notification then restores the box to the stored value.
                int newLevel = short.TryParse(textBox.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsedLevel) ? parsedLevel : int.MinValue;
                //make sure level is between 120db and -10db
                if (newLevel >= -10 && newLevel <= 120)
                {
                    // The adjusted value is compared with the current level, so the point is
                    // changed and announced only when the value actually differs.
                    int validNewLevel = AudiogramEditorViewModel.AdjustToValidLevel(newLevel);
                    //compare the value to make sure it is not the same
                    if (point.Level.CompareTo(validNewLevel) != 0)
                    {
                        point.Level = validNewLevel;
                        point.RaiseLevelChanged();
                    }
                }
                else
                {
                    //this is used to update the textbox back to the original value
                    point.RaiseLevelChanged();
                }
            }


            // Averages are refreshed after every commit, including removals and rejected input.
            AudiogramEditorViewModel viewModel = DataContext as AudiogramEditorViewModel;
            if (viewModel != null)
            {
                viewModel.UpdatePureToneAverages();
            }
        }

        //adds a new point to the curve and validates it
        private void AddNewCurvePoint(TextBox textBox)
        {
            //validate that level is between 120db and -10db
            if (!string.IsNullOrEmpty(textBox.Text) && !string.IsNullOrWhiteSpace(textBox.Text))
            {
                short parsedLevel;
                // Parsed the same way as in UpdateCurvePoint; for example, "125" fails the range
                // check and UpdateTarget then puts the bound value back into the box.
                int newLevel = short.TryParse(textBox.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsedLevel) ? parsedLevel : int.MinValue;
                //make sure level is between 120db and -10db
                if (newLevel >= -10 && newLevel <= 120)
                {
                    //create a AudiogramPoint
                    AudiogramPoint point = new AudiogramPoint();
                    // Convert.ToInt16 throws for a Tag it cannot convert, and a null Tag yields 0.
                    point.Frequency = Convert.ToInt16(textBox.Tag, CultureInfo.InvariantCulture);
                    point.Level = AudiogramEditorViewModel.AdjustToValidLevel(newLevel);
                    AudiogramEditorViewModel viewModel = DataContext as AudiogramEditorViewModel;
                    if (viewModel != null)
                    {
                        // The new point is handed to the view model rather than added to Curve
                        // directly; averages are then recomputed and saving is enabled.
                        viewModel.AddNewPointToCurve(Curve, point); 
                        viewModel.UpdatePureToneAverages();
                        if(!viewModel.CanSaveNewAudiogram) { viewModel.CanSaveNewAudiogram = true; }
                    }
                }
                else
                {
                    //this is used to revert the textbox to the orignal value
                    textBox.GetBindingExpression(TextBox.TextProperty)?.UpdateTarget();
                }
            }
        }

    }
}
