/*
 * Wraps one keyed brush for the style guide. Its command opens a modal brush editor on a copy of
 * the key and brush, and it keeps the edited brush only when the dialog returns true.
 */
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Windows.Input;
using System.Windows.Media;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.Main.Dialogs.LiveStyleGuide
{
    using ICommand = System.Windows.Input.ICommand;
    public class BrushViewModel : ViewModelBase
    {
        private Brush _brush;

        public string Key { get; set; }

        public Brush Brush
        {
            get
            {
                return _brush;
            }
            set
            {
                // Brush does not overload !=, so this is a reference comparison. BrushType is
                // notified too because it is derived from Brush.
                if (_brush != value)
                {
                    _brush = value;
                    RaisePropertyChanged("BrushType");
                    RaisePropertyChanged("Brush");
                }
            }
        }

        /// <summary>
        /// This throws NullReferenceException while Brush is null.
        /// </summary>
        public Type BrushType { get { return Brush.GetType(); } }

        private DelegateCommand _launchEditorCommand;

        public ICommand LaunchEditorCommand
        {
            get
            {
                // The command is created once on first read and reused afterwards.
                if (_launchEditorCommand == null)
                {
                    _launchEditorCommand = new DelegateCommand(ExecuteLaunchEditorCommand);
                }
                return _launchEditorCommand;
            }
        }

        protected void ExecuteLaunchEditorCommand(object parameter)
        {
            BrushEditorDialog brushEditor = new BrushEditorDialog();
            BrushEditorViewModel brushEditorViewModel = new BrushEditorViewModel(Key, Brush);
            brushEditor.DataContext = brushEditorViewModel;
            brushEditor.ShowDialog();

            // A null or false DialogResult, such as after a cancel, leaves the current brush
            // unchanged.
            if (brushEditor.DialogResult.HasValue && brushEditor.DialogResult.Value)
            {
                Brush = brushEditorViewModel.Brush;
            }
        }
    }
}
