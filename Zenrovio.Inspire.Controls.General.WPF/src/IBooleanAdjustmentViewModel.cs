/*
 * Disposable, change-notifying view model for an on/off adjustment. IsSelected and IsPreviewed are
 * separately settable flags, and a command is exposed for setting the selection.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public interface IBooleanAdjustmentViewModel : INotifyPropertyChanged, IDisposable
    {
        bool IsAdjustmentActive { get; }
        string Name { get; }
        bool IsEnabled { get; }
        bool IsSelected { get; set; }
        bool IsPreviewed { get; set; }
        string ToolTip { get; }
        ICommand SetIsSelectedCommand { get; }
    }
}
