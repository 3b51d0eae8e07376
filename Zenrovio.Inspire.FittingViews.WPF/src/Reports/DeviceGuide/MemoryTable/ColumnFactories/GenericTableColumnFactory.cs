/*
 * Base class for device guide table columns. A subclass supplies the header text and the row
 * values for one instrument, and Create turns a left/right pair of fitting instruments into a
 * column. Values are fetched per side. The column collapses to one sub-column without a side when
 * only one side holds values or both sides produce equal row lists; otherwise it keeps a Left and
 * a Right sub-column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable.ColumnFactories
{
    public abstract class GenericTableColumnFactory
    {
        protected abstract IEnumerable<TemplateNameAndValue> GetTemplatesAndValuesForInstrument(IAudiologyInstrument ai);

        protected abstract string GetColumnName(IAudiologyInstrument ai);

        /// <summary>
        /// The header comes from the first entry in the pair's enumeration that has an instrument;
        /// if no entry has one, First throws InvalidOperationException.
        /// </summary>
        public DeviceGuideGenericTableColumn Create(GenericPair<FittingInstrument> instruments)
        {
            var subColumns = GetSubColumns(instruments);
            return new DeviceGuideGenericTableColumn
            {
                ColumnName = GetColumnName(instruments.Enumerate().First(x => x?.Instrument != null).Instrument),
                SubColumns = subColumns,
            };
        }

        private IEnumerable<DeviceGuideGenericTableSubColumn> GetSubColumns(GenericPair<FittingInstrument> instruments)
        {
            // Sides without a fitting instrument map to null, which TryGetSingleColumn reads as a
            // side with no values.
            var converted = instruments.Convert((fi, side) =>
            {
                if (fi == null || fi.Instrument == null)
                {
                    return null;
                }
                return this.GetTemplatesAndValuesForInstrument(fi.Instrument);
            });

            var subColumns = new List<DeviceGuideGenericTableSubColumn>();

            IEnumerable<TemplateNameAndValue> singleColumn;
            if (TryGetSingleColumn(converted, out singleColumn))
            {
                subColumns.Add(new DeviceGuideGenericTableSubColumn
                {
                    Values = singleColumn,
                });
            }
            else
            {
                // Side is set only in this split case. The single sub-column leaves it unset, and
                // GenericTableViewModel.AnyColumnHasSideSpecified relies on that difference.
                subColumns.Add(new DeviceGuideGenericTableSubColumn
                {
                    Side = Side.Left,
                    Values = converted.GetValue(Side.Left)
                });
                subColumns.Add(new DeviceGuideGenericTableSubColumn
                {
                    Side = Side.Right,
                    Values = converted.GetValue(Side.Right)
                });
            }

            return subColumns;
        }

        private static bool TryGetSingleColumn(GenericPair<IEnumerable<TemplateNameAndValue>> columns, out IEnumerable<TemplateNameAndValue> singleColumn)
        {
            singleColumn = null;
            var trueSide = columns.GetTrueSide((column, side) => column != null);
            // When the check settles on Left or Right, that side's list is used alone and no
            // comparison is made.
            if (trueSide == Side.Left || trueSide == Side.Right)
            {
                singleColumn = columns.GetValue(trueSide);
                return true;
            }

            var left = columns.GetValue(Side.Left).AsList();
            var right = columns.GetValue(Side.Right).AsList();

            // Lists of different lengths are never merged and stay as separate Left and Right
            // sub-columns.
            if (left.Count != right.Count)
            {
                return false;
            }

            // The default comparer uses TemplateNameAndValue's IEquatable implementation, so rows
            // match only when Value, TemplateNameOverride and RowIndex all agree.
            var comparer = EqualityComparer<TemplateNameAndValue>.Default;

            for (var i = 0; i < left.Count; i++)
            {
                var leftItem = left[i];
                var rightItem = right[i];
                if (!comparer.Equals(leftItem, rightItem))
                {
                    return false;
                }
            }

            // Either list would do, since they are equal element by element. For example, both
            // sides giving "Off" at rows 0 and 1 produce one shared column.
            singleColumn = right;
            return true;
        }
    }
}
