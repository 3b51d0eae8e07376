/*
 * Groups filter items into a section for display and keeps section-level flags in step with them.
 * The section subscribes to each item's PropertyChanged, both when the collection is assigned and
 * whenever it changes. This lets any item's ProductsWouldRemainAfterFiltering update
 * SectionWouldRemainAfterFiltering. VisibleFilterItems and ColumnCount are computed on each read,
 * and RefreshVisibleFilterItems only raises their notifications. It must therefore be called after
 * item flags change for bound views to re-read them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.TargetGeneration;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
    public class FilterSection : NotifyPropertyChanged
    {
        private ObservableCollection<FilterItem> _filterItems;
        private bool _isEnabled = true;
        private bool _sectionWouldRemainAfterFiltering = true;

        public FilterSection()
        {
            FilterItems = new ObservableCollection<FilterItem>();
        }

        public FilterSectionStyle SectionStyle { get; set; }

        public string Text { get; set; }

        public int ID { get; set; }

        public bool IsFavorites { get; set; }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
            }
        }

        public ObservableCollection<FilterItem> FilterItems
        {
            get
            {
                return _filterItems;
            }
            set
            {
                // The value must be non-null because the loop and the CollectionChanged
                // subscription dereference it. Items present now are hooked here, and items added
                // later are hooked by the CollectionChanged handler.
                _filterItems = value;
                RaisePropertyChanged(() => FilterItems);
                RefreshVisibleFilterItems();
                foreach (var filterItem in _filterItems)
                {
                    filterItem.PropertyChanged += filterItem_PropertyChanged;
                }
                _filterItems.CollectionChanged += _filterItems_CollectionChanged;
            }
        }

        void _filterItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removing then adding the handler on every current item leaves each with exactly one
            // subscription. Already hooked items are not notified twice, and new ones get hooked;
            // removing a handler that isn't attached does nothing.
            foreach (var filterItem in _filterItems)
            {
                //unsubscribe first just to make sure
                filterItem.PropertyChanged -= filterItem_PropertyChanged;
                //now make sure to subscribe
                filterItem.PropertyChanged += filterItem_PropertyChanged;
            }
        }

        void filterItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ProductsWouldRemainAfterFiltering")
            {
                // The section remains while at least one item would. For example, items with
                // false, true, false give true, and all false gives false.
                if (_filterItems.Any(fi => fi.ProductsWouldRemainAfterFiltering == true))
                    SectionWouldRemainAfterFiltering = true;
                else
                    SectionWouldRemainAfterFiltering = false;
            }
        }


        public bool SectionWouldRemainAfterFiltering
        {
            get
            {
                return _sectionWouldRemainAfterFiltering;
            }
            set
            {
                _sectionWouldRemainAfterFiltering = value;
                RaisePropertyChanged(()=>SectionWouldRemainAfterFiltering);
            }
        }


        public List<FilterItem> VisibleFilterItems
        {
            get
            {
                // A new list is built on each read, holding only strongly marketed items that
                // would still leave products.
                return _filterItems.Where(i => i.ProductsWouldRemainAfterFiltering && i.StronglyMarketed).ToList();
            }
        }
        public void RefreshVisibleFilterItems()
        {
            RaisePropertyChanged(()=> VisibleFilterItems);
            RaisePropertyChanged(() => ColumnCount);
        }
        public int ColumnCount
        {
            get
            {
                // Zero or one visible item gives a single column, and two or more give two; for
                // example, three visible items return 2. VisibleFilterItems is rebuilt for each
                // comparison.
                if (VisibleFilterItems == null || VisibleFilterItems.Count <= 1)
                    return 1;
                else
                    return 2;
            }
        }

    }
}
