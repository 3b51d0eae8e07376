/*
 * Holds one selectable product filter: its display text, tooltip, SQL fragment and on/off state,
 * plus whether any products would remain if it were applied. Switching the state raises
 * notifications for both state properties, then invokes OnFilterChanged, if set, passing the item
 * itself.
 */
using System;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.TargetGeneration;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
    public class FilterItem : NotifyPropertyChanged
    {
        private bool _filterActive;
        private bool _productsWouldRemainAfterFiltering = true;
        public FilterItem()
        {
        }

        public Action<FilterItem> OnFilterChanged { get; set; }

        public int ID { get; set; }

        public bool StronglyMarketed { get; set; }

        public string Text { get; set; }

        public string ToolTipText { get; set; }

        public string SqlFilter { get; set; }

        public bool FilterActive
        {
            get
            {
                return _filterActive;
            }
            set
            {
                // Only a real change notifies, so assigning the current value raises nothing and
                // skips the OnFilterChanged callback.
                if (_filterActive != value)
                {
                    _filterActive = value;
                    RaisePropertyChanged(() => FilterActive);
                    RaisePropertyChanged(() => SpecialFilterActiveThatCanOnlyTurnOn);
                    if (OnFilterChanged != null)
                        OnFilterChanged(this);
                }
            }
        }

        public bool SpecialFilterActiveThatCanOnlyTurnOn
        {
            get
            {
                return _filterActive;
            }
            set
            {
                // Setting true acts like FilterActive but notifies and calls back even when
                // already on; setting false is ignored, so through this property the filter can be
                // switched on but never off.
                if (value)
                {
                    _filterActive = value;
                    RaisePropertyChanged(() => FilterActive);
                    RaisePropertyChanged(() => SpecialFilterActiveThatCanOnlyTurnOn);
                    if (OnFilterChanged != null)
                        OnFilterChanged(this);
                }
            }
        }

        public bool ProductsWouldRemainAfterFiltering
        {
            get
            {
                return _productsWouldRemainAfterFiltering;
            }
            set
            {
                // Notifies on every assignment, even with an unchanged value; FilterSection
                // listens for this property name to recompute SectionWouldRemainAfterFiltering.
                _productsWouldRemainAfterFiltering = value;
                RaisePropertyChanged(() => ProductsWouldRemainAfterFiltering);
            }
        }

        internal FilterSection Section { get; set; }

        internal FilterItem CloneSourceItem { get; set; }

    }
}
