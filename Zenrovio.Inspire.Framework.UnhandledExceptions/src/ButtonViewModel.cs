/*
 * Bindable model for a WPF button that pairs a command supplied at construction with a caption,
 * tooltip, automation id and availability flag. Each setter hands its backing field and its own
 * property name to the base class's SetProperty.
 */
using System.Windows.Input;

// ReSharper disable CheckNamespace

// ReSharper restore CheckNamespace

namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{

    // ReSharper disable once UnusedMember.Global
    public class ButtonViewModel : Shared.Controls.WPF.PropertyChangedViewModel, IButtonViewModel
    {
        private string _automationId;
        private string _caption;
        /// <summary>
        /// Starts true, so a new button counts as available until a caller turns it off.
        /// </summary>
        private bool _isAvailable = true;
        private string _toolTip;

        /// <summary>
        /// The command arrives as a DelegateCommandBase but is exposed only as ICommand. The
        /// protected setter lets subclasses replace it after construction.
        /// </summary>
        public ButtonViewModel(Shared.Controls.WPF.DelegateCommandBase command)
        {
            Command = command;
        }

        public ICommand Command { get; protected set; }

        public virtual bool IsAvailable
        {
            get => _isAvailable;
            set => SetProperty(ref _isAvailable, value, nameof(IsAvailable));
        }

        public virtual string AutomationId
        {
            get => _automationId;
            set => SetProperty(ref _automationId, value, nameof(AutomationId));
        }

        public virtual string Caption
        {
            get => _caption;
            set => SetProperty(ref _caption, value, nameof(Caption));
        }

        public virtual string ToolTip
        {
            get => _toolTip;
            set => SetProperty(ref _toolTip, value, nameof(ToolTip));
        }
    }
}
