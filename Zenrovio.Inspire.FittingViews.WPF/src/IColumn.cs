using System.ComponentModel;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    /// <summary>
    /// A column of the fitting tables (fine tuning, tinnitus): its header view model, which the
    /// table control lays out by group; changes are reported through PropertyChanged.
    /// </summary>
    public interface IColumn : INotifyPropertyChanged
    {
    }
}
