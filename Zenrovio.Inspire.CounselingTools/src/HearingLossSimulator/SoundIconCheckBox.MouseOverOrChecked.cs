/*
 * Extends a WPF check box with a read-only dependency property that is true when the pointer is
 * over the control or the box is checked, so a style can react to both states with one trigger.
 * Each of the four subscribed handlers recomputes the flag from the live IsMouseOver and IsChecked
 * values instead of toggling it, so the order of the events does not matter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.CounselingTools.HearingLossSimulator
{
    public partial class SoundIconCheckBox : CheckBox
    {
        /// <summary>
        /// The key stays private, so outside code can read the value but only this class and
        /// subclasses can write it, through SetIsMouseOverOrIsChecked; it starts as false.
        /// </summary>
        private static readonly DependencyPropertyKey IsMouseOverOrIsCheckedPropertyKey = DependencyProperty.RegisterReadOnly("IsMouseOverOrIsChecked", typeof(bool), typeof(SoundIconCheckBox), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsMouseOverOrIsCheckedProperty = IsMouseOverOrIsCheckedPropertyKey.DependencyProperty;

        public SoundIconCheckBox() : base()
        {
            MouseEnter += SoundIconCheckBox_MouseEnter;
            MouseLeave += SoundIconCheckBox_MouseLeave;
            Checked += SoundIconCheckBox_Checked;
            Unchecked += SoundIconCheckBox_Unchecked;
        }

        public bool IsMouseOverOrIsChecked
        {
            get { return (bool)GetValue(IsMouseOverOrIsCheckedProperty); }
        }
        protected void SetIsMouseOverOrIsChecked(bool value)
        {
            SetValue(IsMouseOverOrIsCheckedPropertyKey, value);
        }

        private void SoundIconCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so the indeterminate null state counts as unchecked;
            // for example, with the pointer away and IsChecked null, the flag becomes false.
            SetIsMouseOverOrIsChecked(IsMouseOver || (IsChecked.HasValue && IsChecked.Value));
        }

        private void SoundIconCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            SetIsMouseOverOrIsChecked(IsMouseOver || (IsChecked.HasValue && IsChecked.Value));
        }

        private void SoundIconCheckBox_MouseEnter(object sender, MouseEventArgs e)
        {
            SetIsMouseOverOrIsChecked(IsMouseOver || (IsChecked.HasValue && IsChecked.Value));
        }

        private void SoundIconCheckBox_MouseLeave(object sender, MouseEventArgs e)
        {
            SetIsMouseOverOrIsChecked(IsMouseOver || (IsChecked.HasValue && IsChecked.Value));
        }
    }
}
