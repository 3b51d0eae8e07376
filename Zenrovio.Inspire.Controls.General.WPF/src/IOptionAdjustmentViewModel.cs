/*
 * Disposable view model exposing its choices and the selected one. Together with
 * IOptionAdjustmentChoice.ChildAdjustment, these interfaces form a tree.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public interface IOptionAdjustmentViewModel : IDisposable
    {
        bool IsAdjustmentActive { get; }
        bool IsEnabled { get; }
        IEnumerable<IOptionAdjustmentChoice> AvailableChoices { get; }
        IOptionAdjustmentChoice SelectedChoice { get; set; }
        bool ShouldDisplayBinaurally { get; }
        string BinauralDisplayText { get; }
    }
}
