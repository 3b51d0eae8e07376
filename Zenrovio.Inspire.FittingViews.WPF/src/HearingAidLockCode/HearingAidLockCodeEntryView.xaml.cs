/*
 * Code-behind for a lock code entry control that limits typing to digits and keeps the OK button's
 * enabled state in step with what has been entered. The preview handler screens each piece of
 * typed text first. Each change then triggers the text-changed handler, which reads which of the
 * right, left and binaural panels are visible. It asks the matching helpers whether each visible
 * group of four boxes is complete and above zero, and it moves focus on once a box is full. The
 * helpers share one per-box check and read the boxes directly, so this class keeps no state of its
 * own.
 */
using Zenrovio.Hia.Audiology;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidLockCode
{
    /// <summary>
    /// Interaction logic for HearingAidLockCodeEntryView.xaml
    /// </summary>
    public partial class HearingAidLockCodeEntryView : UserControl
    {
        public HearingAidLockCodeEntryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Ensure only numbers are entered.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HearingAidLockCode_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled to true cancels the input, so a letter never reaches the box, while
            // a digit, which parses under the invariant culture, goes through; the parsed value
            // itself is discarded.
            int result;

            // Don't accept the text if it doesn't parse as an integer
            e.Handled = !(int.TryParse(e.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out result));
        }

        /// <summary>
        /// Event for moving on to the next textbox, and checking if the button should be enabled when a lock code digit is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HearingAidLockCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Panel visibility decides which groups must be valid, and it is read fresh on every
            // change.
            bool rightShown = OuterRightPanel.Visibility == Visibility.Visible;
            bool leftShown = OuterLeftPanel.Visibility == Visibility.Visible;
            bool binauralShown = OuterBinauralPanel.Visibility == Visibility.Visible;

            // With both single-side panels visible, OK needs both groups to be valid.
            if (rightShown && leftShown)
            {
                OkButton.IsEnabled = (IsRightValid() && IsLeftValid());
            }
            

            if (rightShown && !leftShown)
            {
                OkButton.IsEnabled = IsRightValid();
            }

            if (leftShown && !rightShown)
            {
                OkButton.IsEnabled = IsLeftValid();
            }

            // This check runs last, so when the binaural panel is visible its result replaces any
            // value set by the side checks above.
            if (binauralShown)
            {
                OkButton.IsEnabled = IsBinauralValid();
            }
            

            // Once a box holds as many characters as its MaxLength allows, focus moves to the next
            // element in tab order, so a code can be typed without clicking each box; the length
            // check uses the sender, while the move starts from the event's original source.
            if (((TextBox)sender).MaxLength == ((TextBox)sender).Text.Length)
            {
                var element = e.OriginalSource as FrameworkElement;
                element?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }

            
        }

        /// <summary>
        /// A group is valid only when all four boxes hold integers and their text, joined in order,
        /// parses to a number above zero; for example 0,0,1,2 joins to "0012" and parses to 12, so
        /// it passes, while 0,0,0,0 parses to 0 and fails.
        /// </summary>
        private bool IsRightValid()
        {
            int result;

            if (IsValueValid(RightLockCode1.Text) &&
                IsValueValid(RightLockCode2.Text) &&
                IsValueValid(RightLockCode3.Text) &&
                IsValueValid(RightLockCode4.Text) &&
                int.TryParse(RightLockCode1.Text + RightLockCode2.Text + RightLockCode3.Text + RightLockCode4.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out result)
                )
            {
                if (result > 0)
                {
                    return true;
                }

                return false; 

            }

            return false;
        }

        /// <summary>
        /// Applies the same rule as the right group to the left boxes.
        /// </summary>
        private bool IsLeftValid()
        {
            int result;

            if (IsValueValid(LeftLockCode1.Text) &&
                IsValueValid(LeftLockCode2.Text) &&
                IsValueValid(LeftLockCode3.Text) &&
                IsValueValid(LeftLockCode4.Text) &&
                int.TryParse(LeftLockCode1.Text + LeftLockCode2.Text + LeftLockCode3.Text + LeftLockCode4.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out result)
                )
            {
                if (result > 0)
                {
                    return true;
                }

                return false; 

            }

            return false;
        }

        /// <summary>
        /// Applies the same rule to the binaural boxes, which stand in for both sides when the two
        /// sides share one code.
        /// </summary>
        private bool IsBinauralValid()
        {
            int result;

            if (IsValueValid(BinauralLockCode1.Text) &&
                IsValueValid(BinauralLockCode2.Text) &&
                IsValueValid(BinauralLockCode3.Text) &&
                IsValueValid(BinauralLockCode4.Text) &&
                int.TryParse(BinauralLockCode1.Text + BinauralLockCode2.Text + BinauralLockCode3.Text + BinauralLockCode4.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out result)
                )
            {
                if (result > 0)
                {
                    return true;
                }

                return false; 

            }

            return false;
        }

        /// <summary>
        /// Null or empty text is rejected before parsing, so one untouched box makes its whole
        /// group invalid.
        /// </summary>
        private bool IsValueValid(string text)
        {
            int result;
            if (!string.IsNullOrEmpty(text) &&
                int.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
            {

                return true;

            }

            return false;
        }
    }
}
