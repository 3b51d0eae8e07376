/*
 * Contract for a bindable toolbar button: its command, availability flag, caption, tooltip and
 * automation id, with change notification.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    public interface IButtonViewModel : INotifyPropertyChanged
    {
        ICommand Command { get; }
        bool IsAvailable { get; }
        string Caption { get; }
        string ToolTip { get; }
        string AutomationId { get; }
    }
}
