using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    /// <summary>
    /// A binding list the toolbox grids can sort and filter. The filter is one or more
    /// "Property op 'value'" parts joined by AND, with the operators of <see cref="FilterOperatorConverter"/>
    /// (=, &gt;, &gt;=, &lt;, &lt;=, % contains, ^ starts with); text compares ignore case.
    /// Setting a filter keeps only the matching items; <see cref="RemoveFilter"/> brings all back.
    /// </summary>
    public class FilteredBindingList<T> : BindingList<T>, IBindingListView
    {
        /// <summary>
        /// This holds the unfiltered items only while a filter is set, and is refilled when the
        /// first filter is applied.
        /// </summary>
        private readonly List<T> _allItems = new List<T>();
        private string _filter;

        public FilteredBindingList()
            : base()
        {
        }

        /// <summary>
        /// The list is copied because Refill clears Items, and without the copy the caller's list
        /// would be emptied.
        /// </summary>
        public FilteredBindingList(IList<T> list)
            : base(new List<T>(list))
        {
        }

        protected override bool SupportsSortingCore => true;

        /// <summary>
        /// While a filter is set, a new item also goes into _allItems, so it returns on
        /// RemoveFilter even if it did not match.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (_filter != null)
                _allItems.Add(item);
        }

        public string Filter
        {
            get { return _filter; }
            set
            {
                // A null or empty filter means no filter.
                if (string.IsNullOrEmpty(value))
                {
                    RemoveFilter();
                    return;
                }
                // Parsing comes first, so an invalid filter throws before any state or item
                // changes.
                List<SingleFilterInfo> filters = ParseFilter(value);
                // The snapshot is taken only on the first filter. Switching from one filter to
                // another filters the full set, not the view left by the previous filter.
                if (_filter == null)
                {
                    _allItems.Clear();
                    _allItems.AddRange(Items);
                }
                _filter = value;
                // Example: "Age >= 30 AND Name % 'an'" keeps items whose Age is at least 30 and
                // whose Name contains "an" in any case.
                Refill(_allItems.Where(item => filters.All(f => Matches(item, f))));
            }
        }

        public void RemoveFilter()
        {
            if (_filter == null)
                return;
            _filter = null;
            Refill(_allItems);
        }

        private void Refill(IEnumerable<T> items)
        {
            // Matching finishes before Items is cleared. If a predicate throws, the visible list
            // is left as it was.
            List<T> keep = items.ToList();
            // Per-item change events are muted while refilling, and one reset is raised at the
            // end. The caller's earlier setting is put back.
            bool raise = RaiseListChangedEvents;
            RaiseListChangedEvents = false;
            Items.Clear();
            foreach (T item in keep)
                Items.Add(item);
            RaiseListChangedEvents = raise;
            ResetBindings();
        }

        private static List<SingleFilterInfo> ParseFilter(string filter)
        {
            var result = new List<SingleFilterInfo>();
            // Parts are split on "AND" with whitespace on both sides, in any case. There is no OR
            // or grouping, and a value that contains " AND " is split as well.
            foreach (string part in Regex.Split(filter, @"\s+AND\s+", RegexOptions.IgnoreCase))
            {
                // Only the first operator character counts, so a value may contain operators but a
                // property name may not. A position of 0 means there is no name.
                int at = part.IndexOfAny(new[] { '=', '>', '<', '%', '^' });
                if (at <= 0)
                    throw new ArgumentException("Filter is not in the format: Property op 'value'.", nameof(filter));
                string name = part.Substring(0, at).Trim().Trim('\'');
                // Property names match without regard to case, and the descriptor's own spelling
                // is stored.
                PropertyDescriptor desc = TypeDescriptor.GetProperties(typeof(T)).Find(name, true);
                if (desc == null)
                    throw new ArgumentException("Unknown filter property: " + name, nameof(filter));
                char op = part[at];
                // Only ">=" and "<=" are two-character operators. "<>" reads as "<" with a value
                // of ">...".
                bool orEqual = (op == '>' || op == '<') && at + 1 < part.Length && part[at + 1] == '=';
                // Example: "Age >= '30'" gives Age, GreaterThanOrEqualTo and "30". Outer quotes
                // are optional and inner quotes are kept.
                string value = part.Substring(at + (orEqual ? 2 : 1)).Trim().Trim('\'');
                result.Add(new SingleFilterInfo
                {
                    PropName = desc.Name,
                    PropDesc = desc,
                    CompareValue = value,
                    OperatorValue = op == '=' ? FilterOperator.EqualTo
                        : op == '%' ? FilterOperator.Contains
                        : op == '^' ? FilterOperator.StartsWith
                        : op == '>' ? (orEqual ? FilterOperator.GreaterThanOrEqualTo : FilterOperator.GreaterThan)
                        : (orEqual ? FilterOperator.LessThanOrEqualTo : FilterOperator.LessThan)
                });
            }
            return result;
        }

        private static bool Matches(T item, SingleFilterInfo filter)
        {
            object value = filter.PropDesc.GetValue(item);
            string text = (string)filter.CompareValue;
            // Contains and StartsWith compare the invariant-culture text of any property type. A
            // null value never matches.
            if (filter.OperatorValue == FilterOperator.Contains)
                return value != null && Convert.ToString(value, CultureInfo.InvariantCulture).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
            if (filter.OperatorValue == FilterOperator.StartsWith)
                return value != null && Convert.ToString(value, CultureInfo.InvariantCulture).StartsWith(text, StringComparison.OrdinalIgnoreCase);
            if (value == null)
                return false;

            int compare;
            // Strings compare ordinally ignoring case. Other types parse the filter text with the
            // property type's converter in the invariant culture, so decimals use ".".
            if (value is string s)
            {
                compare = string.Compare(s, text, StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                object other;
                try
                {
                    other = TypeDescriptor.GetConverter(value.GetType()).ConvertFromString(null, CultureInfo.InvariantCulture, text);
                }
                catch (Exception)
                {
                    // Text that can't be converted counts as no match rather than an error.
                    return false;
                }
                // A value type that is not IComparable throws here.
                compare = ((IComparable)value).CompareTo(other);
            }

            switch (filter.OperatorValue)
            {
                case FilterOperator.EqualTo: return compare == 0;
                case FilterOperator.GreaterThan: return compare > 0;
                case FilterOperator.GreaterThanOrEqualTo: return compare >= 0;
                case FilterOperator.LessThan: return compare < 0;
                case FilterOperator.LessThanOrEqualTo: return compare <= 0;
                default: return true;
            }
        }

        #region IBindingListView

        /// <summary>
        /// Only filtering is supported; sorting by several descriptions throws.
        /// </summary>
        bool IBindingListView.SupportsAdvancedSorting => false;

        bool IBindingListView.SupportsFiltering => true;

        ListSortDescriptionCollection IBindingListView.SortDescriptions => null;

        void IBindingListView.ApplySort(ListSortDescriptionCollection sorts)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
