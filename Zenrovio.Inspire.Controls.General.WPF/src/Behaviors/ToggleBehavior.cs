/*
 * Attached nullable-bool property that binds two-way by default. Once it gets a non-null value on
 * a Button with no command, it gives that button a command that flips the value on each click, and
 * the new value flows back to the bound source.
 */
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Controls.General.WPF.Behaviors
{
    public static class ToggleBehavior
    {
        public static readonly DependencyProperty IsToggledProperty = DependencyProperty.RegisterAttached( "IsToggled", typeof(bool?), typeof(ToggleBehavior), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, IsToggledPropertyChanged));

        public static bool? GetIsToggled(DependencyObject obj)
        {
            return (bool?)obj.GetValue(IsToggledProperty);
        }

        public static void SetIsToggled(DependencyObject obj, bool? value)
        {
            obj.SetValue(IsToggledProperty, value);
        }

        private static void IsToggledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Null values, elements other than Button, and buttons that already have a command are
            // left alone, so an existing command is never replaced.
            if(e.NewValue != null && d is Button)
            {
                var button = d as Button;
                if(button.Command == null)
                {
                    button.Command = new DelegateCommand(obj => Toggle(button));
                }
            }
        }

        private static void Toggle(DependencyObject d)
        {
            // Negating a null bool? gives null, so a value reset to null stays null on later
            // clicks.
            SetIsToggled(d, !GetIsToggled(d));
        }
    }
}
