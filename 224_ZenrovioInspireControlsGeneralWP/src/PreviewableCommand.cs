using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// Wraps the command an up/down adjustment runs (BasicCommand). SetPreviewableCommand attaches
    /// it to a template button, whose Command then runs BasicCommand.
    /// </summary>
    public class PreviewableCommand
    {
        public ICommand BasicCommand { get; set; }

        public static readonly DependencyProperty PreviewableCommandProperty =
            DependencyProperty.RegisterAttached("PreviewableCommand", typeof(PreviewableCommand), typeof(PreviewableCommand),
            new PropertyMetadata(null, OnPreviewableCommandChanged));

        /// <summary>
        /// A null element (a template part not yet applied) is skipped; the caller attaches again
        /// once the template exists.
        /// </summary>
        public static void SetPreviewableCommand(DependencyObject element, PreviewableCommand value)
        {
            if (element != null)
            {
                element.SetValue(PreviewableCommandProperty, value);
            }
        }

        private static void OnPreviewableCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ButtonBase button = d as ButtonBase;
            if (button != null)
            {
                PreviewableCommand command = e.NewValue as PreviewableCommand;
                button.Command = command != null ? command.BasicCommand : null;
            }
        }
    }
}
