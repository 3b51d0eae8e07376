/*
 * Adds a batch of items to an ObservableCollection and raises a single Reset notification for the
 * batch instead of one Add notification per item. A flag mutes OnCollectionChanged while the items
 * are added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Specialized;

namespace Zenrovio.Inspire.CounselingTools.HearingLossSimulator
{
    public class AddRangeObservableCollection<T> : ObservableCollection<T>
    {
        private bool _suppressOnCollectionChanged = false;

        public void AddRange(IEnumerable<T> items)
        {
            // A null sequence throws before any state changes.
            if (items == null)
                throw new ArgumentNullException("items");

        // An empty sequence adds nothing and raises no notification. The sequence is enumerated
        // twice, once here and once by the loop.
        if (items.Any())
        {
            try
            {
                this._suppressOnCollectionChanged = true;
                foreach (T item in items)
             this.Add(item);
            }
            finally
            {
                // Running in finally clears the flag and sends the Reset even if enumeration
                // throws partway, so listeners resync with any items already added.
                this._suppressOnCollectionChanged = false;
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)); 
            }
        }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // While the flag is set, the per-item notifications from Add are dropped.
            if (!_suppressOnCollectionChanged)
                base.OnCollectionChanged(e);
        }
    }
}
