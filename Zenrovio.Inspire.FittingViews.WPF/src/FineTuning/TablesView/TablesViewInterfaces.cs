/*
 * Contracts for the fine-tuning tables view: IColumnGroup and IGog report a count and whether they
 * are collapsed, with change notification; rows expose untyped cell and group cell sequences and a
 * hidden flag; cells pair a value with a frequency or a selection flag.
 */
using System.Collections;
using System.ComponentModel;
namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    public interface IColumnGroup : INotifyPropertyChanged
    {
        int ColumnCount { get; }
        bool Collapsed { get; }
    }

    public interface IFrequencyAndValue
    {
        double Value { get; set; }
        int Frequency { get; }
    }

    public interface IGog : INotifyPropertyChanged
    {
        int GroupCount { get; }
        bool Collapsed { get; }
    }

    public interface IGroupCellViewModel
    {
        double Value { get; }
        bool Selected { get; }
    }

    public interface IRow : INotifyPropertyChanged
    {
        IEnumerable Cells { get; }
        IEnumerable GroupCells { get; }
        bool Hidden { get; }
    }
}
