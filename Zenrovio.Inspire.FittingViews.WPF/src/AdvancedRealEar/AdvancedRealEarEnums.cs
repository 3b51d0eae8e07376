/*
 * Declares the insert and remove animation kinds for the advanced real-ear views, and a command
 * contract that also exposes visibility and a tooltip.
 */
using System.ComponentModel;
using System.Windows.Input;
namespace Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar
{
    public enum AdvancedRealEarAnimationType
    {
        InsertDirectional,
        InsertOmni,
        InsertRIC,
        InsertRIC13,
        InsertRIC10,
        InsertBTE13,
        InsertPowerBTE13,
        InsertBTE312,
        RemoveDirectional,
        RemoveOmni,
        RemoveRIC,
        RemoveRIC13,       
        RemoveRIC10,       
        RemoveBTE13,       
        RemovePowerBTE13,
        RemoveBTE312,
        None
    }


    /// <summary>
    /// Adds change notification to ICommand, so bindings can pick up new IsVisible or ToolTip
    /// values.
    /// </summary>
    public interface IHideableCommand : ICommand, INotifyPropertyChanged
    {
        bool IsVisible
        {
            get;
        }

        string ToolTip
        {
            get;
        }
    }
}
