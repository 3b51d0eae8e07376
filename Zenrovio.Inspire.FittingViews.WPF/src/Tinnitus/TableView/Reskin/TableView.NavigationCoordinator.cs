using System.Collections;
using System.Collections.Generic;
using System.Windows;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommandParameters;
using System.ComponentModel;

namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    /// <summary>
    /// defines a table row for the general table.
    /// </summary>
    public interface IRow : INotifyPropertyChanged
    {
        /// <summary>
        /// enumerates cells for the current row.
        /// </summary>
        IEnumerable Cells { get; }

        /// <summary>
        /// enumerates cell groups for the current row.
        /// </summary>
        IEnumerable GroupCells { get; }

        /// <summary>
        /// indicates if the current row is hidden.
        /// </summary>
        bool Hidden { get; }
    }

    /// <summary>
    /// indicates a column group in the table.
    /// </summary>
    public interface IColumnGroup : INotifyPropertyChanged
    {
        /// <summary>
        /// returns the number of columns in the group.
        /// </summary>
        int ColumnCount { get; }

        /// <summary>
        /// indicates if the column group is collapsed.
        /// </summary>
        bool Collapsed { get; }
    }

    /// <summary>
    /// defines the section for the gog table.
    /// </summary>
    public interface IGog : INotifyPropertyChanged
    {

        /// <summary>
        /// indicates the number of gogs in this group.
        /// </summary>
        int GroupCount { get; }

        /// <summary>
        /// indicates if the gog is collapsed.
        /// </summary>
        bool Collapsed { get; }
    }
}
