/*
 * Holds the columns of a device guide generic table for binding. Each column factory is run
 * against the same left/right instrument pair, and the resulting columns are kept until
 * RefreshColumns rebuilds them. Columns are built lazily on the first read. Every rebuild raises
 * change notifications for Columns and AnyColumnHasSideSpecified, while
 * AreThereMoreThanFiveColumns is computed on each read without a notification. The file also holds
 * fixed designer sample data and the row value type whose equality decides when left and right
 * sub-columns merge.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable.ColumnFactories;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable
{
    public class GenericTableViewModel : PropertyChangedViewModel
    {
        /// <summary>
        /// Passed unchanged to each factory's Create on every refresh.
        /// </summary>
        private readonly GenericPair<FittingInstrument> _instruments;
        /// <summary>
        /// Enumerated again on every refresh, and the column order follows the factory order.
        /// </summary>
        private readonly IEnumerable<GenericTableColumnFactory> _columnFactories;

        /// <summary>
        /// Null means not built yet; the Columns getter uses that to trigger the first build.
        /// </summary>
        private IEnumerable<DeviceGuideGenericTableColumn> _columns;

        public GenericTableViewModel(GenericPair<FittingInstrument> instruments, IEnumerable<GenericTableColumnFactory> columnFactories)
        {
            _instruments = instruments;
            _columnFactories = columnFactories;
        }

        public void RefreshColumns()
        {
            // ToList runs every factory at once, so the stored columns are a fixed snapshot rather
            // than a query that would call the factories again on each enumeration.
            var columns = _columnFactories.Select(columnFactory => columnFactory.Create(_instruments)).ToList();
            Columns = columns;
        }

        /// <summary>
        /// Virtual so the designer subclass can return sample data without factories or
        /// instruments.
        /// </summary>
        public virtual IEnumerable<DeviceGuideGenericTableColumn> Columns
        {
            get
            {
                // An empty factory list still gives a non-null empty list, so this builds only
                // once until RefreshColumns is called again.
                if (_columns == null)
                {
                    RefreshColumns();
                }
                return _columns;
            }
            // Both notifications are raised because AnyColumnHasSideSpecified is derived from
            // Columns and has no setter of its own.
            private set
            {
                _columns = value;
                RaisePropertyChanged(() => Columns);
                RaisePropertyChanged(() => AnyColumnHasSideSpecified);
            }
        }

        public bool AnyColumnHasSideSpecified
        {
            get
            {
                // True when some column kept separate Left and Right sub-columns, since only that
                // case sets Side.
                return Columns.Any(column => column.SubColumns.Any(subColumn => subColumn.Side.HasValue));
            }
        }

        public bool AreThereMoreThanFiveColumns
        {
            get
            {
                // Counts sub-columns, not columns. Four columns with one split into Left and Right
                // give 5, which is not more than five; two split columns and two single ones give
                // 6, which is.
                var numColumns = 0;
                foreach (var col in Columns)
                {
                    numColumns += col.SubColumns.Count();
                }

                return numColumns > 5;
            }
        }
    }

    /// <summary>
    /// Its Columns override returns fixed sample data without calling RefreshColumns, so the null
    /// pair and the empty factory list are never enumerated.
    /// </summary>
    public sealed class MemoryTableViewModelDesignerInstance : GenericTableViewModel
    {
        public MemoryTableViewModelDesignerInstance()
            : base(null, Enumerable.Empty<MemoryTableColumnFactory>())
        {
        }

        /// <summary>
        /// New lists are built on every read. No sub-column sets Side, so AnyColumnHasSideSpecified
        /// is false, and the three sub-columns keep AreThereMoreThanFiveColumns false.
        /// </summary>
        public override IEnumerable<DeviceGuideGenericTableColumn> Columns
        {
            get
            {
                return
                new List<DeviceGuideGenericTableColumn>
                {
                    new DeviceGuideGenericTableColumn
                    {
                        ColumnName = "Memory",
                        SubColumns = new List<DeviceGuideGenericTableSubColumn>
                        {
                            new DeviceGuideGenericTableSubColumn
                            {
                                // The third row sets the streaming template name from
                                // DeviceGuideMemoryColumnFactory, so the designer also shows a row
                                // with a template override.
                                Values = new List<TemplateNameAndValue>
                                {
                                    new TemplateNameAndValue
                                    {
                                        Value = "1",
                                        RowIndex = 0
                                    },
                                    new TemplateNameAndValue
                                    {
                                        Value = "2",
                                        RowIndex = 1
                                    },
                                    new TemplateNameAndValue
                                    {
                                        Value = "3",
                                        TemplateNameOverride = DeviceGuideMemoryColumnFactory.StreamingTemplateName,
                                        RowIndex = 2
                                    },
                                }
                            }
                        }
                    },
                    new DeviceGuideGenericTableColumn
                    {
                        ColumnName = "Environment",
                        SubColumns = new List<DeviceGuideGenericTableSubColumn>
                        {
                            new DeviceGuideGenericTableSubColumn
                            {
                                Values = new List<TemplateNameAndValue>
                                {
                                    new TemplateNameAndValue
                                    {
                                        Value = "Auditorium",
                                        RowIndex = 0
                                    },
                                    new TemplateNameAndValue
                                    {
                                        Value = "The Moon",
                                        RowIndex = 1
                                    },
                                    new TemplateNameAndValue
                                    {
                                        Value = "Home",
                                        RowIndex = 2
                                    },
                                }
                            }
                        }
                    },
                    new DeviceGuideGenericTableColumn
                    {
                        ColumnName = "Stream?",
                        SubColumns = new List<DeviceGuideGenericTableSubColumn>
                        {
                            new DeviceGuideGenericTableSubColumn
                            {
                                Values = new List<TemplateNameAndValue>
                                {
                                    new TemplateNameAndValue
                                    {
                                        Value = "No",
                                        RowIndex = 0
                                    },
                                    new TemplateNameAndValue
                                    {
                                        Value = "Yes",
                                        RowIndex = 1
                                    },
                                    new TemplateNameAndValue
                                    {
                                        Value = "Yes",
                                        RowIndex = 2
                                    },
                                }
                            }
                        }
                    },
                };
            }
        }
    }

    /// <summary>
    /// Used to be able to specify which datatemplate to use for each value.
    /// </summary>
    public class TemplateNameAndValue : System.IEquatable<TemplateNameAndValue>
    {
        /// <summary>
        /// The value to display.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// (Optional) A template to use to render our string. Leave null if you don't have an override.
        /// </summary>
        public string TemplateNameOverride { get; set; }

        /// <summary>
        /// (Optional), which row this value is at (use when going through GUI and the boolean values are not all aligned).
        /// </summary>
        public int RowIndex { get; set; }

        /// <summary>
        /// Compares all three properties, with ordinal, null-tolerant string equality. RowIndex is
        /// part of identity, so equal text in different rows does not match.
        /// </summary>
        public bool Equals(TemplateNameAndValue other)
        {
            return other != null &&
                string.Equals(this.Value, other.Value) &&
                string.Equals(this.TemplateNameOverride, other.TemplateNameOverride) &&
                this.RowIndex == other.RowIndex;
        }

        /// <summary>
        /// Goes through the typed Equals, so null or an object of another type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as TemplateNameAndValue);
        }

        /// <summary>
        /// Combines the same three properties that Equals compares, so equal instances hash
        /// equally, and unchecked lets the products wrap instead of throwing. Null strings
        /// contribute 1. For example, a null Value, no override and RowIndex 0 hash to 17 * 24 * 24
        /// * 23 = 225216.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return 17 *
                    (23 + (this.Value == null ? 1 : this.Value.GetHashCode())) *
                    (23 + (this.TemplateNameOverride == null ? 1 : this.TemplateNameOverride.GetHashCode())) *
                    (23 + this.RowIndex.GetHashCode());
            }
        }
    }
}
