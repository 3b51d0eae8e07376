/*
 * Same members as the boolean adjustment view model, except that IsSelected is bool?. This adds a
 * null state beside true and false, which bindings and consumers must handle.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public interface INullableBooleanAdjustmentViewModel : INotifyPropertyChanged, IDisposable
    {
        bool IsAdjustmentActive { get; }
        string Name { get; }
        bool IsEnabled { get; }
        Nullable<bool> IsSelected { get; set; }
        bool IsPreviewed { get; set; }
        string ToolTip { get; }
        ICommand SetIsSelectedCommand { get; }
    }
}
