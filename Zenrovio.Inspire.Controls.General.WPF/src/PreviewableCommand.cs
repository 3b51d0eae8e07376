using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// Wraps the command an up/down adjustment runs (BasicCommand). SetPreviewableCommand attaches
    /// it to a template button, whose Command then runs BasicCommand; the command counts as
    /// previewed while the mouse is over that button.
    /// </summary>
    public class PreviewableCommand : INotifyPropertyChanged
    {
        private bool _isCommandPreviewed;
        private object _toolTip;

        public ICommand BasicCommand { get; set; }

        /// <summary>
        /// The command's tooltip text; the up/down view models also take it as their undo text.
        /// </summary>
        public object ToolTip
        {
            get { return _toolTip; }
            set
            {
                _toolTip = value;
                RaisePropertyChanged(nameof(ToolTip));
            }
        }

        /// <summary>
        /// True while the mouse is over a button the command is attached to, so a view can show
        /// what the command would change before it runs.
        /// </summary>
        public bool IsCommandPreviewed
        {
            get { return _isCommandPreviewed; }
            set
            {
                if (_isCommandPreviewed != value)
                {
                    _isCommandPreviewed = value;
                    RaisePropertyChanged(nameof(IsCommandPreviewed));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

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
                button.MouseEnter -= OnButtonMouseEnter;
                button.MouseLeave -= OnButtonMouseLeave;
                button.MouseEnter += OnButtonMouseEnter;
                button.MouseLeave += OnButtonMouseLeave;
            }

            PreviewableCommand oldCommand = e.OldValue as PreviewableCommand;
            if (oldCommand != null)
            {
                oldCommand.IsCommandPreviewed = false;
            }
        }

        private static void OnButtonMouseEnter(object sender, MouseEventArgs e)
        {
            PreviewableCommand command = ((DependencyObject)sender).GetValue(PreviewableCommandProperty) as PreviewableCommand;
            if (command != null)
            {
                command.IsCommandPreviewed = true;
            }
        }

        private static void OnButtonMouseLeave(object sender, MouseEventArgs e)
        {
            PreviewableCommand command = ((DependencyObject)sender).GetValue(PreviewableCommandProperty) as PreviewableCommand;
            if (command != null)
            {
                command.IsCommandPreviewed = false;
            }
        }
    }
}
